/*
 * Draws a sequence of colored point strips with Direct3D 9 into a panel, and lets the user step
 * through or animate them with a toolbar and a track bar. Callers first create the device with
 * InitializeDevice, then supply strips through Route or AppendRoutes, or raw points through
 * SetPoints. Every navigation path (timer, buttons, track bar, route replacement) sets
 * currentIndex, copies that strip's Points into points, raises RouteChanged and invalidates the
 * panel. Painting then calls Render, which picks DrawFlat or DrawPerspective from viewMode. Both
 * vertex buffers live in the default pool, so each device reset first disposes them and then
 * rebuilds them through CreateBuffers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using HI.Common;
using HI.Common.Properties;
using SharpDX;
using SharpDX.Direct3D9;
using Color = System.Drawing.Color;

internal class MapRenderControl : UserControl
{
  private Direct3D direct3D;
  private Device device;
  private VertexBuffer screenVertexBuffer;
  private VertexBuffer worldVertexBuffer;
  private bool renderingSuspended;
  private PresentParameters presentParameters;
  /// <summary>
  /// The strip currently drawn; consecutive pairs of entries form segments, and null makes Render
  /// draw nothing but the black clear.
  /// </summary>
  private ColoredPoint[] points;
  /// <summary>
  /// Captured at construction so SetRoutes and AppendRoutes can marshal work onto the thread that
  /// created the control.
  /// </summary>
  private SynchronizationContext synchronizationContext;
  private int currentIndex;
  private bool playing;
  /// <summary>
  /// Index of the last strip in routes, used as the wrap-around bound for stepping; kept at
  /// routes.Count - 1 after routes change.
  /// </summary>
  private int lastIndex;
  /// <summary>
  /// 0 selects DrawFlat, 1 selects DrawPerspective without outlines, 2 selects it with outlines;
  /// other values draw nothing.
  /// </summary>
  private int viewMode;
  private bool lockSelection;
  private static readonly int worldVertexSize;
  private static readonly int screenVertexSize;
  private IContainer components;
  private ToolStripContainer toolStripContainer;
  private System.Windows.Forms.Timer playTimer;
  private FlickerFreePanel renderPanel;
  private ToolStrip toolStrip;
  private ToolStripButton firstButton;
  private ToolStripButton previousButton;
  private ToolStripButton nextButton;
  private ToolStripButton playButton;
  private ToolStripButton pauseButton;
  private ToolStripSeparator separator;
  private ToolStripLabel captionLabel;
  private ToolStripLabel positionLabel;
  private TrackBar positionTrackBar;
  private Panel trackBarPanel;

  public event EventHandler<DeviceEventArgs> RouteChanged;
  static MapRenderControl()
  {
    Bootstrapper.dlm();
    // Byte sizes of the vertex structs, used both to size the buffers and as the stride and offset
    // unit when locking and binding them.
    worldVertexSize = Marshal.SizeOf(typeof (MapRenderControl.WorldVertex));
    screenVertexSize = Marshal.SizeOf(typeof (MapRenderControl.ScreenVertex));
  }

  private List<ColorStrip> routes = new List<ColorStrip>();
  public MapRenderControl()
  {
    Logger.Debug(StringTable.dlf(11795), null);
    synchronizationContext = SynchronizationContext.Current;
    InitializeComponent();
    renderPanel.Resize += new EventHandler(OnRenderPanelResize);
  }

  /// <summary>
  /// Reapplies the panel size to the back buffer; the default-pool buffers must be released before
  /// Reset and recreated after it, and any failure is swallowed so a resize never throws.
  /// </summary>
  private void OnRenderPanelResize(object sender, EventArgs e)
  {
    if (device == null)
    {
      return;
    }

    try
    {
      int width = renderPanel.Width;
      int height = renderPanel.Height;
      screenVertexBuffer.Dispose();
      worldVertexBuffer.Dispose();
      presentParameters.BackBufferHeight = height;
      presentParameters.BackBufferWidth = width;
      device.Reset(presentParameters);
      CreateBuffers();
    }
    catch
    {
    }
  }

  /// <summary>
  /// Builds the windowed device on adapter 0 targeting the panel; any failure is logged and
  /// rethrown as ArgumentException with the original as inner exception.
  /// </summary>
  public void InitializeDevice()
  {
    Logger.Debug(StringTable.dlf(11781), null);
    try
    {
      direct3D = new Direct3D();
      presentParameters = new PresentParameters();
      presentParameters.AutoDepthStencilFormat = Format.D16;
      presentParameters.BackBufferCount = 1;
      presentParameters.BackBufferFormat = Format.X8R8G8B8;
      presentParameters.BackBufferHeight = renderPanel.Height;
      presentParameters.BackBufferWidth = renderPanel.Width;
      presentParameters.DeviceWindowHandle = renderPanel.Handle;
      presentParameters.EnableAutoDepthStencil = false;
      presentParameters.EnableAutoDepthStencil = true;
      presentParameters.FullScreenRefreshRateInHz = 0;
      presentParameters.MultiSampleQuality = 0;
      presentParameters.MultiSampleType = MultisampleType.None;
      presentParameters.PresentationInterval = PresentInterval.Default;
      presentParameters.PresentFlags = PresentFlags.None;
      presentParameters.SwapEffect = SwapEffect.Discard;
      presentParameters.Windowed = true;
      Capabilities deviceCaps = direct3D.GetDeviceCaps(0, DeviceType.Hardware);
      // Software vertex processing is the fallback; hardware processing is chosen only when the
      // adapter reports hardware transform and lighting, and PureDevice is added on top when
      // available.
      CreateFlags createFlags = CreateFlags.SoftwareVertexProcessing;
      if ((deviceCaps.DeviceCaps & DeviceCaps.HWTransformAndLight) == DeviceCaps.HWTransformAndLight)
      {
        createFlags = CreateFlags.HardwareVertexProcessing;
        Logger.Debug(StringTable.dlf(11811), null);
      }
      else
      {
        Logger.Debug(StringTable.dlf(11864), null);
      }
      if ((deviceCaps.DeviceCaps & DeviceCaps.PureDevice) == DeviceCaps.PureDevice)
      {
        createFlags |= CreateFlags.PureDevice;
        Logger.Debug(StringTable.dlf(11893), null);
      }
      device = new Device(direct3D, 0, DeviceType.Hardware, renderPanel.Handle, createFlags,
        new PresentParameters[1]
        {
          presentParameters
        });
      CreateBuffers();
    }
    catch (Exception ex)
    {
      Logger.Debug(StringTable.dlf(11873) + ex.ToString(), null);
      throw new ArgumentException(StringTable.dlf(12167), ex);
    }
  }

  /// <summary>
  /// Sets the fixed camera and projection and allocates both vertex buffers; called at startup and
  /// after every device reset.
  /// </summary>
  public void CreateBuffers()
  {
    // The camera sits at z = -32700 looking along +z with y up, so the perspective geometry, whose
    // bases lie near z = -32768 and apex at z = 327680, is seen from just in front.
    Matrix source = Matrix.LookAtLH(new Vector3(0.0f, 0.0f, -32700f), new Vector3(0.0f, 0.0f, 327700f), new Vector3(0f, 1f, 0f));
    device.SetTransform(TransformState.View, ref source);
    // A 90 degree vertical field of view with a far plane of 340000, far enough to include the
    // apex at 327680.
    Matrix matrix = Matrix.PerspectiveFovLH(1.5707964f, (float) ClientSize.Width/(float) ClientSize.Height, 0.1f, 340000f);
    device.SetRenderState(RenderState.Lighting, false);
    device.SetTransform(TransformState.Projection, ref matrix);
    // 30000 screen vertices: the first 20000 hold line endpoints and the last 10000 hold points,
    // matching the regions DrawFlat locks.
    screenVertexBuffer = new VertexBuffer(device, screenVertexSize*30000, Usage.Dynamic|Usage.WriteOnly, ScreenVertex.Format, Pool.Default);
    // 70000 world vertices split into triangles (0 to 30000), point lines (30000 to 50000) and
    // outlines (50000 to 70000).
    worldVertexBuffer = new VertexBuffer(device, worldVertexSize*70000, Usage.Dynamic|Usage.WriteOnly, WorldVertex.Format, Pool.Default);
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      IContainer container;
      if ((container = components) != null)
      {
        container.Dispose();
      }
    }
    // The buffers are released before the device that owns them.
    if (screenVertexBuffer != null)
    {
      screenVertexBuffer.Dispose();
      screenVertexBuffer = null;
    }
    if (worldVertexBuffer != null)
    {
      worldVertexBuffer.Dispose();
      worldVertexBuffer = null;
    }
    if (device != null)
    {
      device.Dispose();
      device = null;
    }
    base.Dispose(disposing);
  }

  public void SetPoints(ColoredPoint[] b)
  {
    points = b;
    renderPanel.Invalidate();
  }

  /// <summary>
  /// If the device is lost the frame is skipped; only when it reports DeviceNotReset is it reset,
  /// with buffers rebuilt around the Reset call.
  /// </summary>
  private void Render()
  {
    Result result = device.TestCooperativeLevel();
    if (result.Failure)
    {
      if (result == ResultCode.DeviceNotReset.Result)
      {
        screenVertexBuffer.Dispose();
        worldVertexBuffer.Dispose();
        device.Reset(presentParameters);
        CreateBuffers();
      }
      return;
    }
    else
    {
      device.Clear(ClearFlags.Target, SharpDX.Color.Black, 1f, 0);
    }
    // Tracks whether EndScene is still owed, so the catch block closes a scene begun before the
    // failure; it is cleared just before EndScene so a failing EndScene or Present is not closed
    // twice.
    bool sceneBegun = false;
    try
    {
      device.BeginScene();
      sceneBegun = true;
      // Depth testing is off and alpha blending is on, so translucent segments blend in the order
      // they were written.
      device.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
      device.SetRenderState(RenderState.CullMode, Cull.None);
      device.SetTextureStageState(0, TextureStage.ColorOperation, TextureOperation.SelectArg1);
      device.SetTextureStageState(0, TextureStage.ColorArg1, TextureArgument.Diffuse);
      device.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
      device.SetRenderState(RenderState.DestinationBlend, Blend.InverseSourceAlpha);
      device.SetRenderState(RenderState.AlphaBlendEnable, true);
      device.SetRenderState(RenderState.AntialiasedLineEnable, true);
      device.SetRenderState(RenderState.VertexBlend, VertexBlend.Tweening);
      if (points != null)
      {
        switch (viewMode)
        {
          case 0:
            DrawFlat();
            break;
          case 1:
            DrawPerspective(false);
            break;
          default:
            if (viewMode != 2)
            {
              break;
            }
            DrawPerspective(true);
            break;
        }
      }
      sceneBegun = false;
      device.EndScene();
      device.Present();
    }
    catch (Exception ex)
    {
      Logger.Debug(ex.ToString(), null);
      if (sceneBegun)
      {
        try
        {
          device.EndScene();
        }
        catch
        {
        }
      }
    }
  }

  /// <summary>
  /// Maps coordinates in the signed 16-bit range onto the largest centered square in the panel. For
  /// an 800x600 panel, size is 600, scale is 65535/600 ≈ 109.2 and offsetX is 100, so X = 0 lands
  /// at 100 + 32768/109.2 ≈ 400, the horizontal centre.
  /// </summary>
  private void DrawFlat()
  {
    float size = Math.Min(renderPanel.Width, renderPanel.Height);
    float scale = (float) ushort.MaxValue/size;
    int offsetX = 0;
    int offsetY = 0;
    if (renderPanel.Height > renderPanel.Width)
    {
      offsetY = (renderPanel.Height - renderPanel.Width)/2;
    }
    else
    {
      if (renderPanel.Width > renderPanel.Height)
      {
        offsetX = (renderPanel.Width - renderPanel.Height)/2;
      }
    }
    int pointCount = 0;
    int lineCount = 0;
    // Lines are written into the first 20000 vertices and single points into the next 10000 of the
    // same buffer.
    DataStream lineStream = screenVertexBuffer.Lock(0, screenVertexSize*20000, LockFlags.Discard);
    DataStream pointStream = screenVertexBuffer.Lock(screenVertexSize*20000, screenVertexSize*10000, LockFlags.Discard);
    try
    {
    for (int index = 1; index < points.Length; ++index)
    {
      ColoredPoint previous = points[index - 1];
      ColoredPoint current = points[index];
      int argb = current.Tint.ToArgb();

      // Segments whose tint is opaque black are skipped entirely.
      if (argb != -16777216)
      {
        // A segment whose endpoints share the same whole-number position is drawn as a single
        // point instead of a zero-length line.
        if ((int)previous.X == (int)current.X && (int)previous.Y == (int)current.Y)
        {
          pointStream.Write(new MapRenderControl.ScreenVertex(
            (float)offsetX + (float)((int)current.X + 32768) / scale,
            (float)offsetY + (float)(int)((uint)short.MaxValue - (uint)current.Y) / scale, 0.0f, 1f, argb));
          ++pointCount;
        }
        else
        {
          lineStream.Write(new MapRenderControl.ScreenVertex(
            (float)offsetX + (float)((int)previous.X + 32768) / scale,
            (float)offsetY + (float)(int)((uint)short.MaxValue - (uint)previous.Y) / scale, 0.0f, 1f, argb));
          lineStream.Write(new MapRenderControl.ScreenVertex(
            (float)offsetX + (float)((int)current.X + 32768) / scale,
            (float)offsetY + (float)(int)((uint)short.MaxValue - (uint)current.Y) / scale, 0.0f, 1f, argb));
          ++lineCount;
          // Once a line ends below the bottom edge of the panel, the loop stops and later segments
          // of the strip are not drawn.
          if ((float)offsetY + (float)(short.MaxValue - (int)current.Y) / scale > (float)renderPanel.Height)
            break;
        }
      }
    }
    device.VertexFormat = ScreenVertex.Format;
    if (pointCount > 0)
    {
      device.SetStreamSource(0, screenVertexBuffer, screenVertexSize*20000, screenVertexSize);
      device.DrawPrimitives(PrimitiveType.PointList, 0, pointCount);
    }
    if (lineCount > 0)
    {
      device.SetStreamSource(0, screenVertexBuffer, 0, screenVertexSize);
      device.DrawPrimitives(PrimitiveType.LineList, 0, lineCount);
    }
    }
    finally
    {
      screenVertexBuffer.Unlock();
      screenVertexBuffer.Unlock();
    }
  }

  /// <summary>
  /// Draws every segment as a translucent triangle from a shared apex far down the z axis to the
  /// segment's two endpoints, with X negated and shifted by one; b adds full-colour outlines along
  /// the segments.
  /// </summary>
  private void DrawPerspective(bool b)
  {
    int pointCount = 0;
    int triangleCount = 0;
    int outlineCount = 0;
    DataStream triangleStream = worldVertexBuffer.Lock(0, worldVertexSize*30000, LockFlags.Discard);
    DataStream pointStream = worldVertexBuffer.Lock(worldVertexSize*30000, worldVertexSize*20000, LockFlags.Discard);
    DataStream outlineStream = worldVertexBuffer.Lock(worldVertexSize*50000, worldVertexSize*20000, LockFlags.Discard);
    try
    {
    for (int index = 1; index < points.Length; ++index)
    {
      ColoredPoint previous = points[index - 1];
      ColoredPoint current = points[index];
      Color color = current.Tint;
      if (color.ToArgb() != -16777216)
      {
        // The apex uses alpha 96 and the base alpha 16, so each triangle fades toward the route
        // itself.
        Color c1 = Color.FromArgb(96, current.Tint);
        Color c2 = Color.FromArgb(16, current.Tint);
        if ((int) previous.X == (int) current.X && (int) previous.Y == (int) current.Y)
        {
          // A stationary segment becomes a two-vertex line from the apex to the point, counted as
          // one line primitive.
          pointStream.Write(new MapRenderControl.WorldVertex(0.0f, 0.0f, 327680f, c1.ToArgb()));
          pointStream.Write(new MapRenderControl.WorldVertex((float) -(int) previous.X - 1f, (float) previous.Y, -32768f, c2.ToArgb()));
          ++pointCount;
        }
        else
        {
          triangleStream.Write(new MapRenderControl.WorldVertex(0.0f, 0.0f, 327680f, c1.ToArgb()));
          triangleStream.Write(new MapRenderControl.WorldVertex((float) -(int) previous.X - 1f, (float) previous.Y, -32768f, c2.ToArgb()));
          triangleStream.Write(new MapRenderControl.WorldVertex((float) -(int) current.X - 1f, (float) current.Y, -32768f, c2.ToArgb()));
          ++triangleCount;
        }
        if (b)
        {
          // Outlines sit at z = 65535 with the tint's own alpha.
          outlineStream.Write(new MapRenderControl.WorldVertex((float) -(int) previous.X - 1f, (float) previous.Y, 65535f, color.ToArgb()));
          outlineStream.Write(new MapRenderControl.WorldVertex((float) -(int) current.X - 1f, (float) current.Y, 65535f, color.ToArgb()));
          ++outlineCount;
        }
      }
    }
    device.VertexFormat = WorldVertex.Format;
    device.SetStreamSource(0, worldVertexBuffer, worldVertexSize*30000, worldVertexSize);
    if (pointCount > 0)
    {
      device.DrawPrimitives(PrimitiveType.LineList, 0, pointCount);
    }
    device.SetStreamSource(0, worldVertexBuffer, 0, worldVertexSize);
    device.DrawPrimitives(PrimitiveType.TriangleList, 0, triangleCount);
    if (outlineCount > 0)
    {
      device.SetStreamSource(0, worldVertexBuffer, worldVertexSize*50000, worldVertexSize);
      device.DrawPrimitives(PrimitiveType.LineList, 0, outlineCount);
    }
    }
    finally
    {
      worldVertexBuffer.Unlock();
      worldVertexBuffer.Unlock();
      worldVertexBuffer.Unlock();
    }
  }

  public int ViewMode
  {
    get
    {
      return viewMode;
    }
    set
    {
      viewMode = value;
    }
  }

  public bool LockSelection
  {
    get
    {
      return lockSelection;
    }
    set
    {
      lockSelection = value;
    }
  }

  /// <summary>
  /// Send blocks the caller until RouteApplier has run on the captured context, so routes and the
  /// UI are replaced together.
  /// </summary>
  private void SetRoutes(ColorStrip[] b)
  {
    MapRenderControl.RouteApplier applier = new MapRenderControl.RouteApplier();
    applier.owner = this;
    applier.routes = b;
    synchronizationContext.Send(new SendOrPostCallback(applier.ApplyRoutes), null);
  }

  [Browsable(true)]
  public bool ToolbarVisible
  {
    get
    {
      return toolStrip.Visible;
    }
    set
    {
      toolStrip.Visible = value;
      trackBarPanel.Visible = value;
    }
  }

  [Browsable(true)]
  public bool Playing
  {
    get
    {
      return playing;
    }
    set
    {
      playing = value;
      // The timer runs only when playing is requested and at least one strip exists; the toolbar
      // switches to playback state only when it actually starts.
      playTimer.Enabled = playing && (routes != null && routes.Count > 0);
      if (playTimer.Enabled)
      {
        positionTrackBar.Enabled = false;
        pauseButton.Enabled = true;
        playButton.Enabled = false;
        firstButton.Enabled = true;
        previousButton.Enabled = false;
        nextButton.Enabled = false;
      }
    }
  }

  /// <summary>
  /// Advances one strip per tick, about 30 per second at the 33 ms interval, wrapping to 0 after
  /// lastIndex.
  /// </summary>
  private void OnTimerTick(object sender, EventArgs e)
  {
    ++currentIndex;
    if (currentIndex > lastIndex)
    {
      currentIndex = 0;
    }
    // The track bar is 1-based, so index 4 shows value 5; the clamp covers a Maximum not yet
    // raised by the posted UpdateTrackBarMaximum.
    positionTrackBar.Value = Math.Min(positionTrackBar.Maximum, currentIndex + 1);
    points = routes[currentIndex].Points;
    RaiseRouteChanged(routes[currentIndex]);

    renderPanel.Invalidate();
  }

  private void OnPauseClick(object sender, EventArgs e)
  {
    playTimer.Enabled = false;
    positionTrackBar.Enabled = true;
    pauseButton.Enabled = false;
    playButton.Enabled = true;
    previousButton.Enabled = true;
    nextButton.Enabled = true;
  }

  private void OnFirstClick(object sender, EventArgs e)
  {
    currentIndex = 0;
    positionTrackBar.Value = 1;
    points = routes[currentIndex].Points;
    RaiseRouteChanged(routes[currentIndex]);
    renderPanel.Invalidate();
  }

  private void OnPlayClick(object sender, EventArgs e)
  {
    positionTrackBar.Enabled = false;
    // Play starts the timer only if Playing was set to true beforehand.
    playTimer.Enabled = playing && (routes != null && routes.Count > 0);
    playButton.Enabled = false;
    pauseButton.Enabled = true;
    nextButton.Enabled = false;
    previousButton.Enabled = false;
  }

  /// <summary>
  /// Steps backward, wrapping from 0 to lastIndex.
  /// </summary>
  private void OnPreviousClick(object sender, EventArgs e)
  {
    --currentIndex;
    if (currentIndex < 0)
    {
      currentIndex = lastIndex;
    }
    positionTrackBar.Value = Math.Min(positionTrackBar.Maximum, currentIndex + 1);
    points = routes[currentIndex].Points;
    RaiseRouteChanged(routes[currentIndex]);
    renderPanel.Invalidate();
  }

  private void OnNextClick(object sender, EventArgs e)
  {
    ++currentIndex;
    if (currentIndex > lastIndex)
    {
      currentIndex = 0;
    }
    positionTrackBar.Value = Math.Min(positionTrackBar.Maximum, currentIndex + 1);
    points = routes[currentIndex].Points;
    RaiseRouteChanged(routes[currentIndex]);
    renderPanel.Invalidate();
  }

  /// <summary>
  /// Exceptions thrown by RouteChanged handlers are swallowed so navigation and rendering continue.
  /// </summary>
  protected void RaiseRouteChanged(ColorStrip b)
  {
    if (RouteChanged == null)
      return;
    try
    {
      RouteChanged(this, new DeviceEventArgs(string.Empty, b));
    }
    catch
    {
    }
  }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Browsable(false)]
  public ColorStrip[] Route
  {
    set
    {
      SetRoutes(value);
    }
    get
    {
      // Returns a copy, so changing the array does not alter the stored strips.
      return routes.ToArray();
    }
  }

  /// <summary>
  /// Strips are added on the calling thread, while the track bar maximum is updated later through
  /// Post on the captured context.
  /// </summary>
  public void AppendRoutes(ColorStrip[] b)
  {
    if (b == null || b.Length == 0)
    {
      return;
    }
    routes.AddRange(b);
    synchronizationContext.Post(new SendOrPostCallback(UpdateTrackBarMaximum), null);
    lastIndex = routes.Count - 1;
  }

  private void OnRenderPanelDoubleClick(object sender, EventArgs e)
  {
  }

  private void OnRenderPanelPaint(object sender, PaintEventArgs e)
  {
    if (device != null)
    {
      if (!renderingSuspended)
        Render();
    }
    else
    {
      e.Graphics.FillRectangle(Brushes.Black, renderPanel.ClientRectangle);
    }
    if (!playing)
      return;
    // The position label is refreshed only while playing.
    positionLabel.Text = string.Format(StringTable.dlf(12199), currentIndex + 1, Resources.ResourceText17,
      routes.Count);
  }

  private void OnRenderPanelMouseClick(object sender, MouseEventArgs e)
  {
    switch (e.Button)
    {
      case MouseButtons.Left:
        // A left click advances the view mode 0, 1, 2 and back to 0 only while lockSelection is
        // true.
        if (!lockSelection)
        {
          break;
        }
        if (viewMode == 2)
        {
          viewMode = 0;
          break;
        }
        ++viewMode;
        break;
    }
    OnMouseClick(e);
  }

  private void OnRenderPanelClick(object sender, EventArgs e)
  {
    OnClick(e);
  }

  private void OnTrackBarScroll(object sender, EventArgs e)
  {
    // Converts the 1-based track bar value to an index, clamped to the last stored strip.
    currentIndex = Math.Min(positionTrackBar.Value - 1, routes.Count - 1);
    points = routes[currentIndex].Points;
    RaiseRouteChanged(routes[currentIndex]);
    renderPanel.Invalidate();
  }

  private void InitializeComponent()
  {
    components = new Container();
    ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (MapRenderControl));
    toolStripContainer = new ToolStripContainer();
    toolStrip = new ToolStrip();
    firstButton = new ToolStripButton();
    previousButton = new ToolStripButton();
    nextButton = new ToolStripButton();
    playButton = new ToolStripButton();
    pauseButton = new ToolStripButton();
    separator = new ToolStripSeparator();
    captionLabel = new ToolStripLabel();
    positionLabel = new ToolStripLabel();
    renderPanel = new FlickerFreePanel();
    trackBarPanel = new Panel();
    positionTrackBar = new TrackBar();
    playTimer = new System.Windows.Forms.Timer(components);
    toolStripContainer.BottomToolStripPanel.SuspendLayout();
    toolStripContainer.ContentPanel.SuspendLayout();
    toolStripContainer.SuspendLayout();
    toolStrip.SuspendLayout();
    trackBarPanel.SuspendLayout();
    ((ISupportInitialize) positionTrackBar).BeginInit();
    SuspendLayout();
    componentResourceManager.ApplyResources(toolStripContainer, StringTable.dlf(19823));
    componentResourceManager.ApplyResources(toolStripContainer.BottomToolStripPanel, StringTable.dlf(20124));
    toolStripContainer.BottomToolStripPanel.Controls.Add(toolStrip);
    componentResourceManager.ApplyResources(toolStripContainer.ContentPanel, StringTable.dlf(20132));
    toolStripContainer.ContentPanel.Controls.Add(renderPanel);
    toolStripContainer.ContentPanel.Controls.Add(trackBarPanel);
    componentResourceManager.ApplyResources(toolStripContainer.LeftToolStripPanel, StringTable.dlf(20164));
    toolStripContainer.LeftToolStripPanelVisible = false;
    toolStripContainer.Name = StringTable.dlf(19823);
    componentResourceManager.ApplyResources(toolStripContainer.RightToolStripPanel, StringTable.dlf(20206));
    toolStripContainer.RightToolStripPanelVisible = false;
    componentResourceManager.ApplyResources(toolStripContainer.TopToolStripPanel, StringTable.dlf(20023));
    toolStripContainer.TopToolStripPanelVisible = false;
    componentResourceManager.ApplyResources(toolStrip, StringTable.dlf(28020));
    toolStrip.BackColor = Color.AliceBlue;
    toolStrip.GripStyle = ToolStripGripStyle.Hidden;
    toolStrip.Items.AddRange(new ToolStripItem[8]
    {
      firstButton,
      previousButton,
      nextButton,
      playButton,
      pauseButton,
      separator,
      captionLabel,
      positionLabel
    });
    toolStrip.Name = StringTable.dlf(28020);
    toolStrip.Stretch = true;
    componentResourceManager.ApplyResources(firstButton, StringTable.dlf(12243));
    firstButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
    firstButton.Image = Resources.ResourceBitmap07;
    firstButton.Name = StringTable.dlf(12243);
    firstButton.Click += (new EventHandler(OnFirstClick));
    componentResourceManager.ApplyResources(previousButton, StringTable.dlf(12254));
    previousButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
    previousButton.Image = Resources.ResourceBitmap04;
    previousButton.Name = StringTable.dlf(12254);
    previousButton.Click += (new EventHandler(OnPreviousClick));
    componentResourceManager.ApplyResources(nextButton, StringTable.dlf(12239));
    nextButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
    nextButton.Image = Resources.ResourceBitmap08;
    nextButton.Name = StringTable.dlf(12239);
    nextButton.Click += (new EventHandler(OnNextClick));
    componentResourceManager.ApplyResources(playButton, StringTable.dlf(21801));
    playButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
    playButton.Image = Resources.ResourceBitmap06;
    playButton.Name = StringTable.dlf(21801);
    playButton.Click += (new EventHandler(OnPlayClick));
    componentResourceManager.ApplyResources(pauseButton, StringTable.dlf(21846));
    pauseButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
    pauseButton.Image = Resources.ResourceBitmap05;
    pauseButton.Name = StringTable.dlf(21846);
    pauseButton.Click += (new EventHandler(OnPauseClick));
    componentResourceManager.ApplyResources(separator, StringTable.dlf(12285));
    separator.Name = StringTable.dlf(12285);
    componentResourceManager.ApplyResources(captionLabel, StringTable.dlf(12050));
    captionLabel.Name = StringTable.dlf(12050);
    componentResourceManager.ApplyResources(positionLabel, StringTable.dlf(12062));
    positionLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;
    positionLabel.Name = StringTable.dlf(12062);
    componentResourceManager.ApplyResources(renderPanel, StringTable.dlf(12045));
    renderPanel.Name = StringTable.dlf(12045);
    renderPanel.Click += new EventHandler(OnRenderPanelClick);
    renderPanel.Paint += new PaintEventHandler(OnRenderPanelPaint);
    renderPanel.DoubleClick += new EventHandler(OnRenderPanelDoubleClick);
    renderPanel.MouseClick += new MouseEventHandler(OnRenderPanelMouseClick);
    componentResourceManager.ApplyResources(trackBarPanel, StringTable.dlf(12091));
    trackBarPanel.Controls.Add(positionTrackBar);
    trackBarPanel.Name = StringTable.dlf(12091);
    componentResourceManager.ApplyResources(positionTrackBar, StringTable.dlf(12069));
    positionTrackBar.Maximum = 100;
    positionTrackBar.Minimum = 1;
    positionTrackBar.Name = StringTable.dlf(12069);
    positionTrackBar.TickFrequency = 0;
    positionTrackBar.TickStyle = TickStyle.None;
    positionTrackBar.Value = 1;
    positionTrackBar.Scroll += new EventHandler(OnTrackBarScroll);
    playTimer.Interval = 33;
    playTimer.Tick += new EventHandler(OnTimerTick);
    componentResourceManager.ApplyResources(this, StringTable.dlf(26744));
    AutoScaleMode = AutoScaleMode.Font;
    Controls.Add(toolStripContainer);
    Name = StringTable.dlf(12119);
    toolStripContainer.BottomToolStripPanel.ResumeLayout(false);
    toolStripContainer.BottomToolStripPanel.PerformLayout();
    toolStripContainer.ContentPanel.ResumeLayout(false);
    toolStripContainer.ResumeLayout(false);
    toolStripContainer.PerformLayout();
    toolStrip.ResumeLayout(false);
    toolStrip.PerformLayout();
    trackBarPanel.ResumeLayout(false);
    trackBarPanel.PerformLayout();
    ((ISupportInitialize) positionTrackBar).EndInit();
    ResumeLayout(false);
  }

  /// <summary>
  /// Runs on the captured context after AppendRoutes so the track bar covers every appended strip.
  /// </summary>
  private void UpdateTrackBarMaximum(object state)
  {
    positionTrackBar.Maximum = routes.Count;
  }

  /// <summary>
  /// Pre-transformed vertex: x and y are panel pixels, and w = 1 as required by the Rhw format.
  /// </summary>
  public struct ScreenVertex
  {
    public Vector4 Position;
    public int Color;
    public static readonly VertexFormat Format = VertexFormat.PositionRhw | VertexFormat.Diffuse;

    public ScreenVertex(float x, float y, float z, float w, int color)
    {
      Position = new Vector4(x, y, z, w);
      Color = color;
    }

  }

  /// <summary>
  /// Untransformed vertex that passes through the view and projection set in CreateBuffers.
  /// </summary>
  public struct WorldVertex
  {
    public Vector3 Position;
    public int Color;
    public static readonly VertexFormat Format = VertexFormat.Position | VertexFormat.Diffuse;

    public WorldVertex(float x, float y, float z, int color)
    {
      Position = new Vector3(x, y, z);
      Color = color;
    }

  }

  /// <summary>
  /// Carries the new strips to the UI thread for SetRoutes.
  /// </summary>
  private sealed class RouteApplier
  {
    public MapRenderControl owner;
    public ColorStrip[] routes;

    public void ApplyRoutes(object state)
    {
      // An empty or null array stops playback, clears all strips, blanks the drawing and hides the
      // toolbar and track bar.
      if (routes == null || routes.Length == 0)
      {
        owner.playTimer.Enabled = false;
        owner.routes.Clear();
        owner.currentIndex = owner.lastIndex = 0;
        owner.SetPoints(null);
        owner.toolStrip.Visible = false;
        owner.trackBarPanel.Visible = false;
        return;
      }
      else
      {
        if (!owner.toolStrip.Visible)
        {
          owner.toolStrip.Visible = true;
          owner.trackBarPanel.Visible = true;
        }
        // The array is copied into a new list, and the first strip becomes current and is
        // announced through RouteChanged.
        owner.routes = new List<ColorStrip>(routes);
        owner.positionTrackBar.Maximum = routes.Length;
        owner.positionTrackBar.Value = 1;
        owner.currentIndex = 0;
        owner.points = routes[0].Points;
        owner.RaiseRouteChanged(routes[0]);
      }
      owner.lastIndex = routes.Length - 1;
      // Refresh paints synchronously, so the first strip is on screen before Send returns to
      // SetRoutes.
      owner.renderPanel.Refresh();
    }
  }
}
