/*
 * Drives laser output hardware in three ways: through a fixed native lumax.dll, through a native
 * library loaded by name at run time, and by writing serialized frames to a device handle opened
 * through FtdiNative2. LumaxDeviceManager and LumaxDriverCache each hand out one shared,
 * reference-counted handle per 1-based output index; callers pair every Acquire with a Release.
 * LumaxDeviceManager connects on demand inside Acquire, while a LumaxDriverCache is connected or
 * not from the moment it is built and is replaced by a new instance after Close. Frames arrive as
 * a ColorStrip, are converted to the native point structs in the device's buffer classes, and are
 * then pushed to the library. LumaxSharedMemory keeps its handle, frame buffer and counter in
 * static fields that share one lock object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using HI.Common;
using HI.Common.Configuration;

/// <summary>
/// Driver over the statically imported lumax.dll; valid indexes run from 1 to universeCount, and
/// each index maps to at most one LumaxDevice at a time.
/// </summary>
internal class LumaxDeviceManager : DeviceDriver
{
    [DllImport(".\\drivers\\lumax.dll")]
    private static extern int Lumax_GetPhysicalDevices();

    /// <summary>
    /// Keyed by the index passed to Acquire; an entry stays until its RefCount reaches zero in
    /// Release or the manager is closed.
    /// </summary>
    private Dictionary<int, DeviceHandle> instances = new Dictionary<int, DeviceHandle>();

    /// <summary>
    /// Marks the manager connected only when the DLL reports at least one device; any exception,
    /// such as the DllNotFoundException raised when the DLL cannot be loaded, is swallowed and
    /// leaves it disconnected.
    /// </summary>
    protected override void Open()
    {
        if (IsConnected)
        {
            return;
        }
        try
        {
            this.universeCount = Lumax_GetPhysicalDevices();
            if (this.universeCount > 0)
            {
                SetConnected(true);
            }
        }
        catch
        {
        }
    }

    public override void Close()
    {
        if (!IsConnected)
        {
            return;
        }
        // Devices are closed and forgotten here, so a reopen creates fresh devices with fresh
        // handles.
        this.universeCount = 0;
        foreach (LumaxDevice device in this.instances.Values)
        {
            device.Close();
        }
        this.instances.Clear();
        SetConnected(false);
    }

    /// <summary>
    /// Connects lazily, so the first Acquire also counts devices; with universeCount 2, index 0 or
    /// 3 gives null, and two calls with index 1 return the same object with RefCount 2.
    /// </summary>
    public override DeviceHandle Acquire(int index)
    {
        if (!IsConnected)
        {
            Open();
        }
        if (!IsConnected)
        {
            return null;
        }
        if ((index < 1) || (index > this.universeCount))
        {
            return null;
        }
        DeviceHandle device;
        if (!this.instances.TryGetValue(index, out device))
        {
            device = new LumaxDevice(index);
            this.instances.Add(index, device);
        }
        device.RefCount += 1;
        return device;
    }

    /// <summary>
    /// At zero the device is closed and dropped from instances; once the last one goes, the manager
    /// closes itself, so the next Acquire reopens and recounts devices.
    /// </summary>
    public override void Release(DeviceHandle device)
    {
        device.RefCount = device.RefCount - 1;
        if (device.RefCount == 0)
        {
            device.Close();
            this.instances.Remove(device.Id);
            if (this.instances.Count == 0)
            {
                this.Close();
            }
        }
    }
}

/// <summary>
/// One opened lumax.dll output; laser frames go out as LumaxSpot arrays, TTL lines through a cached
/// 16-bit word, and DMX through a 513-byte buffer that is always sent whole.
/// </summary>
internal class LumaxDevice : DeviceHandle, IChannelOutput, DmxDeviceHandle, ProjectorDriver
{
    [DllImport(".\\drivers\\lumax.dll")]
    private static extern int Lumax_OpenDevice(int index, int type);

    [DllImport(".\\drivers\\lumax.dll")]
    private static extern int Lumax_SendFrame(int handle, LumaxSpot[] dataPointer, int size, int pps, int repeats, ref int buffer);

    [DllImport(".\\drivers\\lumax.dll")]
    private static extern int Lumax_StopFrame(int handle);

    [DllImport(".\\drivers\\lumax.dll")]
    private static extern int Lumax_CloseDevice(int handle);

    [DllImport(".\\drivers\\lumax.dll")]
    private static extern int Lumax_WaitForBuffer(int handle, int bufferPos, ref int status, ref short remainingPoints);

    [DllImport(".\\drivers\\lumax.dll")]
    private static extern int Lumax_SetTTL(int handle, int ttl);

    [DllImport(".\\drivers\\lumax.dll")]
    private static extern int Lumax_SetDmxMode(int handle, int start_addr, int mode);

    [DllImport(".\\drivers\\lumax.dll")]
    private static extern int Lumax_SendDmx(int handle, byte[] bytes, int length);

    /// <summary>
    /// Handle returned by Lumax_OpenDevice; every native call in this class passes it.
    /// </summary>
    private int _handle;
    /// <summary>
    /// Rebuilt on every non-empty frame by LoadPixels.
    /// </summary>
    private SpotBuffer _points;
    /// <summary>
    /// Never reloaded, so it keeps the single centered black spot built by its constructor and
    /// serves as the blanking frame.
    /// </summary>
    private SpotBuffer _blankOnly;
    /// <summary>
    /// Last TTL word sent to the driver; Write compares against it so unchanged words are not
    /// resent.
    /// </summary>
    private ushort _ttlWord = 0;
    private byte[] _dmxData = new byte[513];

    /// <summary>
    /// Opens the output with type 0, sets DMX mode with start address 512 and mode 0, and sends the
    /// all-zero 513-byte buffer before any caller writes DMX.
    /// </summary>
    public LumaxDevice(int deviceIndex) : base(deviceIndex)
    {
        _points = new SpotBuffer();
        _blankOnly = new SpotBuffer();
        this._handle = Lumax_OpenDevice(deviceIndex, 0);
        Array.Clear(_dmxData, 0, 513);
        Lumax_SetDmxMode(_handle, 512, 0);
        Lumax_SendDmx(_handle, _dmxData, 513);
    }

    public override string Description
    {
        get
        {
            return DeviceHardware.Lumax.ToString();
        }
    }

    /// <summary>
    /// Returns 0 for success and -1 for a failed send, as passed through from SetData.
    /// </summary>
    public int SendFrame(ColorStrip path, int pps, ProjectorConfiguration projectorConfig)
    {
        // While active, SendFrame does nothing and reports success.
        if (this.active)
        {
            return 0;
        }
        return SetData(path, pps, projectorConfig);
    }

    /// <summary>
    /// Speeds are clamped to 250..70000 points per second, so 100 becomes 250 and 80000 becomes
    /// 70000; an empty path is sent as the blank frame instead.
    /// </summary>
    public int SetData(ColorStrip path, int pps, ProjectorConfiguration projectorConfig)
    {
        int clampedPps = Math.Min(Math.Max(pps, 250), 0x11170);
        if (path.Points.Length == 0)
        {
            return ClearData();
        }
        this._points.LoadPixels(path);
        int buffer = 0;
        short remainingPoints = 0;
        // Waits on buffer position 0; the value the driver writes into buffer is then handed on to
        // Lumax_SendFrame, and a remainingPoints of 0 makes the frame fail with -1 before anything
        // is sent.
        Lumax_WaitForBuffer(this._handle, 0, ref buffer, ref remainingPoints);
        if (remainingPoints == 0)
        {
            return -1;
        }
        // Repeats is passed as 0; any nonzero driver result is reported as -1.
        if (Lumax_SendFrame(this._handle, this._points.Spots, this._points.Spots.Length, clampedPps, 0, ref buffer) != 0)
        {
            return -1;
        }
        return 0;
    }

    public void Blackout()
    {
        if (this.active)
        {
            return;
        }
        ClearData();
    }

    /// <summary>
    /// Sends exactly one spot from _blankOnly at 1000 points per second; returns 0 when the driver
    /// returns 0, otherwise -1.
    /// </summary>
    public int ClearData()
    {
        int buffer = 0;
        if (Lumax_SendFrame(this._handle, this._blankOnly.Spots, 1, 0x3e8, 0, ref buffer) == 0)
        {
            return 0;
        }
        return -1;
    }

    /// <summary>
    /// Sends a zeroed DMX universe, drops all TTL lines and stops the frame while the handle is
    /// still open, and only then closes it.
    /// </summary>
    public override void Close()
    {
        byte[] blank = new byte[513];
        Array.Clear(_dmxData, 0, 513);
        Lumax_SendDmx(this._handle, blank, 513);
        Lumax_SetTTL(this._handle, 0);
        Lumax_StopFrame(this._handle);
        Lumax_CloseDevice(this._handle);
    }

    /// <summary>
    /// TTL bits are 1-based: with indexOfBit 3, channelCount 2 and value 1, fieldMask is (2
    /// &lt;&lt; 1) - 1 = 3, shiftedMask is 12, and word becomes 4 plus every bit of the previous
    /// word outside bits 2 and 3.
    /// </summary>
    public void Write(int indexOfBit, int channelCount, uint value)
    {
        ushort fieldMask = (ushort) ((2 << (channelCount - 1)) - 1);
        ushort shiftedMask = (ushort) (fieldMask << (indexOfBit - 1));
        ushort keepMask = (ushort) ~shiftedMask;
        ushort word = (ushort) (value << (indexOfBit - 1));
        ushort kept = (ushort) (this._ttlWord & keepMask);
        word = (ushort) (word | kept);
        // The driver is only called when the word actually changes; _ttlWord caches the last
        // value sent, which is why it must be updated together with the call.
        if (this._ttlWord != word)
        {
            Lumax_SetTTL(this._handle, word);
            this._ttlWord = word;
        }
    }

    /// <summary>
    /// Copies values into the shared buffer at index and resends all 513 bytes, so earlier writes
    /// to other slots stay in effect; Buffer.BlockCopy throws ArgumentException when index plus
    /// values.Length exceeds 513.
    /// </summary>
    public void Write(int index, byte[] values)
    {
        Buffer.BlockCopy(values, 0, this._dmxData, index, values.Length);
        Lumax_SendDmx(this._handle, this._dmxData, 513);
    }

    public bool RetainsFrame
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Passed as an array to Lumax_SendFrame; as a C# struct it has sequential layout by default,
    /// so the field order defines the native layout of nine 16-bit values per point.
    /// </summary>
    public struct LumaxSpot
    {
        public ushort Pan;
        public ushort Tilt;
        public ushort Red;
        public ushort Green;
        public ushort Blue;
        public ushort Reserved1;
        public ushort Reserved2;
        public ushort Reserved3;
        public ushort Reserved4;

        /// <summary>
        /// Colors are widened from 8 to 16 bits by a left shift of 8, so a channel of 255 becomes
        /// 65280 and 0 stays 0.
        /// </summary>
        public LumaxSpot(ushort x, ushort y, Color c)
        {
            this.Pan = x;
            this.Tilt = y;
            this.Red = Convert.ToUInt16(c.R << 8);
            this.Green = Convert.ToUInt16(c.G << 8);
            this.Blue = Convert.ToUInt16(c.B << 8);
            this.Reserved1 = 0;
            this.Reserved2 = 0;
            this.Reserved3 = 0;
            this.Reserved4 = 0;
        }
    }

    /// <summary>
    /// Holds the spot array handed to the driver; a new buffer holds one black spot at 0x7fff,
    /// 0x7fff.
    /// </summary>
    public class SpotBuffer
    {
        public LumaxDevice.LumaxSpot[] Spots;

        public SpotBuffer()
        {
            this.Spots = new LumaxDevice.LumaxSpot[1];
            this.Spots[0] = new LumaxDevice.LumaxSpot(0x7fff, 0x7fff, Color.FromArgb(0, 0, 0));
        }

        /// <summary>
        /// Allocates a new array for each frame and shifts signed coordinates by 0x8000: X of
        /// -32768 becomes 0, 0 becomes 32768 and 32767 becomes 65535; the ushort cast keeps only
        /// the low 16 bits.
        /// </summary>
        public void LoadPixels(ColorStrip points)
        {
            int length = points.Points.Length;
            this.Spots = new LumaxDevice.LumaxSpot[length];
            for (int i = 0; i < length; i++)
            {
                ColoredPoint point = points.Points[i];
                int x = 0x8000 + point.X;
                int y = 0x8000 + point.Y;
                this.Spots[i] = new LumaxDevice.LumaxSpot((ushort) x, (ushort) y, point.Tint);
            }
        }
    }
}

/// <summary>
/// Driver over a native library loaded by name through LumaxNativeLibrary; at most one instance per
/// lower-cased name is kept in the static instances map, and its connection state is fixed when it
/// is constructed.
/// </summary>
internal class LumaxDriverCache : DeviceDriver
{
    private LumaxNativeLibrary ildaEnum;
    private ushort deviceIndex;

    /// <summary>
    /// Names are matched case-insensitively through ToLower, so "Lumax.dll" and "lumax.dll" share
    /// one instance and one load of the library.
    /// </summary>
    public static LumaxDriverCache GetInstance(string name)
    {
        LumaxDriverCache enumerator;
        string key = name.ToLower();
        if (!instances.TryGetValue(key, out enumerator))
        {
            enumerator = new LumaxDriverCache(name);
            instances.Add(key, enumerator);
        }
        return enumerator;
    }

    private Dictionary<int, DeviceHandle> devices = new Dictionary<int, DeviceHandle>();

    private LumaxDriverCache()
    {
    }

    /// <summary>
    /// Loading failure leaves ildaEnum null and the cache disconnected. Otherwise the library must
    /// pass Initialize, report at least one output and pass IsReady before output 0 gets two
    /// SetParameters calls, with scan speeds 10000 and then 20000, and is marked connected.
    /// </summary>
    private LumaxDriverCache(string libName)
    {
        this.devices = new Dictionary<int, DeviceHandle>();
        this.deviceIndex = 0;
        this.universeCount = 0;
        this.ildaEnum = new LumaxNativeLibrary();
        if (!this.ildaEnum.TryLoad(libName))
        {
            this.ildaEnum = null;
            return;
        }
        this.deviceIndex = this.ildaEnum.DeviceId;
        try
        {
            if (this.ildaEnum.Initialize.Invoke())
            {
                this.universeCount = this.ildaEnum.GetOutputCount.Invoke(this.deviceIndex);
                if (this.universeCount >= 1)
                {
                    if (this.ildaEnum.IsReady.Invoke(this.deviceIndex))
                    {
                        OutputParameters mlParams = new OutputParameters();
                        mlParams.flags = 7;
                        mlParams.scancorrection_point = false;
                        mlParams.scanspeed = 0x2710;
                        this.ildaEnum.SetParameters.Invoke(this.deviceIndex, 0, ref mlParams);
                        mlParams = new OutputParameters();
                        mlParams.flags = 7;
                        mlParams.scanspeed = 0x4e20;
                        mlParams.scancorrection_point = false;
                        this.ildaEnum.SetParameters.Invoke(this.deviceIndex, 0, ref mlParams);
                        SetConnected(true);
                    }
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Empty because connecting happens only in the constructor; after Close, GetInstance builds a
    /// new instance to reconnect.
    /// </summary>
    protected override void Open()
    {
    }

    /// <summary>
    /// A second call returns at once because ildaEnum is already null after the first.
    /// </summary>
    public override void Close()
    {
        if (this.ildaEnum == null)
        {
            return;
        }
        // Devices are closed before Shutdown and Unload, while the library they call into is still
        // loaded.
        foreach (DeviceHandle device in this.devices.Values)
        {
            device.Close();
        }
        this.devices.Clear();
        try
        {
            this.ildaEnum.Shutdown.Invoke();
        }
        catch
        {
        }
        this.ildaEnum.Unload();
        this.ildaEnum = null;
        SetConnected(false);
        // Removes itself from the static map by matching its own reference, so a later GetInstance
        // for the same name loads the library again.
        string key = null;
        foreach (KeyValuePair<string, LumaxDriverCache> pair in instances)
        {
            if (pair.Value == this)
            {
                key = pair.Key;
            }
        }
        if (key != null)
        {
            instances.Remove(key);
        }
    }

    public string Description
    {
        get
        {
            if (this.ildaEnum != null)
            {
                return this.ildaEnum.DriverDescription;
            }
            return string.Empty;
        }
    }

    public override int GetUniverseCount()
    {
        return this.universeCount;
    }

    /// <summary>
    /// Unlike LumaxDeviceManager this never connects on demand; a new LumaxFrameDevice whose
    /// constructor throws escapes from here and is not added to devices.
    /// </summary>
    public override DeviceHandle Acquire(int index)
    {
        if (!base.IsConnected)
        {
            return null;
        }
        if ((index < 1) || (index > this.universeCount))
        {
            return null;
        }
        DeviceHandle device;
        if (!this.devices.TryGetValue(index, out device))
        {
            device = new LumaxFrameDevice(index, this.ildaEnum);
            this.devices.Add(index, device);
        }
        device.RefCount += 1;
        return device;
    }

    /// <summary>
    /// Ignored once the cache is disconnected, because Close has already closed and cleared every
    /// device; releasing the last device does not close the cache.
    /// </summary>
    public override void Release(DeviceHandle device)
    {
        if (!base.IsConnected)
        {
            return;
        }
        device.RefCount = device.RefCount - 1;
        if (device.RefCount == 0)
        {
            device.Close();
            this.devices.Remove(device.Id);
        }
    }

    private static Dictionary<string, LumaxDriverCache> instances = new Dictionary<string, LumaxDriverCache>();
}

/// <summary>
/// One output of a by-name loaded library; isHermos chooses between a single send with a per-frame
/// scan speed and a chunked send followed by Flush.
/// </summary>
internal class LumaxFrameDevice : DeviceHandle, ProjectorDriver
{
    private PixelBuffer _blankOnly;
    private PixelBuffer _points;
    private ushort laserDevice;
    private LumaxNativeLibrary ildaEnum;
    private bool isHermos;

    /// <summary>
    /// Throws when output 0 cannot be opened. Libraries whose description starts with "Hermos" get
    /// scan speed 20000 once here, and the constructor ends with Blackout so the output begins on
    /// the blank pixel unless active is set.
    /// </summary>
    public LumaxFrameDevice(int deviceIndex, LumaxNativeLibrary ildaDevice) : base(deviceIndex)
    {
        this.ildaEnum = ildaDevice;
        this._blankOnly = new PixelBuffer();
        this._points = new PixelBuffer();
        this.laserDevice = ildaDevice.DeviceId;
        if (!ildaDevice.OpenOutput.Invoke(this.laserDevice, 0))
        {
            throw new Exception("ILDA::SetMultiplexer( dev, 0, 0 ) failed.");
        }
        this.isHermos = ildaDevice.DriverDescription.StartsWith("Hermos");
        if (this.isHermos)
        {
            OutputParameters mlParams = new OutputParameters();
            mlParams.scanspeed = 0x4e20;
            mlParams.scancorrection_point = false;
            mlParams.flags = 7;
            ildaDevice.SetParameters.Invoke(this.laserDevice, 0, ref mlParams);
        }
        this.Blackout();
    }

    /// <summary>
    /// Blanks twice, 100 ms apart, and only then closes output 0.
    /// </summary>
    public override void Close()
    {
        this.ClearData();
        Thread.Sleep(100);
        this.ClearData();
        this.ildaEnum.CloseOutput.Invoke(this.laserDevice, 0);
    }

    public int SendFrame(ColorStrip path, int pps, ProjectorConfiguration projectorConfig)
    {
        if (this.active)
        {
            return 0;
        }
        return SetData(path, pps, projectorConfig);
    }

    /// <summary>
    /// Empty paths blank the output and paths over 16000 points return -1 unsent; pps is clamped to
    /// 1000..65535 and is only applied on the non-Hermos path.
    /// </summary>
    public int SetData(ColorStrip path, int pps, ProjectorConfiguration projectorConfig)
    {
        int length = path.Points.Length;
        if (length == 0)
        {
            return this.ClearData();
        }
        if (path.Points.Length > 0x3e80)
        {
            return -1;
        }
        if (pps < 0x3e8)
        {
            pps = 0x3e8;
        }
        else if (pps > 0xffff)
        {
            pps = 0xffff;
        }
        this._points.LoadPixels(path);
        if (!this.isHermos)
        {
            OutputParameters mlParams = new OutputParameters();
            mlParams.flags = 7;
            mlParams.scanspeed = pps;
            mlParams.scancorrection_point = false;
            // A failed speed change returns 1 and skips sending the frame.
            if (!this.ildaEnum.SetParameters.Invoke(this.laserDevice, 0, ref mlParams))
            {
                return 1;
            }
            this.ildaEnum.SendPixels.Invoke(this.laserDevice, 0, this._points.Pixels, this._points.Pixels.Length);
            return 0;
        }
        // Sends in chunks of at most 199 points, each copied into its own array: 500 points go out
        // as 199, 199 and 102, followed by Flush when the library exports it.
        int sent = 0;
        int total = this._points.Pixels.Length;
        int chunk = 0;
        LumaxPixel[] points = this._points.Pixels;
        while ((total - sent) > 0)
        {
            if ((total - sent) >= 0xc7)
            {
                chunk = 199;
            }
            else
            {
                chunk = total - sent;
            }
            LumaxPixel[] destinationArray = new LumaxPixel[chunk];
            Array.Copy(points, sent, destinationArray, 0, chunk);
            sent += chunk;
            this.ildaEnum.SendPixels.Invoke(this.laserDevice, 0, destinationArray, chunk);
        }
        if (this.ildaEnum.Flush != null)
        {
            this.ildaEnum.Flush.Invoke(this.laserDevice);
        }
        return 0;
    }

    public override string Description
    {
        get
        {
            return this.ildaEnum.DriverDescription;
        }
    }

    public void Blackout()
    {
        if (this.active)
        {
            return;
        }
        ClearData();
    }

    /// <summary>
    /// Non-Hermos outputs drop to scan speed 1000 first; in both modes one blank pixel is sent and
    /// 0 is returned.
    /// </summary>
    public int ClearData()
    {
        if (!this.isHermos)
        {
            OutputParameters mlParams = new OutputParameters();
            mlParams.flags = 7;
            mlParams.scanspeed = 0x3e8;
            mlParams.scancorrection_point = false;
            this.ildaEnum.SetParameters.Invoke(this.laserDevice, 0, ref mlParams);
        }
        this.ildaEnum.SendPixels.Invoke(this.laserDevice, 0, this._blankOnly.Pixels, 1);
        if (this.isHermos && (this.ildaEnum.Flush != null))
        {
            this.ildaEnum.Flush.Invoke(this.laserDevice);
        }
        return 0;
    }

    public bool RetainsFrame
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Holds the pixel array for SendPixels; a new buffer holds one black pixel at 1000, 1000.
    /// </summary>
    public class PixelBuffer
    {
        internal LumaxPixel[] Pixels;

        public PixelBuffer()
        {
            this.Pixels = new LumaxPixel[1];
            this.Pixels[0] = new LumaxPixel(0x3e8, 0x3e8, Color.FromArgb(0, 0, 0));
        }

        /// <summary>
        /// Same 0x8000 offset as SpotBuffer, then shifted right by 4 into 0..4095: X of -32768
        /// gives 0, 0 gives 2048 and 32767 gives 4095.
        /// </summary>
        public void LoadPixels(ColorStrip points)
        {
            int length = points.Points.Length;
            this.Pixels = new LumaxPixel[length];
            for (int i = 0; i < length; i++)
            {
                ColoredPoint point = points.Points[i];
                int x = 0x8000 + point.X;
                int y = 0x8000 + point.Y;
                this.Pixels[i] = new LumaxPixel((ushort) (x >> 4), (ushort) (y >> 4), point.Tint);
            }
        }
    }
}

/// <summary>
/// Loads a native library with LoadLibrary and binds its exports to the delegate fields; DeviceId
/// and DriverDescription are filled in during TryLoad, and the delegates are only usable after it
/// returns true.
/// </summary>
internal class LumaxNativeLibrary
{
    internal InitializeDelegate Initialize;
    internal QueryDeviceDelegate QueryDevice;
    internal ShutdownDelegate Shutdown;
    internal QueryNameDelegate QueryName;
    internal GetOutputCountDelegate GetOutputCount;
    internal IsReadyDelegate IsReady;
    internal OpenOutputDelegate OpenOutput;
    internal CloseOutputDelegate CloseOutput;
    internal SendPixelsDelegate SendPixels;
    internal SetParametersDelegate SetParameters;
    internal FlushDelegate Flush;
    private ushort _deviceId;
    private IntPtr LibraryHandle = IntPtr.Zero;
    private string _deviceName = string.Empty;

    [DllImport("kernel32")]
    private static extern IntPtr LoadLibrary([In, MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);
    [DllImport("kernel32")]
    private static extern IntPtr GetProcAddress([In] IntPtr hModule, [In, MarshalAs(UnmanagedType.LPStr)] string lpProcName);
    [DllImport("kernel32")]
    private static extern bool FreeLibrary([In] IntPtr hLibModule);

    internal string DriverDescription
    {
        get
        {
            return this._deviceName;
        }
    }

    internal ushort DeviceId
    {
        get
        {
            return this._deviceId;
        }
    }

    /// <summary>
    /// The first export called must fill its 10-character buffer with text starting "ILDA", or
    /// loading fails. A required export that GetProcAddress cannot find yields a zero pointer, on
    /// which GetDelegateForFunctionPointer throws, so TryLoad returns false.
    /// </summary>
    internal bool TryLoad(string libName)
    {
        try
        {
            this.LibraryHandle = LoadLibrary(libName);
            if (this.LibraryHandle != IntPtr.Zero)
            {
                IntPtr intPr = GetProcAddress(this.LibraryHandle, "ILDA_OpenDevice");
                this.QueryDevice = (QueryDeviceDelegate)Marshal.GetDelegateForFunctionPointer(intPr, typeof(QueryDeviceDelegate));
                StringBuilder device = new StringBuilder(10);
                this._deviceId = this.QueryDevice.Invoke(device);
                if (!device.ToString().StartsWith("ILDA"))
                {
                    throw new Exception("Library is not ILDA !");
                }
                intPr = GetProcAddress(this.LibraryHandle, "ILDA_GetDeviceString");
                this.QueryName = (QueryNameDelegate)Marshal.GetDelegateForFunctionPointer(intPr, typeof(QueryNameDelegate));
                device = new StringBuilder(0x20);
                if (!this.QueryName.Invoke(device))
                {
                    throw new Exception("Can´t get device string!");
                }
                this._deviceName = device.ToString();
                intPr = GetProcAddress(this.LibraryHandle, "ILDA_Check");
                this.Initialize = (InitializeDelegate)Marshal.GetDelegateForFunctionPointer(intPr, typeof(InitializeDelegate));
                intPr = GetProcAddress(this.LibraryHandle, "ILDA_Terminate");
                this.Shutdown = (ShutdownDelegate)Marshal.GetDelegateForFunctionPointer(intPr, typeof(ShutdownDelegate));
                intPr = GetProcAddress(this.LibraryHandle, "ILDA_GetNumberOfDevices");
                this.GetOutputCount = (GetOutputCountDelegate)Marshal.GetDelegateForFunctionPointer(intPr, typeof(GetOutputCountDelegate));
                intPr = GetProcAddress(this.LibraryHandle, "ILDA_ResetDevice");
                this.IsReady = (IsReadyDelegate)Marshal.GetDelegateForFunctionPointer(intPr, typeof(IsReadyDelegate));
                intPr = GetProcAddress(this.LibraryHandle, "ILDA_SetMultiplexer");
                this.OpenOutput = (OpenOutputDelegate)Marshal.GetDelegateForFunctionPointer(intPr, typeof(OpenOutputDelegate));
                intPr = GetProcAddress(this.LibraryHandle, "ILDA_CloseDevice");
                this.CloseOutput = (CloseOutputDelegate)Marshal.GetDelegateForFunctionPointer(intPr, typeof(CloseOutputDelegate));
                intPr = GetProcAddress(this.LibraryHandle, "ILDA_PresentSimpleFrame");
                this.SendPixels = (SendPixelsDelegate)Marshal.GetDelegateForFunctionPointer(intPr, typeof(SendPixelsDelegate));
                intPr = GetProcAddress(this.LibraryHandle, "ILDA_SetConnectionParameters");
                this.SetParameters = (SetParametersDelegate)Marshal.GetDelegateForFunctionPointer(intPr, typeof(SetParametersDelegate));
                // The only optional export: Flush stays null when ILDA_GetFeedConfidence is
                // absent, which is why callers check it before invoking.
                intPr = GetProcAddress(this.LibraryHandle, "ILDA_GetFeedConfidence");
                if (intPr != IntPtr.Zero)
                {
                    this.Flush = (FlushDelegate)Marshal.GetDelegateForFunctionPointer(intPr, typeof(FlushDelegate));
                }
            }
        }
        catch
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs Shutdown with exceptions ignored, then frees the module; LumaxDriverCache.Close drops
    /// its reference right after calling this.
    /// </summary>
    internal void Unload()
    {
        try
        {
            if (this.Shutdown != null)
            {
                this.Shutdown.Invoke();
            }
        }
        catch
        {
        }
        FreeLibrary(this.LibraryHandle);
    }

    /// <summary>
    /// These delegates carry no UnmanagedFunctionPointer attribute, so the platform default calling
    /// convention applies, and their bool values marshal as 4-byte Win32 BOOL.
    /// </summary>
    internal delegate ushort QueryDeviceDelegate(StringBuilder device);
    internal delegate bool InitializeDelegate();
    internal delegate bool ShutdownDelegate();
    internal delegate bool QueryNameDelegate(StringBuilder name);
    internal delegate ushort GetOutputCountDelegate(ushort handle);
    internal delegate bool IsReadyDelegate(ushort handle);
    internal delegate bool OpenOutputDelegate(ushort handle, ushort output);
    internal delegate bool CloseOutputDelegate(ushort handle, ushort output);
    internal delegate bool SendPixelsDelegate(ushort handle, ushort output, LumaxPixel[] dataPointer, int size);
    internal delegate bool SetParametersDelegate(ushort handle, ushort output, ref OutputParameters mlParams);
    internal delegate bool FlushDelegate(ushort handle);
}

/// <summary>
/// Pack=1 fixes the native size at 15 bytes per pixel: three 16-bit coordinates followed by nine
/// single bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack=1)]
internal struct LumaxPixel
{
    public ushort X;
    public ushort Y;
    public ushort Z;
    public byte Red;
    public byte Green;
    public byte Blue;
    public byte Reserved1;
    public byte Reserved2;
    public byte Reserved3;
    public byte Intensity;
    public byte Reserved4;
    public byte Reserved5;
    public LumaxPixel(ushort px, ushort py, Color pc)
    {
        this.X = px;
        this.Y = py;
        this.Z = 0;
        this.Red = pc.R;
        this.Green = pc.G;
        this.Blue = pc.B;
        // Only opaque black (ToArgb of -16777216) gets intensity 0; every other color, including
        // the default black pixel's neighbours in PixelBuffer, gets 255, and the PixelBuffer blank
        // pixel built with FromArgb(0, 0, 0) therefore gets 0.
        this.Intensity = (byte) (pc.ToArgb() == -16777216 ? 0 : 0xff);
        this.Reserved1 = this.Reserved2 = this.Reserved3 = this.Reserved4 = this.Reserved5 = 0;
    }
}

/// <summary>
/// All access to the FtdiNative2 handle and the shared frame buffer goes through static members;
/// Map, IsMappedNow and WriteFrame take _syncRoot.
/// </summary>
internal class LumaxSharedMemory
{
    public const int MaxFrameWaitMs = 30000;
    public const int RetryDelayMs = 0xdac;
    private static bool _isInitialized;
    /// <summary>
    /// Reused as the frame buffer for every WriteFrame; its 28006 bytes match the 6-byte header
    /// plus 4000 points of 7 bytes.
    /// </summary>
    private static byte[] _lumaError;
    private static object _syncRoot;
    /// <summary>
    /// Counts frames written in full by WriteFrame.
    /// </summary>
    private static int _totalCount;
    private static byte[] _xmlData;
    private static unsafe byte* _handle;

    /// <summary>
    /// Closes the handle and sets it to null, so WriteFrame then reports Closed and IsMappedNow
    /// reports false.
    /// </summary>
    public static unsafe void Unmap()
    {
        byte* pb = _handle;
        if (pb != null)
        {
            FtdiNative2.CloseDevice(_handle);
            _handle = null;
        }
    }

    public static unsafe bool IsMappedNow()
    {
        bool lockTaken = false;
        bool mapped;
        try
        {
            Monitor.Enter(_syncRoot, ref lockTaken);
            mapped = _handle != null;
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(_syncRoot);
            }
        }
        return mapped;
    }

    /// <summary>
    /// An exception from OpenDevice or a null handle both give Failed with the handle left null.
    /// </summary>
    public static unsafe MapResult Map()
    {
        bool lockTaken = false;
        try
        {
            Monitor.Enter(_syncRoot, ref lockTaken);
            try
            {
                _handle = FtdiNative2.OpenDevice();
            }
            catch (Exception)
            {
                _handle = null;
                return MapResult.Failed;
            }
            if (_handle != null)
            {
                return MapResult.Mapped;
            }
            _handle = null;
            return MapResult.Failed;
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(_syncRoot);
            }
        }
    }

    /// <summary>
    /// Writes one frame to the mapped device as a 6-byte header (point count as a 16-bit and pps
    /// as a 32-bit value, low byte first) and 7 bytes per point (X and Y low byte first, then red,
    /// green, blue), so the 0x6d66-byte frame buffer holds up to 4000 points. Returns 0
    /// (MapResult.Mapped) once every byte is written, Closed when nothing is mapped, and Failed
    /// for a frame that does not fit or a short write.
    /// </summary>
    public static unsafe int WriteFrame(LumaxColorPoint[] points, uint pps)
    {
        lock (_syncRoot)
        {
            if (_handle == null)
            {
                return (int)MapResult.Closed;
            }
            byte[] frame = _lumaError;
            int size = 6 + points.Length * 7;
            if (size > frame.Length)
            {
                return (int)MapResult.Failed;
            }
            frame[0] = (byte)points.Length;
            frame[1] = (byte)(points.Length >> 8);
            for (int shift = 0; shift < 4; shift++)
            {
                // Stores pps low byte first: 30000 (0x7530) becomes 0x30, 0x75, 0, 0; the count
                // cannot be cut short by its 16-bit field because the size check already caps it
                // at 4000.
                frame[2 + shift] = (byte)(pps >> (8 * shift));
            }
            int offset = 6;
            foreach (LumaxColorPoint point in points)
            {
                frame[offset++] = (byte)point.X;
                frame[offset++] = (byte)(point.X >> 8);
                frame[offset++] = (byte)point.Y;
                frame[offset++] = (byte)(point.Y >> 8);
                frame[offset++] = point.Red;
                frame[offset++] = point.Green;
                frame[offset++] = point.Blue;
            }
            // Pins the shared buffer so its address stays fixed during the native write.
            fixed (byte* data = frame)
            {
                if (!FtdiNative2.WriteChecked(_handle, data, (uint)size))
                {
                    return (int)MapResult.Failed;
                }
            }
            _totalCount++;
            return (int)MapResult.Mapped;
        }
    }

    /// <summary>
    /// Creates the lock object and the shared frame buffer before any static method can run.
    /// </summary>
    static LumaxSharedMemory()
    {
        _xmlData = new byte[] { 0x30 };
        _syncRoot = new object();
        _totalCount = 0;
        _isInitialized = false;
        _lumaError = new byte[0x6d66];
        unsafe
        {
            _handle = null;
        }
    }

    /// <summary>
    /// WriteFrame returns these values as int, so 0 (Mapped) means the frame was written.
    /// </summary>
    public enum MapResult
    {
        Mapped = 0,
        Failed = 1,
        Pending = 2,
        Stale = 3,
        Closed = 4,
        Unknown = 5
    }
}

/// <summary>
/// Serialized field by field in WriteFrame as 7 bytes per point, so its in-memory layout does not
/// matter to the device.
/// </summary>
internal struct LumaxColorPoint
{
    public ushort X;
    public ushort Y;
    public byte Red;
    public byte Green;
    public byte Blue;
    public LumaxColorPoint(ushort px, ushort py, Color pc)
    {
        this.X = px;
        this.Y = py;
        this.Red = pc.R;
        this.Green = pc.G;
        this.Blue = pc.B;
    }
}
