// Stand-in for the ad service's call: ShowNow shows no ad.
public class GMHZ_Show
{
	public static readonly GMHZ_Show Instance = new GMHZ_Show();

	public void ShowNow()
	{
	}
}
