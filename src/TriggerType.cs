/// <summary>
/// How something is activated: by collision, trigger or keyboard.
/// </summary>
public enum TriggerType
{
	Collision,
	Trigger,
	Keyboard
}
