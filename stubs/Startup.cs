// Stand-in for the licence start-up point, whose code is absent: it does nothing, so the program
// stays unlicensed. It never sets DeviceFactory.unlockKey.
internal static class Startup
{
    public static void Initialize()
    {
    }
}
