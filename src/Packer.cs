/*
 * Rewrites a strip file into an indexed layout. Packer reads every block of the source through
 * Reader2, which decodes headers, palettes, tint lists and point frames from a plain or
 * deflate-compressed stream. One of two writers then emits, through a StripFileWriter given the
 * source path, an entry count, a table of key and offset pairs, and the frame bodies. Bodies go
 * first to a side file named path plus ".tmp.tmp", so their offsets are known before the table is
 * written, and are then read back and appended after it. Reader2 keeps the current palette and any
 * pending tints as state carried from block to block, so blocks must be read in stream order.
 */
using System;
using System.IO;

internal class Packer
{
    /// <summary>
    /// Reads the deflate-compressed file at path in batches of 100 frames until the reader reports
    /// its end, then indexes the frames by time, taking rate as frames per second.
    /// </summary>
    public void PackCompressed(string path, int rate)
    {
        Reader2 reader = new Reader2();
        reader.Open(path, deflated: true);
        System.Collections.Generic.List<ColorStrip> list = new System.Collections.Generic.List<ColorStrip>();
        while (!reader.AtEnd)
        {
            list.AddRange(reader.ReadEntries(100));
        }
        reader.Close();
        // File.Copy without an overwrite flag throws if path plus ".tmp" already exists, so a
        // leftover copy stops packing before anything is written.
        System.IO.File.Copy(path, path + ".tmp");
        WriteFrameIndexed(path, list.ToArray(), rate);
    }

    /// <summary>
    /// Runs the same pipeline as PackCompressed on an uncompressed file, but indexes frames by
    /// point time, taking rate as points per second.
    /// </summary>
    public void PackUncompressed(string path, int rate)
    {
        Reader2 reader = new Reader2();
        reader.Open(path, deflated: false);
        System.Collections.Generic.List<ColorStrip> list = new System.Collections.Generic.List<ColorStrip>();
        while (!reader.AtEnd)
        {
            list.AddRange(reader.ReadEntries(100));
        }
        reader.Close();
        System.IO.File.Copy(path, path + ".tmp");
        WritePointIndexed(path, list.ToArray(), rate);
    }

    /// <summary>
    /// Keys frame i at i times 1000/rate milliseconds, rounded; at rate 25 a frame lasts 40 ms, so
    /// frame 3 is keyed at 120. Each offset is the sum of the values WriteStripBody returned for
    /// the earlier frames, so it locates the frame within the body bytes appended after the table.
    /// </summary>
    private void WriteFrameIndexed(string path, ColorStrip[] strips, int rate)
    {
        int offset = 0;
        float frameMilliseconds = 1000f / (float)rate;
        StripFileWriter stripWriter = new StripFileWriter(path);
        System.IO.FileStream output = new System.IO.FileStream(path + ".tmp.tmp", System.IO.FileMode.OpenOrCreate, FileAccess.Write);
        System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(output);
        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> index = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>>();
        for (int i = 0; i < strips.Length; i++)
        {
            // A key may repeat: above 2000 frames per second, two frames can round to the same
            // millisecond; at rate 3000, frames 0 and 1 are both keyed at 0.
            index.Add(new System.Collections.Generic.KeyValuePair<int, int>((int)Math.Round((float)i * frameMilliseconds), offset));
            offset += StripFileWriter.WriteStripBody(binaryWriter, strips[i]);
        }
        // Closing flushes the BinaryWriter and releases the side file, which ReadAllBytes needs in
        // order to see all the body bytes.
        binaryWriter.Close();
        // Output order is the entry count, then each key and offset, then the body bytes, so the
        // count fixes the table's length before the bodies start.
        stripWriter.WriteInt(index.Count);
        foreach (System.Collections.Generic.KeyValuePair<int, int> item in index)
        {
            stripWriter.WriteInt(item.Key);
            stripWriter.WriteInt(item.Value);
        }
        byte[] value = System.IO.File.ReadAllBytes(path + ".tmp.tmp");
        System.IO.File.Delete(path + ".tmp.tmp");
        stripWriter.WriteBytes(value);
        stripWriter.Save();
    }

