/*
 * Holds an array of strips together with a source path and a checksum, and provides static entry
 * points that save strips through StripWriter or load them through ImageReader. The three
 * constructors differ in what they fill in. The copy form takes the strips, checksum and count
 * from another set but a new path. The path form leaves the checksum at 0, and the checksum form
 * leaves the path empty. StripCount is fixed at construction.
 */
using System;
using System.Windows.Forms;

public class StripSet
{
    #region fields
    uint m_checksum;
    int m_stripCount;
    ColorStrip[] m_strips = new ColorStrip[0];
    string m_sourcePath = string.Empty;
    #endregion fields

    #region constructors
    public StripSet(StripSet wave, string sourcePath)
    {
        // Shares the other set's array instead of copying it, so a change to an element shows in
        // both sets.
        m_strips = wave.m_strips;
        m_sourcePath = sourcePath;
        m_checksum = wave.m_checksum;
        m_stripCount = wave.m_stripCount;
    }
    public StripSet(ColorStrip[] strips, string sourcePath)
    {
        m_strips = strips;
        m_sourcePath = sourcePath;
        m_stripCount = strips.Length;
    }
    public StripSet(ColorStrip[] strips, uint checksum)
    {
        m_strips = strips;
        m_stripCount = strips.Length;
        m_checksum = checksum;
    }
    #endregion constructors
    /// <summary>
    /// Writes the strips to path as one set, one frame each; a failure is reported in a message.
    /// </summary>
    public static void SaveStrips(string path, ColorStrip[] strips, IldaFormat format, bool compress)
    {
        // Writes one frame per strip, with the frame total set to the array length. Any exception,
        // including the constructor's rejection of an unsupported format, is caught and shown as a
        // message, and the caller gets no error.
        try
        {
            StripWriter writer = new StripWriter(path, format, strips.Length, compress);
            writer.WriteStrips(strips);
        }
        catch (Exception)
        {
            MessageBox.Show(StringTable.dlf(9466));
        }
    }
    #region properties
    public ColorStrip[] Strips
    {
        get { return m_strips; }
    }
    public int StripCount
    {
        get { return m_stripCount; }
    }
    public string SourcePath
    {
        get { return m_sourcePath; }
    }
    public uint Checksum
    {
        get { return m_checksum; }
    }
    #endregion properties

    #region open

    public static StripSet LoadFile(string path)
    {
        ImageReader d = new ImageReader();
        return d.Load(path, false);
    }

    /// <summary>
    /// Opens, reads, closes, then wraps the strips with path; the checksum stays 0.
    /// </summary>
    public static StripSet LoadStrips(string path)
    {
        ImageReader d = new ImageReader();
        d.Open(path, false);
        ColorStrip[] strips = d.ReadStrips(1);
        d.Close();
        return new StripSet(strips, path);
    }

    #endregion open

}
