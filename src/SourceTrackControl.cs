using Spaghetti.Projects;

/// <summary>
/// The track of an effect layer, which draws its source layers through its elements' effects.
/// Its caption names the projector and the source layers, as the source menu names them.
/// </summary>
internal class SourceTrackControl : TrackControl
{
    protected override string Caption
    {
        get
        {
            string caption = base.Caption;
            foreach (Layer source in OwnerLayer.SourceLayers)
            {
                int id = source.LayerType == LayerTypes.Effect ? 28608 : 28637;
                caption += StringTable.Get(28582) + string.Format(StringTable.Get(id), source.TypeIndex + 1);
            }
            return caption;
        }
    }
}
