/// <summary>
/// Texts of DeviceMappingForm. The group labels are also the Names of the list view groups in
/// DeviceMappingForm.resx, through which the form finds its groups.
/// </summary>
internal static class Strings
{
    public const string ProjectorConfigHeaderLabel = "Projectors";
    public const string TtlDeviceHeaderLabel = "TTL Devices";
    public const string DmxDeviceHeaderLabel = "DMX Devices";
    public const string InUseGroup = "Projectors In Use";
    public const string TtlDevicesInUseGroup = "TTL Devices In Use";
    public const string DmxDevicesInUseGroup = "DMX Devices In Use";
    public const string InstanceSeparator = " #";
    public const string StartBitLabel = ", start ";
    public const string DmxConfigurationItemPrefix = "DMX";
}