    /// <summary>
    /// Frames with no points are left out: they get no index entry, write no body and advance
    /// neither the offset nor the point total, so the entry count can be lower than strips.Length.
    /// </summary>
    private void WritePointIndexed(string path, ColorStrip[] strips, int rate)
    {
        int offset = 0;
        int pointsWritten = 0;
        StripFileWriter stripWriter = new StripFileWriter(path);
        System.IO.FileStream output = new System.IO.FileStream(path + ".tmp.tmp", System.IO.FileMode.OpenOrCreate, FileAccess.Write);
        System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(output);
        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> index = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>>();
        for (int i = 0; i < strips.Length; i++)
        {
            if (strips[i].Points.Length != 0)
            {
                // A frame's key is the time at which its first point plays when rate is points per
                // second. At rate 20000, a frame starting after 500 points is keyed at 25 ms.
                // Frames so short that consecutive keys round to the same value share a key.
                index.Add(new System.Collections.Generic.KeyValuePair<int, int>((int)Math.Round(1000f * pointsWritten / rate), offset));
                offset += StripFileWriter.WriteStripBody(binaryWriter, strips[i]);
                pointsWritten += strips[i].Points.Length;
            }
        }
        binaryWriter.Close();
        stripWriter.WriteInt(index.Count);
        foreach (System.Collections.Generic.KeyValuePair<int, int> item in index)
        {
            stripWriter.WriteInt(item.Key);
            stripWriter.WriteInt(item.Value);
        }
        byte[] value = System.IO.File.ReadAllBytes(path + ".tmp.tmp");
        System.IO.File.Delete(path + ".tmp.tmp");
        stripWriter.WriteBytes(value);
        stripWriter.Save();
    }

    /// <summary>
    /// Decodes a block stream in which each header gives a kind and a size: kinds 0, 1, 4 and 5
    /// hold point frames, kind 2 replaces the palette and kind 3 holds tint colors for the next
    /// frame. A header with size 0 marks the end, and a header that cannot be read is turned into
    /// one.
    /// </summary>
    public class Reader2
    {
        /// <summary>
        /// Set by ReadEntries once a read reaches the end marker; Open does not clear it, so a
        /// reused instance keeps reporting its end.
        /// </summary>
        private bool atEnd;

        private System.IO.BinaryReader reader;

        /// <summary>
        /// Tint colors from the latest kind 3 block, kept between ReadNext calls until the next
        /// frame uses or drops them.
        /// </summary>
        private PaletteHolder pendingTints;

        /// <summary>
        /// Starts as the shared default palette and is replaced by each kind 2 block; a replacement
        /// persists for all later reads on this instance, including a later ReadAll.
        /// </summary>
        private System.Drawing.Color[] palette = PaletteLookup.Palette;

        public bool AtEnd
        {
            get
            {
                return atEnd;
            }
            set
            {
                atEnd = value;
            }
        }

        /// <summary>
        /// With deflated set, the whole file is read into memory and decompressed as it is read;
        /// otherwise the file is read directly from disk.
        /// </summary>
        public void Open(string path, bool deflated)
        {
            System.IO.Stream stream = (deflated ? new System.IO.Compression.DeflateStream(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(path)), System.IO.Compression.CompressionMode.Decompress) : System.IO.File.OpenRead(path));
            reader = new System.IO.BinaryReader(stream);
        }

        /// <summary>
        /// Stops after count strips or at the end marker. AtEnd is set only when ReadNext returns
        /// null, so when the data ends exactly at a batch boundary, the next call returns an empty
        /// array and sets it then. A count of 0 or less reads nothing, leaves strip null and so
        /// also sets AtEnd.
        /// </summary>
        public ColorStrip[] ReadEntries(int count)
        {
            System.Collections.Generic.List<ColorStrip> list = new System.Collections.Generic.List<ColorStrip>();
            ColorStrip strip = null;
            int read = 0;
            while (read++ < count && (strip = ReadNext()) != null)
            {
                list.Add(strip);
            }
            if (strip == null)
            {
                atEnd = true;
            }
            return list.ToArray();
        }

