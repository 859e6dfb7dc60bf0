using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using HI.Common.Configuration;
using HI.Common.Configuration.Devices;
using HI.Common.Dmx.Library;
using Xunit;

/// <summary>
/// config.xml, the user's DMX catalogue and device files, the TTL device definitions and the
/// embedded resources.
/// </summary>
[Collection("Config")]
public class ConfigTests
{
    /// <summary>
    /// Runs the action with a file in the program's settings folder (AppDataPaths.DataFolder),
    /// then puts back what was there. Mono answers the all-users data folder with a fixed
    /// /usr/share, so tests cannot move it elsewhere.
    /// </summary>
    private static void WithDataFile(string folder, string fileName, Action<string> action)
    {
        string dir = Path.Combine(AppDataPaths.DataFolder, folder);
        bool made = !Directory.Exists(dir);
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, fileName);
        byte[] saved = File.Exists(path) ? File.ReadAllBytes(path) : null;
        try
        {
            action(path);
        }
        finally
        {
            if (saved != null)
                File.WriteAllBytes(path, saved);
            else
                File.Delete(path);
            if (made)
                Directory.Delete(dir);
        }
    }

    private static void WriteDeflated<T>(string path, T value)
    {
        using (FileStream file = File.Create(path))
        using (DeflateStream deflate = new DeflateStream(file, CompressionMode.Compress))
            new XmlSerializer(typeof(T)).Serialize(deflate, value);
    }

    [Fact]
    public void ConfigurationIsSavedAndLoadedBack()
    {
        string dir = Path.Combine(Path.GetTempPath(), "spaghetti-config-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            string path = Path.Combine(dir, "config.xml");
            // No file yet: Load hands back defaults that still save to the path.
            SpaghettiConfiguration config = SpaghettiConfiguration.Load(path);
            Assert.Empty(config.ProjectorConfigs);
            config.Language = Languages.German;
            config.RepeatShows = true;
            config.WindowPosition = new Rectangle(10, 20, 300, 200);
            ProjectorConfiguration projector = new ProjectorConfiguration { Name = "Left", RedMapColor = MapColor.None, GreenModulation = Modulation.TTL };
            projector.ProjectorController = new ProjectorController("Moncha", 1);
            config.ProjectorConfigs = new[] { projector };
            config.TtlDeviceConfigs = new[] { new TtlDeviceConfiguration { ID = "OnOff", InstanceName = "Smoke", TtlDeviceController = new TtlDeviceController("USBMicro", 0) { StartBit = 3 } } };
            config.DmxDeviceConfigs = new[] { new DmxDeviceConfiguration { ID = "spot", InstanceName = "Spot", DmxDeviceController = new DmxDeviceController("OpenDmx", 0) { StartChannel = 17 } } };
            config.Save();

            SpaghettiConfiguration loaded = SpaghettiConfiguration.Load(path);
            Assert.Equal(Languages.German, loaded.Language);
            Assert.True(loaded.RepeatShows);
            Assert.Equal(new Rectangle(10, 20, 300, 200), loaded.WindowPosition);
            ProjectorConfiguration left = loaded.GetProjectorConfig("Left");
            Assert.Equal(MapColor.None, left.RedMapColor);
            Assert.Equal(Modulation.TTL, left.GreenModulation);
            Assert.Equal("Moncha", left.ProjectorController.Name);
            Assert.Equal(1, left.ProjectorController.InstanceNumber);
            Assert.Equal(3, Assert.Single(loaded.TtlDeviceConfigs).TtlDeviceController.StartBit);
            DmxDeviceConfiguration dmx = Assert.Single(loaded.DmxDeviceConfigs);
            Assert.Equal(new DmxDeviceConfiguration { ID = "spot", InstanceName = "Spot" }, dmx);
            Assert.Equal(17, dmx.DmxDeviceController.StartChannel);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void TtlDeviceDefinitionsAreLoadedFromTheAssembly()
    {
        TtlDeviceDefinition definition = DeviceDefinitions.Instance.GetTtlDefinition("OnOff");
        Assert.Equal(1, definition.BitLength);
        Assert.Equal(new uint[] { 0, 1 }, definition.Assignments.Select(a => a.Value));
        // Ids are compared case-sensitively.
        Assert.Null(DeviceDefinitions.Instance.GetTtlDefinition("onoff"));
    }

    [Fact]
    public void ClonesOwnTheirControllersAndAssignments()
    {
        TtlDeviceConfiguration config = new TtlDeviceConfiguration { ID = "OnOff", InstanceName = "Smoke", TtlDeviceController = new TtlDeviceController("USBMicro", 0) };
        TtlDeviceConfiguration copy = config.Clone();
        copy.TtlDeviceController.StartBit = 5;
        Assert.Equal(0, config.TtlDeviceController.StartBit);

        // A projector's copy, which the settings dialog puts back on Cancel, turns points alike.
        ProjectorConfiguration projector = new ProjectorConfiguration { XScale = 1, YScale = 1, BlankingOptimizationEnabled = false, RotationAngle = 900 };
        ColoredPoint[] points = { new ColoredPoint(1000, 0, 0, Color.Red) };
        Assert.Equal(projector.AdjustCoordinates(points).Select(p => p.Y), projector.Clone().AdjustCoordinates(points).Select(p => p.Y));

        TtlDeviceDefinition definition = DeviceDefinitions.Instance.GetTtlDefinition("OnOff").Clone();
        definition.Assignments[1].Value = 7;
        Assert.Equal(1u, DeviceDefinitions.Instance.GetTtlDefinition("OnOff").Assignments[1].Value);
    }

    [Fact]
    public void ColoursAreRoutedAndTtlChannelsSwitchFullyOn()
    {
        ProjectorConfiguration projector = new ProjectorConfiguration
        {
            XScale = 1, YScale = 1, BlankingOptimizationEnabled = false,
            RedMapColor = MapColor.Green, GreenMapColor = MapColor.Red, GreenModulation = Modulation.TTL
        };
        ColoredPoint point = Assert.Single(projector.AdjustCoordinates(new[] { new ColoredPoint(100, -200, 0, Color.FromArgb(100, 40, 0)) }));
        Assert.Equal(100, point.X);
        Assert.Equal(-200, point.Y);
        // Red drives the green output, which is TTL; green drives the red output as it is.
        Assert.Equal(Color.FromArgb(40, 255, 0), point.Tint);
    }

    [Fact]
    public void UserCatalogueIsSavedAndLoaded()
    {
        WithDataFile("dmx", "Catalog.dmx", path =>
        {
            Company company = new Company { Name = "Acme" };
            company.Devices.Add(new Device { ID = "acme-spot", Name = "Spot" });
            new DmxCatalog { Companies = new[] { company } }.Save(path);

            Company loaded = Assert.Single(DmxCatalog.UserCatalog.Companies);
            Assert.Equal("Acme", loaded.Name);
            Assert.Equal("acme-spot", Assert.Single(loaded.Devices).ID);

            // A file that is not a catalogue reads as an empty one.
            File.WriteAllText(path, "<DmxCatalog>");
            Assert.Empty(DmxCatalog.UserCatalog.Companies);
        });
    }

    [Fact]
    public void UserDmxDeviceDefinitionIsLoaded()
    {
        WithDataFile(StringTable.Get(27027), "acme-spot" + StringTable.Get(26986), path =>
        {
            DmxChannelDef channel = new DmxChannelDef { Index = 1, Name = "Shutter", DmxValues = { new DmxValueDef { Start = 0, Name = "Closed" }, new DmxValueDef { Start = 128, Name = "Strobe", StartTitle = "slow", EndTitle = "fast" } } };
            WriteDeflated(path, new DmxDeviceDef { ID = "acme-spot", Name = "Spot", Company = "Acme", Channels = { channel } });

            DmxDeviceDef device = DeviceDefinitions.Instance.GetDmxDefinition("acme-spot");
            Assert.Equal("Acme", device.Company);
            DmxValueDef strobe = Assert.Single(device.Channels).DmxValues[1];
            Assert.Equal(128, strobe.Start);
            Assert.Equal("fast", strobe.EndTitle);

            // A file that is not deflated XML gives no definition, not an exception.
            File.WriteAllText(path, "<DmxDeviceDef />");
            Assert.Null(DeviceDefinitions.Instance.GetDmxDefinition("acme-spot"));
        });
    }

    [Fact]
    public void DesignerResourcesLoadUnderMono()
    {
        // A bitmap, preserialized at build time, read back through System.Resources.Extensions.
        Assert.Equal(new Size(16, 16), Spaghetti.Properties.Resources.Bitmap01.Size);
        // The designer code names every image of the browser's image list.
        using (new DirectoryBrowser())
        {
        }
        // DeviceMappingForm finds its list view groups by these names; Mono's own deserialization
        // of a group would leave Items null.
        ListViewGroup group = (ListViewGroup)new ComponentResourceManager(typeof(DeviceMappingForm)).GetObject("lvDevices.Groups2");
        Assert.Equal(Strings.DmxDevicesInUseGroup, group.Name);
        Assert.Empty(group.Items);
    }
}
