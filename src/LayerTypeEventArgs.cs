using System;
using Spaghetti.Projects;

/// <summary>
/// Event data for a timeline's request to add a layer of the given type.
/// </summary>
internal class LayerTypeEventArgs : EventArgs
{
    private LayerTypes layerType;

    public LayerTypeEventArgs(LayerTypes layerType)
    {
        this.layerType = layerType;
    }

    public LayerTypes LayerType
    {
        get { return layerType; }
    }
}