        /// <summary>
        /// Kind 2 and 3 blocks only update state and yield no strip, so the loop keeps reading
        /// headers until a frame or the end marker turns up.
        /// </summary>
        private ColorStrip ReadNext()
        {
            while (true)
            {
                ResourceInfo info = ReadHeader(reader);
                if (info.Size == 0)
                {
                    return null;
                }
                switch (info.Kind)
                {
                    case 4:
                    case 5:
                    case 1:
                    case 0:
                        {
                            ColoredPoint[] array = ReadCells(reader, info.Size, info.Kind);
                            // Tints from a preceding kind 3 block apply only when their count
                            // matches this frame's point count. They are dropped after any frame,
                            // whether or not they were used. They go to the frame's own points,
                            // after any extra leading point.
                            if (pendingTints != null && info.Size == pendingTints.Palette.Length)
                            {
                                // ReadCells can prepend one black point: with Size 3 and a lit
                                // first point the array has 4 entries, lead is 1 and the tints
                                // fill indices 1 to 3.
                                int lead = array.Length - (int)info.Size;
                                for (int i = 0; i < info.Size; i++)
                                {
                                    array[lead + i].Tint = pendingTints.Palette[i];
                                }
                            }

                            pendingTints = null;
                            return new ColorStrip(array);
                        }
                    case 2:
                        {
                            System.Collections.Generic.List<System.Drawing.Color> list = new System.Collections.Generic.List<System.Drawing.Color>();
                            for (int j = 0; j < info.Size; j++)
                            {
                                // Each palette entry is three bytes in red, green, blue order.
                                byte[] rgb = reader.ReadBytes(3);
                                list.Add(System.Drawing.Color.FromArgb(rgb[0], rgb[1], rgb[2]));
                            }

                            // Affects only frames decoded after this block; strips already
                            // returned keep the colors they took.
                            palette = list.ToArray();
                            break;
                        }
                    case 3:
                        // Replaces any tints still pending, so only the latest kind 3 block before
                        // a frame can apply to it.
                        pendingTints = new PaletteHolder(ReadColors(reader, info.Size));
                        break;
                    default:
                        throw new Exception("请重新选择起始日期");
                }
            }
        }

        public void Close()
        {
            reader.Close();
        }

        /// <summary>
        /// Opens the file and decodes every block at once; the StripSet built by ReadAll is passed
        /// on together with the path.
        /// </summary>
        public StripSet OpenAndRead(string path, bool deflated)
        {
            Open(path, deflated);
            return new StripSet(ReadAll(reader), path);
        }

        /// <summary>
        /// ReadAll closes this BinaryReader, and closing a BinaryReader also closes the caller's
        /// stream.
        /// </summary>
        public StripSet Read(System.IO.Stream stream)
        {
            reader = new System.IO.BinaryReader(stream);
            return ReadAll(reader);
        }

        /// <summary>
        /// Uses a local tint holder rather than pendingTints, so tints left pending by ReadEntries
        /// do not carry over into this read, though the palette field is shared.
        /// </summary>
        private StripSet ReadAll(System.IO.BinaryReader input)
        {
            System.Collections.Generic.List<ColorStrip> list = new System.Collections.Generic.List<ColorStrip>();
            try
            {
                PaletteHolder tints = null;
                // A size-0 header, given at the end of the data, ends the loop; PeekChar is not
                // used, as it answers -1 on streams that cannot seek, such as the deflate input.
                while (true)
                {
                    ResourceInfo info = ReadHeader(input);
                    if (info.Size == 0)
                    {
                        break;
                    }
                    switch (info.Kind)
                    {
                        case 4:
                        case 5:
                        case 1:
                        case 0:
                            {
                                ColoredPoint[] array = ReadCells(input, info.Size, info.Kind);
                                if (tints != null && info.Size == tints.Palette.Length)
                                {
                                    int lead = array.Length - (int)info.Size;
                                    for (int i = 0; i < info.Size; i++)
                                    {
                                        array[lead + i].Tint = tints.Palette[i];
                                    }
                                }

                                tints = null;
                                ColorStrip value = new ColorStrip(array);
                                list.Add(value);
                                break;
                            }
                        case 2:
                            {
                                System.Collections.Generic.List<System.Drawing.Color> colors = new System.Collections.Generic.List<System.Drawing.Color>();
                                for (int j = 0; j < info.Size; j++)
                                {
                                    byte[] rgb = input.ReadBytes(3);
                                    colors.Add(System.Drawing.Color.FromArgb(rgb[0], rgb[1], rgb[2]));
                                }

                                palette = colors.ToArray();
                                break;
                            }
                        case 3:
                            tints = new PaletteHolder(ReadColors(input, info.Size));
                            break;
                        default:
                            throw new Exception("请重新选择起始日期");
                    }
                }
                input.Close();
            }
            catch
            {
                // An exception from the loop, such as a point block cut short, discards all strips
                // read so far, so the result is empty rather than partial.
                list.Clear();
            }

            // Runs after the try block, so the reader is closed on the failure path as well.
            Close();
            return new StripSet(list.ToArray(), string.Empty);
        }

