// Stands in for the in-app store. Nothing can be bought here, so the store never opens.
public class Store
{
	public static readonly Store Instance = new Store();

	public bool isOpen
	{
		get { return false; }
	}
}
