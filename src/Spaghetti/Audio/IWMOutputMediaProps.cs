namespace Spaghetti.Audio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Windows Media Format SDK interface, passed through IWMProfile and IWMSyncReader only as an
    /// opaque COM pointer; its methods are not called, so none are declared.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("96406BD7-2B2B-11d3-B36B-00C04F6108FF")]
    public interface IWMOutputMediaProps
    {
    }
}
