/*
 * Defines the animation mode, fit and layer type choices with explicit zero-based values, so
 * stored numbers map to fixed members.
 */
namespace Spaghetti.Projects
{
    public enum AnimationModes
    {
        TimeBased = 0,
        FrameBased = 1,
        Morph = 2,
        MultiMorph = 3,
    }

    public enum FitType
    {
        BestFit = 0,
        FitWidth = 1,
        FitHeight = 2,
        Scroll = 3,
        ScrollRight = 4,
    }

    public enum LayerTypes
    {
        Animation = 0,
        Ttl = 1,
        Dmx = 2,
        Effect = 3,
    }
}
