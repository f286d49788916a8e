/// <summary>
/// One car type's fuel and durability with their maximums, all 100 by default.
/// </summary>
[System.Serializable]
public class PlayerCar
{
	public CarType type;
	public float tankVolume = 100f;
	public float MAXTANKVOLUME = 100f;
	public float durability = 100f;
	public float MAXDURABILITY = 100f;
}
