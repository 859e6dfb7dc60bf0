namespace HI.Common.Configuration
{
    /// <summary>
    /// Analog sends the colour level as it is; TTL switches a colour fully on when it is above
    /// zero.
    /// </summary>
    public enum Modulation
    {
        Analog,
        TTL
    }
}
