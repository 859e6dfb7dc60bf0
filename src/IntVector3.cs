/// <summary>
/// Holds three integer coordinates; the constructor takes them in x, y, z order, unlike the field
/// order.
/// </summary>
internal struct IntVector3
{
    public int CoordY;
    public int CoordZ;
    public int CoordX;

    public IntVector3(int x, int y, int z)
    {
        CoordX = x;
        CoordY = y;
        CoordZ = z;
    }
}
