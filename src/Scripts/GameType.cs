/// <summary>
/// Game kinds; none is 0, so an unset GameType field holds none.
/// </summary>
public enum GameType
{
	none,
	hokm,
	saras,
	naras,
	taknaras
}
