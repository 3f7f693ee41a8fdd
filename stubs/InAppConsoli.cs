// Stand-in for the InAppConsoli billing service: nothing can be bought here, so the ads are never
// bought; only the tests (internal access) may set it.
public class InAppConsoli
{
    public static InAppConsoli Instance = new InAppConsoli();
    internal bool adPurchased;

    public bool isAdPurchased()
    {
        return adPurchased;
    }
}
