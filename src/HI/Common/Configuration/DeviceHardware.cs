namespace HI.Common.Configuration
{
    /// <summary>
    /// Kinds of output hardware. The value names are the type names that drivers report and that
    /// DeviceFactory matches, so renaming one breaks saved mappings.
    /// </summary>
    public enum DeviceHardware
    {
        Moncha,
        EasyLase,
        RIYA,
        RIYAEthernet,
        Lumax,
        SoundCard,
        DmxUsbPro,
        OpenDmx,
        USBMicro,
        FSX1,
        FSX2,
        iShow
    }
}
