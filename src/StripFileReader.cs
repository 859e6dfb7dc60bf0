/*
 * Reads a deflate-compressed binary file by inflating it fully into memory and then decoding
 * values from that copy on demand. LoadCompressed must run first, since every other member except
 * ReadPoints uses the reader it sets up, and Close releases that reader. Callers pull values in
 * the order they were stored: counts through ReadInt, then header entries, data blocks or strips.
 * MarkPosition and SeekToMark allow a return to a saved offset. The strip layout matches what
 * StripFileWriter.WriteStripBody writes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;

class StripFileReader
{
    #region fields
    bool m_isOpen;
    /// <summary>
    /// Stream offset saved by MarkPosition. SeekToMark counts from here, not from the current
    /// position.
    /// </summary>
    long m_position;
    BinaryReader m_br;
    #endregion fields

    #region properties
    public bool IsOpen
    {
        get { return m_isOpen; }
        set { m_isOpen = value; }
    }
	#endregion properties

    #region methods
    /// <summary>
    /// Inflates the whole file into a MemoryStream first, so later reads and seeks work on a
    /// seekable copy; a DeflateStream itself cannot seek.
    /// </summary>
    public void LoadCompressed(string path)
    {
        MemoryStream decompressedStream = new MemoryStream();
        byte[] decompressionBuffer = new byte[10000];
        using (FileStream fs = System.IO.File.OpenRead(path))
        using (System.IO.Compression.DeflateStream str = new System.IO.Compression.DeflateStream(fs, System.IO.Compression.CompressionMode.Decompress))
        {
            int count;
            while (true)
            {
                count = str.Read(decompressionBuffer, 0, 10000);
                // Read returns 0 only once the inflated data is exhausted. Shorter reads are
                // normal, and only count bytes are copied each time.
                if (count == 0)
                {
                    break;
                }
                decompressedStream.Write(decompressionBuffer, 0, count);
            }
        }
        // Rewinds to the start, since writing left the position at the end and reads would
        // otherwise find nothing.
        decompressedStream.Seek(0, SeekOrigin.Begin);
        m_br = new BinaryReader(decompressedStream);
    }
    public void MarkPosition()
    {
        m_position = m_br.BaseStream.Position;
    }
    /// <summary>
    /// Moves to the marked offset plus steps. A negative steps value moves back before the mark.
    /// </summary>
    public void SeekToMark(int steps)
    {
        m_br.BaseStream.Seek(m_position + steps, SeekOrigin.Begin);
    }
    public int ReadInt()
    {
        return m_br.ReadInt32();
    }
    /// <summary>
    /// Reads count entries of a 4-byte key and a 4-byte value each, decoded little-endian by
    /// BinaryReader. The count comes from a prior ReadInt, matching
    /// StripFileWriter.WriteDataBlocks, which writes the count first.
    /// </summary>
    public List<HeaderEntry> ReadHeaderEntries(int count)
    {
        List<HeaderEntry> nodes = new List<HeaderEntry>();
        for (int i = 0; i < count; i++)
        {
            HeaderEntry node = new HeaderEntry();
            node.Key = m_br.ReadInt32();
            node.Value = m_br.ReadUInt32();
            nodes.Add(node);
        }
        return nodes;
    }
    /// <summary>
    /// Each block is a 4-byte id followed by exactly sizeOfColors payload bytes, because no
    /// per-block length is stored. ReadBytes returns fewer bytes at the end of the stream.
    /// </summary>
    public List<DataBlock> ReadDataBlocks(int count, int sizeOfColors)
    {
        List<DataBlock> nodes = new List<DataBlock>();
        for (int i = 0; i < count; i++)
        {
            DataBlock node = new DataBlock();
            node.Id = m_br.ReadInt32();
            node.Payload = m_br.ReadBytes(sizeOfColors);
            nodes.Add(node);
        }
        return nodes;
    }
    /// <summary>
    /// Reads a 2-byte point count and then that many points. A count of 0 returns null rather than
    /// an empty strip.
    /// </summary>
    public ColorStrip ReadStrip()
    {
        ushort count = m_br.ReadUInt16();
        
        if (count == 0)
        {
            return null;
        }
        else
        {
            ColoredPoint[] nodes = ReadPoints(m_br, count);
            
            ColorStrip part = new ColorStrip(nodes);
            return part;
        }
        
    }
    public void Close()
    {
        m_br.Close();
    }
    #region helper methods
    /// <summary>
    /// Each point is 7 bytes: X and Y as Int16, then three color bytes in R, G, B order; Z is set
    /// to 0. When the first point is lit, a black point at the same X and Y goes before it, so the
    /// array can hold count + 1 points.
    /// </summary>
    public ColoredPoint[] ReadPoints(BinaryReader br, uint count)
    {
        short x;
        short y;
        Color c;

        List<ColoredPoint> nodes = new List<ColoredPoint>();
        int counter = 0;
        while (counter < count)
        {
            x = br.ReadInt16();
            y = br.ReadInt16();
            byte[] arr = br.ReadBytes(3);
            c = Color.FromArgb(arr[0], arr[1], arr[2]);
            if (counter == 0)
            {
                // a lit first point gets a blank point in front of it
                if (c.R != 0 || c.G != 0 || c.B != 0)
                {
                    nodes.Add(new ColoredPoint(x, y, 0, Color.Black));
                }
            }
            nodes.Add(new ColoredPoint(x, y, 0, c));
            counter++;
        }
        return nodes.ToArray();
    }
    #endregion helper methods
    #endregion methods

}