        /// <summary>
        /// Each point is read by kind: kind 0 reads x, y, z and a status word (8 bytes), kind 1
        /// omits z (6 bytes), kind 4 reads x, y, z and four color bytes (10 bytes), and kind 5
        /// omits z (8 bytes). All 16-bit fields are big-endian. When z is not read it stays at its
        /// initial value of 0.
        /// </summary>
        public ColoredPoint[] ReadCells(System.IO.BinaryReader input, uint count, byte kind)
        {
            short z = 0;
            System.Collections.Generic.List<ColoredPoint> list = new System.Collections.Generic.List<ColoredPoint>();
            for (int i = 0; i < count; i++)
            {
                short x = ReadInt16BigEndian(input);
                short y = ReadInt16BigEndian(input);
                if (kind == 0 || kind == 4)
                {
                    z = ReadInt16BigEndian(input);
                }

                if (kind == 0 || kind == 1)
                {
                    // With a 64-entry palette, a low byte of 200 is clamped to entry 63.
                    ushort status = ReadUInt16BigEndian(input);
                    // Bit 14 (16384) of the status gives a blanked black point; bit 15 only
                    // marks the last point. Otherwise the low byte indexes the current palette,
                    // clamped to its last entry.
                    System.Drawing.Color color = (((status & 16384) != 0) ? System.Drawing.Color.FromArgb(0, 0, 0) : palette[Math.Min(status & 0xFF, palette.Length - 1)]);
                    // A lit first point gets a black copy at the same position placed before it,
                    // so the returned array can be one entry longer than count.
                    if (i == 0 && (color.R != 0 || color.G != 0 || color.B != 0))
                    {
                        list.Add(new ColoredPoint(x, y, z, System.Drawing.Color.Black));
                    }

                    list.Add(new ColoredPoint(x, y, z, color));
                }
                else
                {
                    // Reached only by a kind outside 0, 1, 4 and 5, since kinds 0 and 1 take the
                    // branch above.
                    if (kind != 4 && kind != 5)
                    {
                        throw new ApplicationException("打开的文件格式错误!");
                    }

                    byte[] array = input.ReadBytes(4);
                    // The four color bytes are a flag byte followed by blue, green and red; bit 6
                    // of the flag byte (0x40) blanks the point to black.
                    System.Drawing.Color color = (((array[0] & 0x40) == 0x40) ? System.Drawing.Color.FromArgb(0, 0, 0) : System.Drawing.Color.FromArgb(array[3], array[2], array[1]));
                    if (i == 0 && (color.R != 0 || color.G != 0 || color.B != 0))
                    {
                        list.Add(new ColoredPoint(x, y, z, System.Drawing.Color.Black));
                    }

                    list.Add(new ColoredPoint(x, y, z, color));
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Places the first byte in the high position for BitConverter, which on a little-endian
        /// machine gives big-endian decoding: bytes 0x01 0x02 yield 258.
        /// </summary>
        private short ReadInt16BigEndian(System.IO.BinaryReader input)
        {
            byte[] array = new byte[2];
            array[1] = input.ReadByte();
            array[0] = input.ReadByte();
            return BitConverter.ToInt16(array, 0);
        }

        private ushort ReadUInt16BigEndian(System.IO.BinaryReader input)
        {
            byte[] array = new byte[2];
            array[1] = input.ReadByte();
            array[0] = input.ReadByte();
            return BitConverter.ToUInt16(array, 0);
        }

        /// <summary>
        /// Each header starts with four characters, three bytes and a kind byte. Kinds 0, 1, 2, 4
        /// and 5 then carry an 8-byte name, an 8-byte company field and a big-endian size, for 32
        /// bytes in all. Any exception, including one for an unknown kind, yields a header of size
        /// 0, which callers treat as the end of data.
        /// </summary>
        private ResourceInfo ReadHeader(System.IO.BinaryReader input)
        {
            string name = string.Empty;
            string company = string.Empty;
            uint size = 0u;
            ushort number = 0;
            uint total = 0u;
            byte kind;
            byte[] bytes;
            try
            {
                input.ReadChars(4);
                input.ReadBytes(3);
                kind = input.ReadByte();
                switch (kind)
                {
                    case 4:
                    case 5:
                    case 1:
                    case 0:
                        {
                            byte[] array = input.ReadBytes(8);
                            name = System.Text.Encoding.ASCII.GetString(array);
                            bytes = input.ReadBytes(8);
                            company = System.Text.Encoding.ASCII.GetString(bytes);
                            size = ReadUInt16BigEndian(input);
                            try
                            {
                                number = ReadUInt16BigEndian(input);
                                total = ReadUInt16BigEndian(input);
                                input.ReadBytes(2);
                            }
                            catch (System.IO.EndOfStreamException ex)
                            {
                                // A stream that ends right after a size of 0 still yields the end
                                // marker; with a nonzero size, the rethrown exception reaches the
                                // outer catch, which also returns size 0.
                                if (size != 0)
                                {
                                    throw ex;
                                }
                            }

                            break;
                        }
                    case 2:
                        {
                            bytes = input.ReadBytes(8);
                            name = System.Text.Encoding.ASCII.GetString(bytes);
                            bytes = input.ReadBytes(8);
                            company = System.Text.Encoding.ASCII.GetString(bytes);
                            size = ReadUInt16BigEndian(input);
                            number = ReadUInt16BigEndian(input);
                            input.ReadBytes(4);
                            break;
                        }
                    case 3:
                        {
                            bytes = input.ReadBytes(2);
                            // Kind 3 has two layouts. When either of the next two bytes is zero,
                            // two more bytes are skipped and the size follows in variable form;
                            // otherwise those two bytes are dropped and a 6-byte name follows, as
                            // in the 32-byte layout.
                            if (bytes[0] == 0 || bytes[1] == 0)
                            {
                                input.ReadBytes(2);
                                size = ReadVariableUInt32(input);
                            }
                            else
                            {
                                bytes = input.ReadBytes(6);
                                name = System.Text.Encoding.ASCII.GetString(bytes);
                                bytes = input.ReadBytes(8);
                                company = System.Text.Encoding.ASCII.GetString(bytes);
                                size = ReadUInt16BigEndian(input);
                                number = ReadUInt16BigEndian(input);
                                input.ReadBytes(4);
                            }

                            break;
                        }
                    default:
                        throw new Exception("功能码错误!");
                }
            }
            catch
            {
                return new ResourceInfo("EOF", "EOF", 0u, 0, 0u, 0);
            }

            return new ResourceInfo(name, company, size, number, total, kind);
        }

        /// <summary>
        /// Reads a big-endian 16-bit value, and if that value is 0, the next two bytes give the
        /// value instead. On a little-endian machine, bytes 00 2C give 44, and bytes 00 00 01 2C
        /// give 300.
        /// </summary>
        private uint ReadVariableUInt32(System.IO.BinaryReader input)
        {
            byte[] array = new byte[4];
            array[3] = input.ReadByte();
            array[2] = input.ReadByte();
            if (array[2] == 0 && array[3] == 0)
            {
                array[1] = input.ReadByte();
                array[0] = input.ReadByte();
                return BitConverter.ToUInt32(array, 0);
            }

            return BitConverter.ToUInt16(array, 2);
        }

        /// <summary>
        /// Reads count RGB triples, each byte by byte in red, green, blue order, and returns them
        /// as the tint list held for the next frame.
        /// </summary>
        private System.Drawing.Color[] ReadColors(System.IO.BinaryReader input, uint count)
        {
            System.Collections.Generic.List<System.Drawing.Color> list = new System.Collections.Generic.List<System.Drawing.Color>();
            for (uint i = 0u; i < count; i++)
            {
                byte red = input.ReadByte();
                byte green = input.ReadByte();
                byte blue = input.ReadByte();
                list.Add(System.Drawing.Color.FromArgb(red, green, blue));
            }

            return list.ToArray();
        }
    }
}
