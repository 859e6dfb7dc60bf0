/// <summary>
/// HID product strings that HidInterop.OpenDevice looks for, in the order it tries them.
/// </summary>
internal static class esConst
{
    public const string MOES_GLASS_DEVICE_PATH = "MOES Glass";
    public const string HID_DEVICE_PATH_1v = "USBMicro v1";
    public const string HID_DEVICE_PATH_2v = "USBMicro v2";
}
