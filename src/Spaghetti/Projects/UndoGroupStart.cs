namespace Spaghetti.Projects
{
    /// <summary>
    /// Marks where a group of steps begins on the undo history; it undoes nothing itself.
    /// </summary>
    public class UndoGroupStart : HistoryState
    {
    }
}
