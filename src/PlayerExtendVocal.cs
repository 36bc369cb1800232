/// <summary>
/// Player voice-line choices, with `None` as zero and two named lines.
/// </summary>
public enum PlayerExtendVocal
{
	None = 0,
	_Tps_Report = 1,
	_My_Gun_Is_Bigger = 2
}
