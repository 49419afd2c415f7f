/// <summary>
/// Card types valued 0 to 4; Player.numOfTypes indexes its five-slot count array by these values.
/// </summary>
public enum CardType
{
	Del,
	Pik,
	Khesht,
	Khaj,
	None
}
