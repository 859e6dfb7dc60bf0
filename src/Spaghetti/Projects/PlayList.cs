using System.Collections.Generic;
using System.Xml.Serialization;

namespace Spaghetti.Projects
{
    /// <summary>
    /// An ordered list of show files played one after another, with the position of the show
    /// playing.
    /// </summary>
    public class PlayList : SpaghettiFile
    {
        private List<string> shows = new List<string>();
        private int currentShow;
        private bool modified;

        public PlayList()
        {
        }

        /// <summary>
        /// The show file paths, in play order.
        /// </summary>
        [XmlArray("Shows")]
        [XmlArrayItem("Show")]
        public string[] Shows
        {
            get { return shows.ToArray(); }
            set { shows = new List<string>(value ?? new string[0]); }
        }

        /// <summary>
        /// True once the list was edited and not saved since.
        /// </summary>
        [XmlIgnore]
        public bool IsModified { get { return modified; } set { modified = value; } }

        public void AddShow(string path)
        {
            shows.Add(path);
        }

        /// <summary>
        /// Swaps the show at index with the one above it.
        /// </summary>
        public void MoveUp(int index)
        {
            if (index <= 0 || index >= shows.Count)
                return;
            string show = shows[index];
            shows[index] = shows[index - 1];
            shows[index - 1] = show;
        }

        /// <summary>
        /// Swaps the show at index with the one below it.
        /// </summary>
        public void MoveDown(int index)
        {
            if (index < 0 || index >= shows.Count - 1)
                return;
            string show = shows[index];
            shows[index] = shows[index + 1];
            shows[index + 1] = show;
        }

        public void Remove(int index)
        {
            if (index < 0 || index >= shows.Count)
                return;
            shows.RemoveAt(index);
        }

        /// <summary>
        /// Goes back to the first show.
        /// </summary>
        public void Reset()
        {
            currentShow = 0;
        }

        /// <summary>
        /// The path of the show to play, or null past the end of the list.
        /// </summary>
        public string GetCurrentShow()
        {
            return currentShow < shows.Count ? shows[currentShow] : null;
        }

        public int GetShowIndex()
        {
            return currentShow;
        }

        public void AdvanceShow()
        {
            if (currentShow < shows.Count)
                currentShow++;
        }

        public override void Save(string fileName)
        {
            base.Save(fileName);
            modified = false;
        }
    }
}
