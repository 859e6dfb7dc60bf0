/*
 * Decodes a binary stream of sections into strips of colored points. Each section starts with a
 * header from ReadHeader, and its kind byte picks the body. Kinds 0, 1, 4 and 5 hold points. Kind
 * 2 holds a palette of RGB triples that replaces the current one, and kind 3 holds tint colors
 * kept for the next point section. ReadAll decodes a whole stream at once and closes it, while
 * Open followed by repeated ReadStrips calls pulls strips in batches until Close. The palette and
 * pending tints carry over from earlier sections, so section order changes the decoded colors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Drawing;
using System.Text;

internal class ImageReader {
    /// <summary>
    /// Set by ReadStrips once the data runs out. The public setter lets a caller clear it again.
    /// </summary>
    private bool atEnd;
    private BinaryReader reader;
    /// <summary>
    /// Tints from a kind-3 section, kept between ReadStrips calls until the next point section uses
    /// or drops them. ReadAll keeps its own local copy instead.
    /// </summary>
    private PaletteHolder pendingTints;
    /// <summary>
    /// Colors for kind 0 and 1 points. The field is reassigned by each kind-2 section, and that
    /// palette stays in use for later sections and later reads on this instance.
    /// </summary>
    private Color[] palette = PaletteLookup.Palette;
    public bool AtEnd {
        get { return atEnd; }
        set { atEnd = value; }
    }

    /// <summary>
    /// With deflate set, the whole file is loaded into memory and decompressed as raw deflate data
    /// while it is read; otherwise the file is read directly. ReadStrips needs this call first.
    /// </summary>
    public void Open(string path, bool deflate) {
        Stream stream;
        if (!deflate) {
            stream = File.OpenRead(path);
        }
        else {
            byte[] data = File.ReadAllBytes(path);
            stream = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress);
        }
        this.reader = new BinaryReader(stream);
    }

    /// <summary>
    /// Returns up to count strips. For example, with exactly count strips left it returns all of
    /// them and AtEnd stays false; the next call returns an empty array and sets AtEnd.
    /// </summary>
    public ColorStrip[] ReadStrips(int count) {
        List<ColorStrip> strips = new List<ColorStrip>();
        ColorStrip strip = null;
        int read = 0;
        // When count is zero or less, no strip is read and strip stays null, so AtEnd is
        // still set.
        while (read++ < count) {
            if ((strip = this.ReadNextStrip()) == null) {
                break;
            }
            else {
                strips.Add(strip);
            }
        }

        if (strip == null) {
            this.atEnd = true;
        }
        return strips.ToArray();
    }

    /// <summary>
    /// Applies any palette and tint sections it meets to the instance state and keeps looping until
    /// a point section yields a strip. It returns null once a size-0 header marks the end.
    /// </summary>
    private ColorStrip ReadNextStrip() {
        ColorStrip strip = null;
        while (strip == null) {
            ResourceInfo header = this.ReadHeader(this.reader);
            uint vertCount = header.Size;
            if (vertCount == 0u) {
                break;
            }
            switch (header.Kind) {
                case 0:
                case 1:
                case 4:
                case 5: {
                        ColoredPoint[] points = this.ReadPoints(this.reader, vertCount, header.Kind);
                        // Tints are used only when their count equals the header's point count.
                        // They are dropped after any point section, whether used or not. ReadPoints
                        // may return one extra leading point, so tints go to the last vertCount
                        // entries, the section's own points.
                        if (this.pendingTints != null && vertCount == this.pendingTints.Palette.Length) {
                            // lead is 1 when ReadPoints added a leading black point, otherwise 0.
                            // For example, 4 header points with a non-black first color give 5
                            // points and lead 1.
                            int lead = points.Length - (int)vertCount;
                            for (int i = 0; i < vertCount; i++) {
                                points[lead + i].Tint = this.pendingTints.Palette[i];
                            }
                        }
                        this.pendingTints = null;
                        return new ColorStrip(points);
                    }
                case 2: {
                        List<Color> colors = new List<Color>();
                        for (int j = 0; j < header.Size; j++) {
                            byte[] rgb = this.reader.ReadBytes(3);
                            colors.Add(Color.FromArgb(rgb[0], rgb[1], rgb[2]));
                        }
                        this.palette = colors.ToArray();
                        break;
                    }
                case 3: {
                        Color[] tints = this.ReadColors(this.reader, vertCount);
                        this.pendingTints = new PaletteHolder(tints);
                        break;
                    }
                default:
                    throw new Exception("Type is undefined when searching for the next set of parameters.");
            }
        }
        return strip;
    }

    public void Close() {
        this.reader.Close();
    }

    /// <summary>
    /// ReadAll closes the reader before this returns, so no Close call is needed afterwards.
    /// </summary>
    public StripSet Load(string path, bool deflate) {
        this.Open(path, deflate);
        return new StripSet(this.ReadAll(this.reader), path);
    }

    /// <summary>
    /// ReadAll closes this reader, and closing a BinaryReader closes the wrapped stream, so the
    /// caller's stream is closed on return, even after an exception.
    /// </summary>
    public StripSet Read(Stream stream) {
        this.reader = new BinaryReader(stream);
        return this.ReadAll(this.reader);
    }

    /// <summary>
    /// total adds the size of every section, including palette and tint sections, not only point
    /// counts.
    /// </summary>
    private StripSet ReadAll(BinaryReader source) {
        List<ColorStrip> list = new List<ColorStrip>();
        uint total = 0u;
        try {
            // These tints are local, so a full read leaves the pendingTints field used by batched
            // reads untouched.
            PaletteHolder tints = null;
            // The end of the data, or an unreadable header, gives a size-0 header, which ends the
            // loop; this works on streams that cannot seek or peek, such as the deflate input.
            while (true) {
                ResourceInfo header = this.ReadHeader(source);
                uint count = header.Size;
                if (count == 0u) {
                    break;
                }
                total += count;
                switch (header.Kind) {
                    case 0:
                    case 1:
                    case 4:
                    case 5: {
                            ColoredPoint[] points = this.ReadPoints(source, count, header.Kind);
                            if (tints != null && count == tints.Palette.Length) {
                                int lead = points.Length - (int)count;
                                for (int i = 0; i < count; i++) {
                                    points[lead + i].Tint = tints.Palette[i];
                                }
                            }
                            tints = null;
                            list.Add(new ColorStrip(points));
                            break;
                        }
                    case 2: {
                            List<Color> colors = new List<Color>();
                            for (int j = 0; j < header.Size; j++) {
                                byte[] rgb = source.ReadBytes(3);
                                colors.Add(Color.FromArgb(rgb[0], rgb[1], rgb[2]));
                            }
                            this.palette = colors.ToArray();
                            break;
                        }
                    case 3: {
                            Color[] values = this.ReadColors(source, count);
                            tints = new PaletteHolder(values);
                            break;
                        }
                    default:
                        throw new Exception("Type is undefined when searching for the next set of parameters.");
                }
            }
            source.Close();
        }
        finally {
            this.Close();
        }
        return new StripSet(list.ToArray(), total);
    }

    /// <summary>
    /// Reads count records. Each holds big-endian x and y, then z for kinds 0 and 4 (kinds 1 and 5
    /// get z 0), then a color. The result can hold count + 1 points.
    /// </summary>
    public ColoredPoint[] ReadPoints(BinaryReader source, uint count, byte kind) {
        List<ColoredPoint> list = new List<ColoredPoint>();
        int index = 0;
        while (index < count) {
            short x = this.ReadInt16(source);
            short y = this.ReadInt16(source);
            short z = 0;
            if (kind == 0 || kind == 4) {
                z = this.ReadInt16(source);
            }
            else {
                z = 0;
            }
            if (kind == 0 || kind == 1) {
                // The 16-bit color word has its top bit ignored. Bit 14 means black; otherwise the
                // low byte indexes the palette, clamped to the last entry. For example, 0x8105
                // becomes 0x0105 and then index 5, which a 4-entry palette clamps to 3.
                ushort colorIndex = (ushort)(this.ReadUInt16(source) & 32767);
                Color item;
                if ((colorIndex & 16384) == 16384) {
                    item = Color.FromArgb(0, 0, 0);
                }
                else {
                    colorIndex &= 255;
                    if (colorIndex > this.palette.Length - 1) {
                        colorIndex = (ushort)(this.palette.Length - 1);
                    }
                    item = this.palette[colorIndex];
                }
                // A non-black first point gets a black copy at the same coordinates placed before
                // it.
                if (index == 0) {
                    if (item.R != 0 || item.G != 0 || item.B != 0) {
                        list.Add(new ColoredPoint(x, y, z, Color.Black));
                    }
                }
                list.Add(new ColoredPoint(x, y, z, item));
            }
            else {
                if (kind != 4 && kind != 5) {
                    throw new ApplicationException("Vert decoder type not defined.");
                }
                // Kinds 4 and 5 store four color bytes. Bit 6 of the first byte means black;
                // otherwise bytes 3, 2 and 1 give red, green and blue.
                byte[] raw = source.ReadBytes(4);
                Color item;
                if ((raw[0] & 64) == 64) {
                    item = Color.FromArgb(0, 0, 0);
                }
                else {
                    item = Color.FromArgb(raw[3], raw[2], raw[1]);
                }
                if (index == 0 && (item.R != 0 || item.G != 0 || item.B != 0)) {
                    list.Add(new ColoredPoint(x, y, z, Color.Black));
                }
                list.Add(new ColoredPoint(x, y, z, item));
            }
            index++;
        }
        return list.ToArray();
    }

    /// <summary>
    /// On a little-endian host this reads the value big-endian, the first byte becoming the high
    /// byte; bytes 0x01 0x02 give 258.
    /// </summary>
    private short ReadInt16(BinaryReader source) {
        byte[] buffer = new byte[2];
        buffer[1] = source.ReadByte();
        buffer[0] = source.ReadByte();
        return BitConverter.ToInt16(buffer, 0);
    }

    private ushort ReadUInt16(BinaryReader source) {
        byte[] buffer = new byte[2];
        buffer[1] = source.ReadByte();
        buffer[0] = source.ReadByte();
        return BitConverter.ToUInt16(buffer, 0);
    }

    /// <summary>
    /// The header skips 4 characters and 3 bytes, then reads the kind byte. Any exception,
    /// including an unknown kind or running out of data, returns an "EOF" header with size 0, which
    /// every caller treats as the end.
    /// </summary>
    private ResourceInfo ReadHeader(BinaryReader source) {
        string name = string.Empty;
        string company = string.Empty;
        uint size = 0u;
        ushort number = 0;
        uint totalFrames = 0u;
        byte kind;
        try {
            source.ReadChars(4);
            source.ReadBytes(3);
            kind = source.ReadByte();
            switch (kind) {
                case 0:
                case 1:
                case 4:
                case 5: {
                        byte[] bytes = source.ReadBytes(8);
                        name = Encoding.ASCII.GetString(bytes);
                        bytes = source.ReadBytes(8);
                        company = Encoding.ASCII.GetString(bytes);
                        size = this.ReadUInt16(source);
                        // The trailing fields may be cut off by the end of the data. With size 0
                        // the partial header is returned; otherwise the rethrown error reaches the
                        // outer catch. Either way the size is 0 and reading stops.
                        try {
                            number = this.ReadUInt16(source);
                            totalFrames = this.ReadUInt16(source);
                            source.ReadBytes(2);
                        }
                        catch (EndOfStreamException ex) {
                            if (size != 0u) {
                                throw ex;
                            }
                        }
                        break;
                    }
                case 2: {
                        byte[] bytes = source.ReadBytes(8);
                        name = Encoding.ASCII.GetString(bytes);
                        bytes = source.ReadBytes(8);
                        company = Encoding.ASCII.GetString(bytes);
                        size = this.ReadUInt16(source);
                        number = this.ReadUInt16(source);
                        source.ReadBytes(4);
                        break;
                    }
                case 3: {
                        byte[] bytes = source.ReadBytes(2);
                        // Kind-3 headers have two layouts. If either of the next two bytes is
                        // zero, two more bytes are skipped and the count comes from ReadCount.
                        // Otherwise those two bytes begin a name that continues for six more
                        // bytes, followed by the same fields as a palette header.
                        if (bytes[0] == 0 || bytes[1] == 0) {
                            source.ReadBytes(2);
                            size = this.ReadCount(source);
                        }
                        else {
                            bytes = source.ReadBytes(6);
                            name = Encoding.ASCII.GetString(bytes);
                            bytes = source.ReadBytes(8);
                            company = Encoding.ASCII.GetString(bytes);
                            size = this.ReadUInt16(source);
                            number = this.ReadUInt16(source);
                            source.ReadBytes(4);
                        }
                        break;
                    }
                default:
                    throw new Exception("Undefined Handle ID type.");
            }
        }
        catch {
            return new ResourceInfo("EOF", "EOF", 0u, 0, 0u, 0);
        }
        return new ResourceInfo(name, company, size, number, totalFrames, kind);
    }

    /// <summary>
    /// Reads a big-endian count of two or four bytes. Nonzero first two bytes are the count itself;
    /// two zero bytes mean the next two hold it. For example, 00 05 gives 5 and 00 00 01 2C gives
    /// 300.
    /// </summary>
    private uint ReadCount(BinaryReader source) {
        byte[] array = new byte[4];
        array[3] = source.ReadByte();
        array[2] = source.ReadByte();
        if (array[2] != 0 || array[3] != 0) {
            return BitConverter.ToUInt16(array, 2);
        }
        array[1] = source.ReadByte();
        array[0] = source.ReadByte();
        return BitConverter.ToUInt32(array, 0);
    }

    /// <summary>
    /// Reads count colors stored as three bytes each, in red, green, blue order.
    /// </summary>
    private Color[] ReadColors(BinaryReader source, uint count) {
        List<Color> list = new List<Color>();
        for (int i = 0; i < count; i++) {
            byte r = source.ReadByte();
            byte g = source.ReadByte();
            byte b = source.ReadByte();
            list.Add(Color.FromArgb(r, g, b));
        }
        return list.ToArray();
    }
}
