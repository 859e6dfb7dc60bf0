/*
 * These tests cover reading ILDA files that are built byte by byte, writing and reading the
 * compiled strip file through StripFileWriter and PacketScheduler, clipping against the viewport,
 * and mapping a show's devices onto local ones through ShowMap. File tests write to unique
 * temporary paths and delete them in finally blocks, stopping the scheduler first. The mapping
 * tests replace the global SpaghettiConfiguration.Instance; the Files collection keeps these tests
 * from running in parallel with one another.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using HI.Common.Configuration;
using SharpDX;
using Spaghetti;
using Xunit;
using Color = System.Drawing.Color;

/// <summary>
/// ILDA files, the compiled show's strip file and the show-to-local device map.
/// </summary>
[Collection("Files")]
public class FilesTests
{
    private static string NewTempFile()
    {
        // The GUID in "N" form gives 32 hex digits without dashes, so each call gets a fresh name;
        // the name has no extension.
        return Path.Combine(Path.GetTempPath(), "spaghetti-files-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>
    /// Writes the low 16 bits high byte first; -200 becomes 0xFF then 0x38, its two's complement.
    /// </summary>
    private static void BigEndian(List<byte> bytes, int value)
    {
        bytes.Add((byte)(value >> 8));
        bytes.Add((byte)value);
    }

    /// <summary>
    /// A 32-byte ILDA header: marker, three reserved bytes, format, names, record count, number,
    /// total, projector and a reserved byte.
    /// </summary>
    private static void IldaHeader(List<byte> bytes, int format, int records, int number)
    {
        // The marker "ILDA", three zero bytes, then the format code in the eighth byte.
        bytes.AddRange(new byte[] { (byte)'I', (byte)'L', (byte)'D', (byte)'A', 0, 0, 0, (byte)format });
        // Sixteen ASCII bytes fill the two 8-byte name fields.
        bytes.AddRange(System.Text.Encoding.ASCII.GetBytes("frame   company "));
        BigEndian(bytes, records);
        BigEndian(bytes, number);
        // The total is written as 4 in every header.
        BigEndian(bytes, 4);
        // 8 + 16 + 2 + 2 + 2 + 1 + 1 bytes make the 32-byte header.
        bytes.Add(0);
        bytes.Add(0);
    }

    /// <summary>
    /// z is null for the 2D formats 1 and 5; the colour bytes are the status then an index for
    /// formats 0 and 1, or the status then B, G, R for formats 4 and 5.
    /// </summary>
    private static void IldaPoint(List<byte> bytes, int x, int y, int? z, params byte[] color)
    {
        BigEndian(bytes, x);
        BigEndian(bytes, y);
        if (z.HasValue)
            BigEndian(bytes, z.Value);
        bytes.AddRange(color);
    }

    private static string[] Describe(ColorStrip strip)
    {
        // Each point becomes "x,y,z:r,g,b", so whole strips can be compared as string arrays.
        return strip.Points.Select(p => string.Format("{0},{1},{2}:{3},{4},{5}", p.X, p.Y, p.Z, p.Tint.R, p.Tint.G, p.Tint.B)).ToArray();
    }

    [Fact]
    public void IldaFileWithEveryPointFormatAndAPaletteIsReadWithItsPointsAndColours()
    {
        List<byte> bytes = new List<byte>();
        // Format 0 with the default palette: 24 is green, 58 light red; 0x80 only marks the last point.
        IldaHeader(bytes, 0, 2, 0);
        IldaPoint(bytes, 100, -200, 300, 0x00, 24);
        // The reader puts a black point before the lit first point, so this two-point frame reads
        // back as three points: 100,-200,300 black, then green, then 400,500,-600 light red.
        IldaPoint(bytes, 400, 500, -600, 0x80, 58);
        // A format 2 section carries a palette of two colours, (10,20,30) and (40,50,60), which
        // the following format 1 frame uses.
        IldaHeader(bytes, 2, 2, 0);
        bytes.AddRange(new byte[] { 10, 20, 30, 40, 50, 60 });
        // Format 1 with the new palette: a blanked point, then an index past its end.
        IldaHeader(bytes, 1, 2, 1);
        IldaPoint(bytes, 1, 2, null, 0x40, 1);
        // The blanked first point reads as black with no extra point in front of it; index 200
        // lies past the two-entry palette and reads as 40,50,60, its last colour.
        IldaPoint(bytes, 3, 4, null, 0x80, 200);
        // Format 4: status, then B, G, R; 0x40 blanks the point whatever its colour.
        IldaHeader(bytes, 4, 2, 2);
        IldaPoint(bytes, 7, 8, 9, 0x40, 9, 9, 9);
        // The bytes 3, 2, 1 are B, G, R, so the point reads back as 1,2,3.
        IldaPoint(bytes, 10, 11, 12, 0x80, 3, 2, 1);
        // Format 5: a lit (blue) first point gets a black point before it.
        IldaHeader(bytes, 5, 1, 3);
        // B = 255 makes a blue first point at -5,-6, so a black point at the same position is put
        // before it.
        IldaPoint(bytes, -5, -6, null, 0x80, 255, 0, 0);
        // A header with zero records ends the file; neither it nor the palette section counts,
        // which leaves four strips.
        IldaHeader(bytes, 0, 0, 4);
        string path = NewTempFile();
        File.WriteAllBytes(path, bytes.ToArray());
        try
        {
            StripSet set = StripSet.LoadFile(path);

            Assert.Equal(path, set.SourcePath);
            Assert.Equal(4, set.StripCount);
            Assert.Equal(new[] { "100,-200,300:0,0,0", "100,-200,300:0,255,0", "400,500,-600:255,192,192" }, Describe(set.Strips[0]));
            Assert.Equal(new[] { "1,2,0:0,0,0", "3,4,0:40,50,60" }, Describe(set.Strips[1]));
            Assert.Equal(new[] { "7,8,9:0,0,0", "10,11,12:1,2,3" }, Describe(set.Strips[2]));
            Assert.Equal(new[] { "-5,-6,0:0,0,0", "-5,-6,0:0,0,255" }, Describe(set.Strips[3]));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void TrueColourTableTintsTheFollowingFramesOwnPoints()
    {
        List<byte> bytes = new List<byte>();
        // Short form of a format 3 section: zero bytes, then the colour count.
        bytes.AddRange(new byte[] { (byte)'I', (byte)'L', (byte)'D', (byte)'A', 0, 0, 0, 3, 0, 0, 0, 0, 0, 2 });
        bytes.AddRange(new byte[] { 200, 0, 0, 0, 200, 0 });
        IldaHeader(bytes, 5, 2, 0);
        // Both points carry their own colour byte 9, but the table replaces it: point 0 takes
        // 200,0,0 and point 1 takes 0,200,0, and a black point goes first because point 0 is lit.
        IldaPoint(bytes, 0, 0, null, 0x00, 0, 0, 9);
        IldaPoint(bytes, 50, 50, null, 0x80, 0, 0, 9);
        string path = NewTempFile();
        File.WriteAllBytes(path, bytes.ToArray());
        try
        {
            StripSet set = StripSet.LoadFile(path);

            Assert.Equal(new[] { "0,0,0:0,0,0", "0,0,0:200,0,0", "50,50,0:0,200,0" }, Describe(Assert.Single(set.Strips)));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void StripWriterRefusesNonPointFormatsBeforeCreatingTheFile()
    {
        string path = NewTempFile();

        // A palette format holds no points, and the constructor throws before any file is created
        // at the path.
        Assert.Throws<ApplicationException>(() => new StripWriter(path, IldaFormat.ColorPalette, 1, false));
        Assert.False(File.Exists(path));
    }

    /// <summary>
    /// Writes a strip file the way Project.Compile does: TTL groups, DMX lanes, one (time, offset)
    /// table per projector, then the frame bodies, interleaved by time.
    /// </summary>
    private static string WriteStripFile(int projectors, int frames)
    {
        string path = NewTempFile();
        StripFileWriter file = new StripFileWriter(path);
        // TTL events go in as key and value pairs.
        file.WriteDataBlocks(new List<HeaderEntry> { new HeaderEntry { Key = 0, Value = 1u }, new HeaderEntry { Key = 80, Value = 0u } });
        // DMX events go in as blocks with an id and a payload.
        file.WriteDataBlocks(new List<DataBlock> { new DataBlock { Id = 0, Payload = new byte[] { 1, 2, 3 } }, new DataBlock { Id = 40, Payload = new byte[] { 4, 5, 6 } } });
        MemoryStream bodies = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(bodies);
        // Each projector gets its own table of (time, offset) pairs.
        List<int[]>[] tables = Enumerable.Range(0, projectors).Select(p => new List<int[]>()).ToList().ToArray();
        int offset = 0;
        for (int frame = 0; frame < frames; frame++)
        {
            for (int projector = 0; projector < projectors; projector++)
            {
                // Projector 0's first frame is empty; the others hold one red point.
                ColoredPoint[] points = projector == 0 && frame == 0
                    ? new ColoredPoint[0]
                    : new[] { new ColoredPoint((short)(frame * 10), (short)projector, 0, Color.Red) };
                tables[projector].Add(new[] { frame * 40, offset });
                // The offset advances by the byte count WriteStripBody returns, so each offset
                // counts from the start of the bodies.
                offset += StripFileWriter.WriteStripBody(writer, new ColorStrip(points));
            }
        }
        foreach (List<int[]> table in tables)
        {
            // Each table is written as its entry count followed by its time and offset pairs.
            file.WriteInt(table.Count);
            foreach (int[] entry in table)
            {
                file.WriteInt(entry[0]);
                file.WriteInt(entry[1]);
            }
        }
        writer.Flush();
        // The bodies come after every table, which matches offsets counted from the bodies' own
        // start.
        file.WriteBytes(bodies.ToArray());
        file.Save();
        return path;
    }

    /// <summary>
    /// Dequeue is filled by the scheduler's loader thread, so it is polled every millisecond for up
    /// to 5 seconds; a timeout returns null.
    /// </summary>
    private static ColorStrip Next(PacketScheduler scheduler, int lane)
    {
        Stopwatch clock = Stopwatch.StartNew();
        ColorStrip strip;
        while ((strip = scheduler.Dequeue(lane)) == null && clock.ElapsedMilliseconds < 5000)
            System.Threading.Thread.Sleep(1);
        return strip;
    }

    [Fact]
    public void StripFileIsReadBackIntoTimelinesAndPerProjectorQueues()
    {
        // 2 x 8 frames is more than the 10 strips the queues hold, so the loader thread refills them.
        string path = WriteStripFile(2, 8);
        PacketScheduler scheduler = new PacketScheduler(path, 1, 2, 1, 1, new[] { 3 });
        try
        {
            Assert.Equal(new[] { 0, 80 }, scheduler.TtlEvents[0].Select(e => e.Key));
            Assert.Equal(new[] { 1u, 0u }, scheduler.TtlEvents[0].Select(e => e.Value));
            // The first DMX block has id 0, so skipping it leaves only 40.
            Assert.Equal(new[] { 40 }, scheduler.DmxEvents[0].Skip(1).Select(b => b.Id));
            Assert.Equal(new byte[] { 4, 5, 6 }, scheduler.DmxEvents[0][1].Payload);

            // An empty strip comes back as one black point; a lit one gets a black point first.
            Assert.Equal(new[] { "0,0,0:0,0,0" }, Describe(Next(scheduler, 0)));
            for (int frame = 0; frame < 8; frame++)
            {
                if (frame > 0)
                    Assert.Equal(new[] { frame * 10 + ",0,0:0,0,0", frame * 10 + ",0,0:255,0,0" }, Describe(Next(scheduler, 0)));
                ColorStrip strip = Next(scheduler, 1);
                // A strip's Rank is its frame time, frame × 40.
                Assert.Equal(frame * 40, strip.Rank);
                Assert.Equal(new[] { frame * 10 + ",1,0:0,0,0", frame * 10 + ",1,0:255,0,0" }, Describe(strip));
            }

            // A seek refills every projector's queue from the frame at or before the time.
            scheduler.Refill(215);
            ColorStrip left = Next(scheduler, 0);
            ColorStrip right = Next(scheduler, 1);
            Assert.Equal(200, left.Rank);
            Assert.Equal(50, left.Points[1].X);
            Assert.Equal(200, right.Rank);
            Assert.Equal(new[] { "50,1,0:0,0,0", "50,1,0:255,0,0" }, Describe(right));

            // A reset reads the file again from its start.
            scheduler.Reset();
            // The reread leaves two TTL events rather than adding a second copy of them.
            Assert.Equal(2, scheduler.TtlEvents[0].Count);
            Assert.Equal(new[] { "0,0,0:0,0,0" }, Describe(Next(scheduler, 0)));
            for (int frame = 0; frame < 8; frame++)
                Assert.Equal(frame * 40, Next(scheduler, 1).Rank);
        }
        finally
        {
            scheduler.Stop();
            File.Delete(path);
        }
    }

    [Fact]
    public void PackingFramesShorterThanAMillisecondKeepsEachInOrder()
    {
        string path = NewTempFile();
        // Three frames of two points take a fifteenth of a millisecond each at 30000 points per
        // second, so all are keyed at 0.
        EditorTestSupport.WriteIlda(path, Enumerable.Range(0, 3).Select(f => new (short, short, Color)[] { (0, 0, Color.Red), ((short)(f + 1), 5, Color.Red) }).ToArray());
        // The file at the path is packed in place at 30000 points per second; cleanup also deletes
        // a ".tmp" file beside it.
        new Packer().PackUncompressed(path, 30000);
        PacketScheduler scheduler = new PacketScheduler(path, 1, 1, 0, 0, new int[0]);
        try
        {
            for (int frame = 0; frame < 3; frame++)
            {
                ColorStrip strip = Next(scheduler, 0);
                Assert.Equal(0, strip.Rank);
                // All three ranks are 0, so the last point's X (1, 2, 3) is what shows the frames
                // come back in order.
                Assert.Equal(frame + 1, strip.Points.Last().X);
            }
        }
        finally
        {
            scheduler.Stop();
            File.Delete(path);
            File.Delete(path + ".tmp");
        }
    }

    [Fact]
    public void StripFileWithoutProjectorsStillGivesItsTimelines()
    {
        // With no projectors the file holds the TTL and DMX blocks but no tables and no bodies.
        string path = WriteStripFile(0, 3);
        PacketScheduler scheduler = new PacketScheduler(path, 1, 0, 1, 1, new[] { 3 });
        try
        {
            Assert.Equal(2, scheduler.TtlEvents[0].Count);
            Assert.Equal(new byte[] { 1, 2, 3 }, scheduler.DmxEvents[0][0].Payload);
        }
        finally
        {
            scheduler.Stop();
            File.Delete(path);
        }
    }

    [Fact]
    public void ClippingALineThatLeavesBesideTheBottomEdgeStopsAtTheSideEdge()
    {
        ViewportClipper clipper = new ViewportClipper();
        // The bounds are -100 to 100 on both axes.
        clipper.SetBounds(-100, 100, -100, 100);

        ColoredPoint[] points = clipper.ClipPoints(new PointColorBuffer(
            new[] { new Vector3(0, 0, 0), new Vector3(200, -100, 0) },
            new[] { Color.Red, Color.Lime }));

        // The line from (0,0) to (200,-100) has slope -0.5 and crosses x = 100 at y = -50, where
        // it stops in the end colour; a black point then follows at (100,-100).
        Assert.Equal(new[] { "0,0,0:255,0,0", "100,-50,0:0,255,0", "100,-100,0:0,0,0" }, Describe(new ColorStrip(points)));
    }

    /// <summary>
    /// Runs the body with a local configuration of two projectors, one TTL and one DMX device, and
    /// removes the map file that the show's id leaves in the settings folder.
    /// </summary>
    private static void WithLocalDevices(Action<string, SpaghettiConfiguration> body)
    {
        SpaghettiConfiguration config = new SpaghettiConfiguration();
        config.ProjectorConfigs = new[] { new ProjectorConfiguration { Name = "Left" }, new ProjectorConfiguration { Name = "Right" } };
        config.TtlDeviceConfigs = new[] { new TtlDeviceConfiguration { ID = "OnOff", InstanceName = "Smoke" } };
        config.DmxDeviceConfigs = new[] { new DmxDeviceConfiguration { ID = "spot", InstanceName = "Spot" } };
        // This replaces the global configuration that ShowMap matches against, and it is not
        // restored afterwards.
        SpaghettiConfiguration.Instance = config;
        // A unique show id keeps each test's map file apart and lets cleanup find it by prefix.
        string showID = "files-" + Guid.NewGuid().ToString("N");
        try
        {
            body(showID, config);
        }
        finally
        {
            // The map files live in a folder under AppDataPaths.DataFolder, named by a string
            // table entry; every file beginning with the show id is deleted.
            string folder = Path.Combine(AppDataPaths.DataFolder, StringTable.dlf(30169));
            foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder, showID + "*") : new string[0])
                File.Delete(file);
        }
    }

    /// <summary>
    /// The show's names differ from the local ones, while the TTL and DMX IDs match the local IDs,
    /// so devices can only pair up by ID.
    /// </summary>
    private static readonly string[] ShowProjectors = { "Front", "Back" };
    private static readonly TtlDeviceConfiguration ShowTtl = new TtlDeviceConfiguration { ID = "OnOff", InstanceName = "Haze" };
    private static readonly DmxDeviceConfiguration ShowDmx = new DmxDeviceConfiguration { ID = "spot", InstanceName = "Wash" };

    [Fact]
    public void CheckMappingsAssignsTheFreeLocalDevicesAndSavesTheMap()
    {
        WithLocalDevices((showID, config) =>
        {
            // The two show projectors take the free local ones in order, Front to Left and Back to
            // Right, and the devices pair by matching ID.
            ShowMap.CheckMappings(showID, ShowProjectors, new[] { ShowTtl }, new[] { ShowDmx });

            ShowMap map = ShowMap.Load(showID, ShowProjectors, new[] { ShowTtl }, new[] { ShowDmx });
            Assert.Equal("Left", map.GetMappedProjectorName("Front"));
            Assert.Equal("Right", map.GetMappedProjectorName("Back"));
            Assert.Same(config.TtlDeviceConfigs[0], map.GetTtlMapping(ShowTtl));
            Assert.Same(config.DmxDeviceConfigs[0], map.GetDmxMapping(ShowDmx));

            // A show projector listed before one that is already mapped takes the other one.
            ShowMap earlier = new ShowMap { ProjectorMappings = new[] { new ProjectorMapping("Back", "Left") } };
            // IsComplete returns true and fills in the missing Front mapping, which the next line
            // reads back.
            Assert.True(earlier.IsComplete(showID, ShowProjectors, new TtlDeviceConfiguration[0], new DmxDeviceConfiguration[0]));
            Assert.Equal("Right", earlier.GetMappedProjectorName("Front"));
        });
    }

    [Fact]
    public void MappingToARemovedLocalDeviceIsReplacedByAFreeOneWithTheSameID()
    {
        WithLocalDevices((showID, config) =>
        {
            ShowMap.CheckMappings(showID, ShowProjectors, new[] { ShowTtl }, new[] { ShowDmx });
            // The local TTL list now holds only "Smoke 2" with the same ID, so the saved mapping
            // points to a device that is gone.
            config.TtlDeviceConfigs = new[] { new TtlDeviceConfiguration { ID = "OnOff", InstanceName = "Smoke 2" } };

            ShowMap.CheckMappings(showID, ShowProjectors, new[] { ShowTtl }, new[] { ShowDmx });

            ShowMap map = ShowMap.Load(showID, ShowProjectors, new[] { ShowTtl }, new[] { ShowDmx });
            Assert.Same(config.TtlDeviceConfigs[0], map.GetTtlMapping(ShowTtl));
            // A single mapping remains, so the stale one was replaced rather than joined by a
            // second.
            Assert.Single(map.TtlMappings);
        });
    }
}
