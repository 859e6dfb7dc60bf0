using System;
using Spaghetti.Projects;

/// <summary>
/// The element selected on a timeline, with the timeline that shows it. A null element means the
/// selection was cleared.
/// </summary>
internal class EffectsElementHost : EventArgs
{
    private TimedElement element;
    private Timeline timeline;

    public EffectsElementHost(TimedElement element, Timeline timeline)
    {
        this.element = element;
        this.timeline = timeline;
    }

    /// <summary>
    /// The selected element, or null.
    /// </summary>
    public TimedElement Element
    {
        get { return element; }
    }

    /// <summary>
    /// The timeline the element lies on; its OwnerLayer is the element's layer.
    /// </summary>
    public Timeline Timeline
    {
        get { return timeline; }
    }
}
