namespace HI.Common.Configuration
{
    /// <summary>
    /// Output colour that a projector's colour channel is sent to. The values are also the
    /// indexes of the colour map combo boxes, whose fourth item, None, sends the channel nowhere.
    /// </summary>
    public enum MapColor
    {
        Red,
        Green,
        Blue,
        None
    }
}
