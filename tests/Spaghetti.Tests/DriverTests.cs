using System;
using System.Drawing;
using System.Windows.Forms;
using HI.Common.Configuration;
using Xunit;
using static EditorTestSupport;

namespace Spaghetti.Tests
{
    /// <summary>
    /// Drivers are created directly, behind DeviceFactory's licence check, as the program would
    /// once licensed. The sound card runs on the DirectSound stand-in; the other drivers find no
    /// native library on this machine.
    /// </summary>
    public class DriverTests
    {
        [Fact]
        public void SoundCardPlaysFrameOnConfiguredChannels()
        {
            RunSoundCard((projector, output) =>
            {
                ColorStrip frame = new ColorStrip(new ColoredPoint[]
                {
                    new ColoredPoint(1000, -2000, 0, Color.FromArgb(255, 0, 128)),
                    new ColoredPoint(-300, 400, 0, Color.FromArgb(10, 20, 30)),
                });

                Assert.Equal(GraphicControllerReturn.Sent, projector.SendFrame(frame, 48000, null));

                // Channels as configured below: red 0, green 1, blue 2 (inverted), intensity 3
                // (always 0), y 4, x 5; colours scaled by 128. At 48000 pps one point is one
                // audio frame.
                short[] expected = { 32640, 0, -16384, 0, -2000, 1000, 1280, 2560, -3840, 0, 400, -300 };
                Assert.True(WaitForSamples(output, samples => IndexOf(samples, expected) >= 0), "frame not found in the sound buffer");

                // At 10000 pps the next point is five audio frames on; the four in between ramp
                // evenly towards it.
                projector.SendFrame(new ColorStrip(new ColoredPoint[]
                {
                    new ColoredPoint(0, 300, 0, Color.Black),
                    new ColoredPoint(-750, -300, 0, Color.Black),
                }), 10000, null);
                short[] ramp = new short[36];
                for (int k = 0; k < 6; k++)
                {
                    ramp[k * 6 + 4] = (short)(300 - 120 * k);
                    ramp[k * 6 + 5] = (short)(-150 * k);
                }
                Assert.True(WaitForSamples(output, samples => IndexOf(samples, ramp) >= 0), "ramp not found in the sound buffer");
            });
        }

        [Fact]
        public void SoundCardBlackoutSilencesEveryChannel()
        {
            RunSoundCard((projector, output) =>
            {
                projector.SendFrame(new ColorStrip(new ColoredPoint[] { new ColoredPoint(5000, 5000, 0, Color.White) }), 48000, null);
                Assert.True(WaitForSamples(output, samples => Array.IndexOf(samples, (short)5000) >= 0), "frame not played");

                projector.Blackout();

                Assert.True(WaitForSamples(output, samples => Array.TrueForAll(samples, s => s == 0)), "output not silent");
            });
        }

        [Fact]
        public void FactoryRefusesWithoutLicence()
        {
            Assert.Throws<Exception>(() => DeviceFactory.Create(DeviceHardware.SoundCard.ToString(), 1));
        }

        [Theory]
        [InlineData(typeof(EasyLaseManager))]
        [InlineData(typeof(LumaxDeviceManager))]
        [InlineData(typeof(LumaxDriverCache))]
        [InlineData(typeof(RiyaServerDevice))]
        [InlineData(typeof(ProxyChannel))]
        [InlineData(typeof(StclDriver))]
        [InlineData(typeof(DevicePool))]
        [InlineData(typeof(FtdiDriver))]
        [InlineData(typeof(DriverHost))]
        [InlineData(typeof(IShowHost))]
        [InlineData(typeof(Fsx1Host))]
        [InlineData(typeof(Fsx2Host))]
        public void DriverWithoutNativeLibraryReportsNoDevice(Type driverType)
        {
            // LumaxDriverCache is DeviceFactory's fallback for driver libraries found by file.
            DeviceDriver driver = driverType == typeof(LumaxDriverCache)
                ? LumaxDriverCache.GetInstance("driver-that-is-not-there.dll")
                : (DeviceDriver)Activator.CreateInstance(driverType, true);
            Assert.Null(driver.Acquire(1));
            Assert.Equal(0, driver.GetUniverseCount());
            Assert.False(driver.IsConnected);
        }

        [Fact]
        public void MonchaPlaybackIsHeldOffWhileSettingsFormOwnsOutput()
        {
            MonchaChannel channel = new MonchaChannel();
            ColorStrip frame = new ColorStrip(new ColoredPoint[] { new ColoredPoint(0, 0, 0, Color.Red) });
            channel.IsActive = true;

            // Playback's send is dropped and reported as sent; the settings form's own send goes to
            // the shared memory, which is not mapped here, and fails.
            Assert.Equal(GraphicControllerReturn.Sent, channel.SendFrame(frame, 30000, null));
            Assert.NotEqual(GraphicControllerReturn.Sent, channel.SetData(frame, 30000, null));
        }

        /// <summary>
        /// Opens the sound card the way DeviceFactory does (new SoundCardManager, Acquire 1) with a
        /// channel map that moves every signal, and releases it afterwards.
        /// </summary>
        private static void RunSoundCard(Action<ProjectorDriver, DeviceHandle> body)
        {
            using (Form window = new Form())
            {
                // SoundCardOutput takes its window handle from the first open form.
                window.Show();
                SoundCardManager manager = new SoundCardManager();
                SpaghettiConfiguration configuration = new SpaghettiConfiguration();
                SoundCardConfig sound = configuration.SoundCardConfig;
                sound.CardName = manager.GetDeviceNames()[0];
                sound.redChannel = 0;
                sound.greenChannel = 1;
                sound.blueChannel = 2;
                sound.intensityChannel = 3;
                sound.masterChannel = 4;
                sound.deviceChannel = 5;
                sound.invertedRed = false;
                sound.invertedGreen = false;
                sound.invertedBlue = true;
                sound.invertedIntensity = false;
                SpaghettiConfiguration.Instance = configuration;

                DeviceHandle output = manager.Acquire(1);
                Assert.NotNull(output);
                try
                {
                    body((ProjectorDriver)output, output);
                }
                finally
                {
                    manager.Release(output);
                }
            }
        }
    }
}
