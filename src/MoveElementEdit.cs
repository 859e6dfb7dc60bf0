using Spaghetti.Projects;

/// <summary>
/// The undo step of an element moved by drag and drop. The drop adds a copy of the element to the
/// target layer and the source layer then removes the original; the step is made right after,
/// and takes both from the layers' last add and last remove. Undo takes the copy off its layer
/// and puts the original back.
/// </summary>
public class MoveElementEdit : HistoryState
{
    // Kept by Layer.AddElement and Layer.RemoveElement for the step made after them.
    internal static TimedElement lastAdded;
    internal static Layer lastAddedLayer;
    internal static TimedElement lastRemoved;
    internal static Layer lastRemovedLayer;

    private readonly TimedElement added;
    private readonly Layer addedLayer;
    private readonly TimedElement removed;
    private readonly Layer removedLayer;

    public MoveElementEdit()
    {
        this.added = lastAdded;
        this.addedLayer = lastAddedLayer;
        this.removed = lastRemoved;
        this.removedLayer = lastRemovedLayer;
        lastAdded = null;
        lastAddedLayer = null;
        lastRemoved = null;
        lastRemovedLayer = null;
    }

    public override void Undo()
    {
        if (added != null && addedLayer != null && addedLayer.GetElement(added.StartTime) == added)
        {
            addedLayer.RemoveElement(added.StartTime, true);
        }
        if (removed != null && removedLayer != null)
        {
            removedLayer.AddElement(removed);
            removed.CreateMarkerBitmap();
        }
        MoveElementEdit.lastAdded = null;
        MoveElementEdit.lastAddedLayer = null;
        MoveElementEdit.lastRemoved = null;
        MoveElementEdit.lastRemovedLayer = null;
    }
}
