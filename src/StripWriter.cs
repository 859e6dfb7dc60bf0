/*
 * Writes strips as a sequence of frames, each a header followed by its points, and ends the output
 * with a closing header that carries no points. Output goes straight to the file, or, when
 * compress is set, into memory first and then through deflate compression. WriteStripData must be
 * called once per frame before WriteFile, because WriteFile closes the writer. The frame number
 * counts up across calls, and on a little-endian host counts and coordinates come out high byte
 * first.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;

class StripWriter
{
    #region fields
    IldaFormat m_format;
    BinaryWriter m_bw;
    int m_frameTotal;
    /// <summary>
    /// Number of the next frame. WriteStripData writes it and then increments it, and WriteFile
    /// writes it into the closing header.
    /// </summary>
    int m_frameNumber;
    bool m_compress;
    string m_path;
    Stream m_stream;
    #endregion fields

    #region constructors
    /// <summary>
    /// Rejects the ColorPalette and Reserved formats before opening any stream. Without compression
    /// the file is created or truncated here; with compression nothing touches the disk until
    /// WriteFile.
    /// </summary>
    public StripWriter(string path, IldaFormat format, int frameTotal, bool compress)
    {
        m_compress = compress;
        m_path = path;
        if (format == IldaFormat.ColorPalette || format == IldaFormat.Reserved)
        {
            throw new ApplicationException(StringTable.dlf(9222));
        }
        m_format = format;
        if (compress)
        {
            m_stream = new MemoryStream();
        }
        else
        {
            m_stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
        }
        m_bw = new BinaryWriter(m_stream);
        m_frameTotal = frameTotal;
    }
    #endregion constructors

    #region methods
    /// <summary>
    /// Writes each strip as a frame in array order, then the closing header. The frameTotal given
    /// to the constructor is written as is, whatever the array length.
    /// </summary>
    public void WriteStrips(ColorStrip[] strips)
    {
        foreach (ColorStrip strip in strips)
        {
            WriteStripData(strip);
        }
        WriteFile();
    }
    public void WriteStripArray(ColorStrip[] strips)
    {
        WriteFile();
    }
    /// <summary>
    /// writes the closing header and finishes the file
    /// </summary>
    public void WriteFile()
    {
        // The closing header repeats the frame header layout: the StringTable text, four format
        // bytes with the format value in the last one, then two more StringTable texts.
        m_bw.Write(StringTable.dlf(23682).ToCharArray());
        Byte[] formatVal = new Byte[4];
        formatVal[3] = (byte)m_format;
        m_bw.Write(formatVal);
        m_bw.Write(StringTable.dlf(9274).ToCharArray());
        m_bw.Write(StringTable.dlf(9249).ToCharArray());

        // values are written big-endian
        byte[] bytes = BitConverter.GetBytes((ushort)0);
        // On a little-endian host bytes[1] is the high byte, so writing it first puts the high
        // byte first. The point count in the closing header is 0.
        m_bw.Write(bytes[1]);
        m_bw.Write(bytes[0]);
        // Equals the number of frames written: 3 after three strips numbered 0 to 2.
        bytes = BitConverter.GetBytes((ushort)m_frameNumber);
        m_bw.Write(bytes[1]);
        m_bw.Write(bytes[0]);
        // GetBytes of the int total gives four bytes; only the low 16 bits are written, in the
        // same order.
        bytes = BitConverter.GetBytes(m_frameTotal);
        m_bw.Write(bytes[1]);
        m_bw.Write(bytes[0]);
        m_bw.Write((byte)0);
        m_bw.Write((byte)0);
        m_bw.Flush();
        // Closing the writer closes m_stream too. A MemoryStream still yields its bytes through
        // ToArray afterward, which the compressed branch relies on, and no further writes are
        // possible.
        m_bw.Close();

        if (m_compress)
        {
            using (var fileOut = new FileStream(m_path, FileMode.Create, FileAccess.Write, FileShare.None))
            using (var compressor = new System.IO.Compression.DeflateStream(fileOut, System.IO.Compression.CompressionMode.Compress))
            {
                byte[] buffer = ((MemoryStream)m_stream).ToArray();
                compressor.Write(buffer, 0, buffer.Length);
            }
        }
    }
    /// <summary>
    /// writes one strip as a frame with its header
    /// </summary>
    public void WriteStripData(ColorStrip strip)
    {
        m_bw.Write(StringTable.dlf(23682).ToCharArray());
        Byte[] formatVal = new Byte[4];
        formatVal[3] = (byte)m_format;
        m_bw.Write(formatVal);
        m_bw.Write(StringTable.dlf(9274).ToCharArray());
        m_bw.Write(StringTable.dlf(9249).ToCharArray());

        byte[] bytes;
        // An empty strip still claims one point, matching the single blanked point written at the
        // end.
        if (strip.Points.Length > 0)
        {
            bytes = BitConverter.GetBytes((ushort)strip.Points.Length);
        }
        else
        {
            bytes = BitConverter.GetBytes((ushort)1);
        }
        m_bw.Write(bytes[1]);
        m_bw.Write(bytes[0]);
        // The post-increment writes the current number and then advances it, so the first frame is
        // 0.
        bytes = BitConverter.GetBytes((ushort)m_frameNumber++);
        m_bw.Write(bytes[1]);
        m_bw.Write(bytes[0]);
        bytes = BitConverter.GetBytes(m_frameTotal);
        m_bw.Write(bytes[1]);
        m_bw.Write(bytes[0]);
        m_bw.Write((byte)0);
        m_bw.Write((byte)0);

        // Only the 3D formats carry a Z value per point, so 2D points are two bytes shorter.
        bool is3d = m_format == IldaFormat.Indexed3D || m_format == IldaFormat.TrueColor3D;

        if (strip.Points.Length > 0)
        {
            for (int i = 0; i < strip.Points.Length; i++)
            {
                ColoredPoint node = strip.Points[i];
                // The last point of a frame gets 128 added to its status byte.
                bool isLast = i == strip.Points.Length - 1;

                bytes = BitConverter.GetBytes(node.X);
                m_bw.Write(bytes[1]);
                m_bw.Write(bytes[0]);
                bytes = BitConverter.GetBytes(node.Y);
                m_bw.Write(bytes[1]);
                m_bw.Write(bytes[0]);
                if (is3d)
                {
                    bytes = BitConverter.GetBytes(node.Z);
                    m_bw.Write(bytes[1]);
                    m_bw.Write(bytes[0]);
                }

                if (m_format == IldaFormat.Indexed3D || m_format == IldaFormat.Indexed2D)
                {
                    // The status byte goes first, then the low byte of the palette index. Status
                    // is 64 when the index is 64 and 0 otherwise, plus 128 on the last point: a
                    // last point with index 64 writes 192, then 64.
                    int colorIndex = PaletteLookup.FindNearestIndex(node.Tint);
                    bytes = BitConverter.GetBytes(colorIndex);
                    if (colorIndex == 64)
                    {
                        bytes[1] = 64;
                    }
                    else
                    {
                        bytes[1] = 0;
                    }
                    if (isLast)
                    {
                        bytes[1] += 128;
                    }
                    m_bw.Write(bytes[1]);
                    m_bw.Write(bytes[0]);
                }
                else if (m_format == IldaFormat.TrueColor3D || m_format == IldaFormat.TrueColor2D)
                {
                    // Written in array order: the status byte, then blue, green and red. Status is
                    // 64 for black and adds 128 on the last point, so a black last point gives
                    // 192.
                    bytes = new byte[4];
                    bytes[3] = node.Tint.R;
                    bytes[2] = node.Tint.G;
                    bytes[1] = node.Tint.B;
                    bytes[0] = 0;
                    // black points are blanked
                    if (bytes[1] + bytes[2] + bytes[3] == 0)
                    {
                        bytes[0] = 64;
                    }
                    if (isLast)
                    {
                        bytes[0] += 128;
                    }
                    m_bw.Write(bytes);
                }
            }
            return;
        }

        // an empty strip is written as one blanked last point
        bytes = BitConverter.GetBytes((short)0);
        m_bw.Write(bytes[1]);
        m_bw.Write(bytes[0]);
        bytes = BitConverter.GetBytes((short)0);
        m_bw.Write(bytes[1]);
        m_bw.Write(bytes[0]);
        if (is3d)
        {
            bytes = BitConverter.GetBytes((short)0);
            m_bw.Write(bytes[1]);
            m_bw.Write(bytes[0]);
        }

        if (m_format == IldaFormat.Indexed3D || m_format == IldaFormat.Indexed2D)
        {
            // 192 is 64 plus 128, the same two values the point loop sets for black and last
            // points. Array order writes it before index 0.
            bytes = new byte[2];
            bytes[1] = 0;
            bytes[0] = 192;
            m_bw.Write(bytes);
        }
        else if (m_format == IldaFormat.TrueColor3D || m_format == IldaFormat.TrueColor2D)
        {
            // Status 192 goes first again, followed by zero blue, green and red.
            bytes = new byte[4];
            bytes[3] = 0;
            bytes[2] = 0;
            bytes[1] = 0;
            bytes[0] = 192;
            m_bw.Write(bytes);
        }
    }
    #endregion methods
}
