/// <summary>
/// Holds six values describing a resource, all set once by the constructor; only Size, Count and
/// Kind can be read back, and Clone builds a new instance from the same six values.
/// </summary>
class ResourceInfo
{
    private string name;
    private string path;
    private uint size;
    private ushort count;
    private uint offset;
    private byte kind;

    public ResourceInfo(string name, string path, uint size, ushort count, uint offset, byte kind)
    {
        this.name = name;
        this.path = path;
        this.size = size;
        this.count = count;
        this.offset = offset;
        this.kind = kind;
    }

    public uint Size { get { return size; } }
    public ushort Count { get { return count; } }
    public byte Kind { get { return kind; } }

    public ResourceInfo Clone()
    {
        return new ResourceInfo(name, path, size, count, offset, kind);
    }
}
