// Stand-in for the MoPub ad banner plugin: there is no ad network here, so there is no banner to hide.
public static class MoPubControl
{
    public static void Hide()
    {
    }
}
