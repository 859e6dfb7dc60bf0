// Stand-in for the obfuscator's runtime string table. The real table and its data are not in the
// sources; this stand-in decodes nothing: each id is answered with its own decimal digits.
using System.Globalization;

internal static class StringTable
{
    public static string Get(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }

    public static string dlf(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
