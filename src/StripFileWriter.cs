/*
 * Collects binary values in memory and, on Save, deflate-compresses the whole buffer into the file
 * at the given path. Each write method appends to the same in-memory writer in call order, so
 * records must be written in the order a reader will read them back. Save closes that writer, so
 * no writes may follow it. WriteStripBody is static and writes a strip to any BinaryWriter in the
 * layout that StripFileReader.ReadStrip reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

class StripFileWriter
{
    #region fields
    BinaryWriter m_bw;
    MemoryStream m_outStream;
    string m_path;
    #endregion fields

    #region constructors
    /// <summary>
    /// create an archive
    /// </summary>
    /// <param name="path"></param>
    public StripFileWriter(string path)
    {
        // Nothing touches the disk until Save; the path is only stored.
        m_outStream = new MemoryStream();
        m_bw = new BinaryWriter(m_outStream);
        m_path = path;        
    }
    #endregion constructors

    #region methods
    /// <summary>
    /// compress archive to path
    /// </summary>
    public void Save()
    {
        m_bw.Flush();
        // Closing the writer also closes the MemoryStream, but ToArray still returns its contents
        // after close, which the compression step below relies on.
        m_bw.Close();

        // FileMode.Create replaces any existing file. The DeflateStream is disposed before the
        // file, which writes out its final compressed block first.
        using (var file = new FileStream(m_path, FileMode.Create, FileAccess.Write, FileShare.None))
        using (var compressor = new System.IO.Compression.DeflateStream(file, System.IO.Compression.CompressionMode.Compress))
        {
            byte[] buffer = m_outStream.ToArray();
            compressor.Write(buffer, 0, buffer.Length);
        }
    }
    #region write
    public void WriteInt(int value)
    {
        m_bw.Write(value);
    }
    /// <summary>
    /// Writes the bytes raw with no length prefix, so a reader must know the length in advance.
    /// </summary>
    public void WriteBytes(byte[] bytes)
    {
        m_bw.Write(bytes);
    }
    /// <summary>
    /// Writes the entry count as Int32, then 8 bytes per entry. A reader gets the count with
    /// ReadInt and passes it to ReadHeaderEntries.
    /// </summary>
    public void WriteDataBlocks(List<HeaderEntry> nodes)
    {
        m_bw.Write(nodes.Count);
        for (int i = 0; i < nodes.Count; i++)
        {
            m_bw.Write(nodes[i].Key);
            m_bw.Write(nodes[i].Value);
        }
    }
    /// <summary>
    /// No payload length is stored, so every payload must have the length that a reader later
    /// passes as sizeOfColors.
    /// </summary>
    public void WriteDataBlocks(List<DataBlock> nodes)
    {
        m_bw.Write(nodes.Count);
        for (int i = 0; i < nodes.Count; i++)
        {
            m_bw.Write(nodes[i].Id);
            m_bw.Write(nodes[i].Payload);
        }
    }
    /// <summary>
    /// Returns the number of bytes written: 2 for the count plus 7 per point, so three points give
    /// 23. An empty strip is written as a count of 1 with one zeroed point, giving 9, so ReadStrip
    /// returns a single black point for it instead of null.
    /// </summary>
    public static int WriteStripBody(BinaryWriter bw, ColorStrip wave)
    {
        int ByteCount = 2;
        int i = 0;
        ColoredPoint node;

        // an empty strip is still written as one blank node
        ushort nodeCount = (ushort)wave.Points.Length;
        if (wave.Points.Length <= 0)
        {
            nodeCount = 1;
        }
        bw.Write(nodeCount);

        if (wave.Points.Length > 0)
        {
            for (i = 0; i < wave.Points.Length; i++)
            {
                node = wave.Points[i];
                bw.Write(node.X);
                bw.Write(node.Y);
                bw.Write(node.Tint.R);
                bw.Write(node.Tint.G);
                bw.Write(node.Tint.B);
                ByteCount += 7;
            }
            return ByteCount;
        }

        bw.Write((short)0);
        bw.Write((short)0);
        bw.Write((byte)0);
        bw.Write((byte)0);
        bw.Write((byte)0);
        ByteCount = 9;

        return ByteCount;
    }
    #endregion write

    #endregion methods
}
