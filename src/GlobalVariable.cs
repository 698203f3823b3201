public static class GlobalVariable
{
    // Placeholder Unity Ads game id.
    public const string androidGameID = "0000000";
}
