// Stand-in for the in-app purchase store plugin, written for this project: GoogleIAB, the Android
// store's own calls that the game makes (consuming products makes them no longer owned).
public static class GoogleIAB
{
    public static void consumeProducts(string[] productIds)
    {
        foreach (string id in productIds ?? new string[0])
            if (id != null) IAP.Consume(id);
    }
}
