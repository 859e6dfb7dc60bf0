// Stand-in for the obfuscator's runtime bootstrapper (resource and string-table set-up): does nothing.
internal static class Bootstrapper
{
    public static void Initialize()
    {
    }

    public static void dlm()
    {
    }
}
