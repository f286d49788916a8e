/// <summary>
/// The five car kinds; their values 0 to 4 are cast to and from ints.
/// </summary>
public enum CarType
{
	UAZ,
	KRAZ,
	TimberHarvester,
	LoggingTruck,
	TowTruck
}
