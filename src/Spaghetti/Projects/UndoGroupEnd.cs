namespace Spaghetti.Projects
{
    /// <summary>
    /// Marks where a group of steps ends on the undo history; it undoes nothing itself.
    /// </summary>
    public class UndoGroupEnd : HistoryState
    {
    }
}
