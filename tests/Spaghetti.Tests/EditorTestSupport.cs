using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using SharpDX.DirectSound;

/// <summary>
/// Shared by the editor tests: writes small ILDA files and reaches the designer fields and
/// handlers that the editors keep private. The driver and playback tests read the sound card's
/// buffer through it.
/// </summary>
internal static class EditorTestSupport
{
    /// <summary>
    /// Writes an ILDA file of true-colour 2D frames (format 5). Each frame is a list of
    /// (x, y, colour) points; a black colour is written as blanked.
    /// </summary>
    public static void WriteIlda(string path, params (short x, short y, Color c)[][] frames)
    {
        using (BinaryWriter w = new BinaryWriter(File.Create(path)))
        {
            for (int f = 0; f <= frames.Length; f++)
            {
                int count = f < frames.Length ? frames[f].Length : 0;
                w.Write(Encoding.ASCII.GetBytes("ILDA"));
                w.Write(new byte[] { 0, 0, 0, 5 });
                w.Write(Encoding.ASCII.GetBytes("frame   "));
                w.Write(Encoding.ASCII.GetBytes("tests   "));
                WriteBig(w, count);
                WriteBig(w, f);
                WriteBig(w, frames.Length);
                w.Write((byte)0);
                w.Write((byte)0);
                for (int i = 0; i < count; i++)
                {
                    var p = frames[f][i];
                    WriteBig(w, p.x);
                    WriteBig(w, p.y);
                    byte status = (byte)(i == count - 1 ? 0x80 : 0);
                    if (p.c.R == 0 && p.c.G == 0 && p.c.B == 0)
                        status |= 0x40;
                    w.Write(new byte[] { status, p.c.B, p.c.G, p.c.R });
                }
            }
        }
    }

    /// <summary>
    /// A file of the given number of frames, each a red line whose end moves with its index.
    /// </summary>
    public static string WriteFrames(string directory, string name, int frameCount)
    {
        var frames = new (short, short, Color)[frameCount][];
        for (int i = 0; i < frameCount; i++)
            frames[i] = new (short, short, Color)[] { (-1000, 0, Color.Black), ((short)(1000 * i), 2000, Color.Red) };
        string path = Path.Combine(directory, name);
        WriteIlda(path, frames);
        return path;
    }

    public static string NewTempDirectory()
    {
        string path = Path.Combine(Path.GetTempPath(), "spaghetti-editors-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    private static void WriteBig(BinaryWriter w, int value)
    {
        w.Write((byte)(value >> 8));
        w.Write((byte)value);
    }

    public static T Field<T>(object target, string name)
    {
        FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        return (T)field.GetValue(target);
    }

    public static object Call(object target, string name, params object[] args)
    {
        MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        return method.Invoke(target, args);
    }

    /// <summary>
    /// Polls the output's secondary sound buffer for up to five seconds.
    /// </summary>
    public static bool WaitForSamples(DeviceHandle output, Predicate<short[]> condition)
    {
        object buffer = typeof(SoundCardOutput).GetField("secondaryBuffer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(output);
        FieldInfo data = typeof(SoundBuffer).GetField("data", BindingFlags.NonPublic | BindingFlags.Instance);
        for (int tries = 0; tries < 250; tries++)
        {
            byte[] bytes = (byte[])data.GetValue(buffer);
            short[] samples = new short[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, samples, 0, bytes.Length);
            if (condition(samples))
                return true;
            Thread.Sleep(20);
        }
        return false;
    }

    /// <summary>
    /// Where pattern starts at a whole audio frame (6 samples) in samples, or -1.
    /// </summary>
    public static int IndexOf(short[] samples, short[] pattern)
    {
        for (int start = 0; start + pattern.Length <= samples.Length; start += 6)
        {
            if (Enumerable.Range(0, pattern.Length).All(i => samples[start + i] == pattern[i]))
                return start;
        }
        return -1;
    }
}
