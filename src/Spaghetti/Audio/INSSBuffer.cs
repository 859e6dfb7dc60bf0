namespace Spaghetti.Audio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Windows Media Format SDK interface, passed through IWMProfile and IWMSyncReader only as an
    /// opaque COM pointer; its methods are not called, so none are declared.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("E1CD3524-03D7-11d2-9EED-006097D2D7CF")]
    public interface INSSBuffer
    {
    }
}
