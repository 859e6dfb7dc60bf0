using Spaghetti.Effects;

/// <summary>
/// An editor panel for one kind of effect. The host sets Host before Effect, because the editors
/// redraw the element's marker through it as soon as a value changes.
/// </summary>
internal interface IEffectEditor
{
    /// <summary>
    /// The selected timeline element that holds the edited effect.
    /// </summary>
    EffectsElementHost Host { set; }

    /// <summary>
    /// The effect to show and edit.
    /// </summary>
    Effect Effect { set; }
}
