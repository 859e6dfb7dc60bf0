/// <summary>
/// Section format codes of the laser frame exchange (ILDA) file: point formats with palette index
/// (3D, 2D) or true colour (3D, 2D), the colour palette section and the reserved code 3.
/// </summary>
public enum IldaFormat
{
    Indexed3D = 0,
    Indexed2D = 1,
    ColorPalette = 2,
    Reserved = 3,
    TrueColor3D = 4,
    TrueColor2D = 5
}
