// Stand-in for SharpDX.Direct3D9 4.0.1 (the Direct3D 9 renderer used by MapRenderControl), which the
// package registry does not serve. Only the types, members and enum values MapRenderControl calls are
// here, with Direct3D's own numeric values. Device calls succeed and draw nothing; a vertex buffer
// owns unmanaged memory and Lock hands back a real SharpDX.DataStream over it; TestCooperativeLevel
// answers OK.
using System;
using System.Runtime.InteropServices;
using SharpDX.Mathematics.Interop;

namespace SharpDX.Direct3D9
{
    public enum DeviceType
    {
        Hardware = 1,
        Reference = 2,
        Software = 3
    }

    [Flags]
    public enum CreateFlags
    {
        None = 0,
        PureDevice = 0x10,
        SoftwareVertexProcessing = 0x20,
        HardwareVertexProcessing = 0x40
    }

    [Flags]
    public enum DeviceCaps
    {
        None = 0,
        HWTransformAndLight = 0x10000,
        PureDevice = 0x100000
    }

    public enum Format
    {
        Unknown = 0,
        X8R8G8B8 = 22,
        D16 = 80
    }

    [Flags]
    public enum LockFlags
    {
        None = 0,
        Discard = 0x2000
    }

    public enum MultisampleType
    {
        None = 0
    }

    public enum Pool
    {
        Default = 0
    }

    [Flags]
    public enum PresentFlags
    {
        None = 0
    }

    public enum PresentInterval
    {
        Default = 0
    }

    public enum PrimitiveType
    {
        PointList = 1,
        LineList = 2,
        TriangleList = 4
    }

    public enum RenderState
    {
        ZEnable = 7,
        SourceBlend = 19,
        DestinationBlend = 20,
        CullMode = 22,
        AlphaBlendEnable = 27,
        Lighting = 137,
        VertexBlend = 151,
        AntialiasedLineEnable = 176
    }

    public enum SwapEffect
    {
        Discard = 1
    }

    public enum TextureArgument
    {
        Diffuse = 0
    }

    public enum TextureOperation
    {
        SelectArg1 = 2
    }

    public enum TextureStage
    {
        ColorOperation = 1,
        ColorArg1 = 2
    }

    public enum TransformState
    {
        View = 2,
        Projection = 3
    }

    [Flags]
    public enum Usage
    {
        None = 0,
        WriteOnly = 0x8,
        Dynamic = 0x200
    }

    public enum VertexBlend
    {
        Disable = 0,
        Tweening = 255
    }

    public enum ZBufferType
    {
        DontUseZBuffer = 0,
        UseZBuffer = 1
    }

    public enum Cull
    {
        None = 1
    }

    public enum Blend
    {
        SourceAlpha = 5,
        InverseSourceAlpha = 6
    }

    [Flags]
    public enum ClearFlags
    {
        None = 0,
        Target = 1
    }

    [Flags]
    public enum VertexFormat
    {
        None = 0,
        Position = 0x2,
        PositionRhw = 0x4,
        Diffuse = 0x40
    }

    public struct PresentParameters
    {
        public int BackBufferWidth;
        public int BackBufferHeight;
        public Format BackBufferFormat;
        public int BackBufferCount;
        public MultisampleType MultiSampleType;
        public int MultiSampleQuality;
        public SwapEffect SwapEffect;
        public IntPtr DeviceWindowHandle;
        public bool Windowed;
        public bool EnableAutoDepthStencil;
        public Format AutoDepthStencilFormat;
        public PresentFlags PresentFlags;
        public int FullScreenRefreshRateInHz;
        public PresentInterval PresentationInterval;
    }

    public class Capabilities
    {
        public DeviceCaps DeviceCaps;
    }

    public static class ResultCode
    {
        public static readonly ResultDescriptor DeviceNotReset =
            new ResultDescriptor(unchecked((int)0x88760869), "SharpDX.Direct3D9", "D3DERR_DEVICENOTRESET", "DeviceNotReset", null);
    }

    public class Direct3D : DisposeBase
    {
        /// <summary>
        /// Answers a fixed capability set with hardware transform and lighting but without
        /// PureDevice, whatever adapter or device type is asked; Direct3D reports what the adapter
        /// supports.
        /// </summary>
        public Capabilities GetDeviceCaps(int adapter, DeviceType deviceType)
        {
            Capabilities caps = new Capabilities();
            caps.DeviceCaps = DeviceCaps.HWTransformAndLight;
            return caps;
        }

        protected override void Dispose(bool disposing)
        {
        }
    }

    public class Device : DisposeBase
    {
        /// <summary>
        /// Creates nothing and ignores every argument, so it never fails, where Direct3D fails when
        /// no device can be made for the window or parameters.
        /// </summary>
        public Device(Direct3D direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle, CreateFlags createFlags,
            params PresentParameters[] presentParameters)
        {
        }

        public VertexFormat VertexFormat { get; set; }

        /// <summary>
        /// This stub always answers Ok, so a lost or not-reset device never occurs and Reset is
        /// never needed; Direct3D returns DeviceLost or DeviceNotReset after the device is lost.
        /// </summary>
        public Result TestCooperativeLevel()
        {
            return Result.Ok;
        }

        public void Reset(params PresentParameters[] presentParameters)
        {
        }

        public void Clear(ClearFlags clearFlags, RawColorBGRA color, float zdepth, int stencil)
        {
        }

        public void Clear(ClearFlags clearFlags, Color4 color, float zdepth, int stencil)
        {
        }

        public void Clear(ClearFlags clearFlags, Color color, float zdepth, int stencil)
        {
        }

        public void BeginScene()
        {
        }

        public void EndScene()
        {
        }

        public void Present()
        {
        }

        public void SetRenderState(RenderState state, bool enable)
        {
        }

        public void SetRenderState<T>(RenderState state, T value) where T : struct, IConvertible
        {
        }

        public void SetTextureStageState(int stage, TextureStage type, TextureOperation textureOperation)
        {
        }

        public void SetTextureStageState(int stage, TextureStage type, TextureArgument textureArgument)
        {
        }

        public void SetTransform(TransformState state, ref Matrix matrix)
        {
        }

        public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes, int stride)
        {
        }

        /// <summary>
        /// Draws nothing; like Clear, BeginScene, Present and the state setters, it ignores its
        /// arguments.
        /// </summary>
        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        protected override void Dispose(bool disposing)
        {
        }
    }

    public class VertexBuffer : DisposeBase
    {
        private IntPtr memory;
        private int sizeInBytes;

        public VertexBuffer(Device device, int sizeInBytes, Usage usage, VertexFormat format, Pool pool)
        {
            this.sizeInBytes = sizeInBytes;
            memory = Marshal.AllocHGlobal(sizeInBytes);
        }

        /// <summary>
        /// A size of 0 locks from the offset to the end of the buffer, as Direct3D does.
        /// </summary>
        public DataStream Lock(int offsetToLock, int sizeToLock, LockFlags lockFlags)
        {
            if (memory == IntPtr.Zero)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            if (offsetToLock < 0 || offsetToLock > sizeInBytes)
            {
                throw new ArgumentOutOfRangeException("offsetToLock");
            }
            if (sizeToLock == 0 || offsetToLock + sizeToLock > sizeInBytes)
            {
                sizeToLock = sizeInBytes - offsetToLock;
            }
            return new DataStream(memory + offsetToLock, sizeToLock, true, true);
        }

        public void Unlock()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (memory != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(memory);
                memory = IntPtr.Zero;
            }
        }
    }
}
