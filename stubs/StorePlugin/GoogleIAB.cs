// Stand-in for the in-app purchase store plugin, written for this project: GoogleIAB, the Android
// store's own calls that the game makes (consuming products: none is owned, so nothing changes).
public static class GoogleIAB
{
    public static void consumeProducts(string[] productIds)
    {
    }
}
