/// <summary>
/// Whether the game runs levelled missions or the free ride.
/// </summary>
public enum GameRegime
{
	Mission,
	Free
}
