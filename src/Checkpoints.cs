/// <summary>
/// Numbered checkpoint stages, with `None` as zero and stages 1 to 7.
/// </summary>
public enum Checkpoints
{
	None = 0,
	_01_Start = 1,
	_02_Street = 2,
	_03_InsideGarage = 3,
	_04_InsideHiddenRoom = 4,
	_05_InsideMarket = 5,
	_06_RoofTop = 6,
	_07_EndGameCorridor = 7
}
