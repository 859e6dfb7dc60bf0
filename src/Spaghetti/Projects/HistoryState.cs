namespace Spaghetti.Projects
{
    /// <summary>
    /// One step on the project's undo history (Project.UndoHistory). Undo puts back what the step
    /// changed. Steps between an UndoGroupEnd and the UndoGroupStart below it are undone together.
    /// </summary>
    public abstract class HistoryState
    {
        public virtual void Undo()
        {
        }
    }
}
