using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Spaghetti.Projects
{
    /// <summary>
    /// A file the program opens: a project, a show or a playlist, stored as XML whose root element
    /// names the kind ("Project", "Show" or "PlayList").
    /// </summary>
    public abstract class SpaghettiFile
    {
        private string fileName;
        private string directory;
        private string name;
        private string spaghettiVersion;

        /// <summary>
        /// The version of the program that wrote the file, as stored in it.
        /// </summary>
        [XmlAttribute("version")]
        public string SpaghettiVersion { get { return spaghettiVersion; } set { spaghettiVersion = value; } }

        /// <summary>
        /// The full path of the file. Setting it also sets Directory and Name.
        /// </summary>
        [XmlIgnore]
        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                directory = value == null ? null : Path.GetDirectoryName(value);
                name = value == null ? null : Path.GetFileNameWithoutExtension(value);
            }
        }

        /// <summary>
        /// The folder the file is in; the files it names are found there.
        /// </summary>
        [XmlIgnore]
        public string Directory { get { return directory; } }

        /// <summary>
        /// The file name without folder and extension.
        /// </summary>
        [XmlIgnore]
        public string Name { get { return name; } }

        /// <summary>
        /// Reads a project, show or playlist file, chosen by its root element. A project then
        /// loads the ILDA files it uses from its folder and readies its layers.
        /// </summary>
        public static SpaghettiFile Load(string path)
        {
            string fullPath = Path.GetFullPath(path);
            Type type;
            using (XmlReader reader = XmlReader.Create(fullPath))
            {
                reader.MoveToContent();
                switch (reader.LocalName)
                {
                    case "Project":
                        type = typeof(Project);
                        break;
                    case "Show":
                        type = typeof(Show);
                        break;
                    case "PlayList":
                        type = typeof(PlayList);
                        break;
                    default:
                        throw new InvalidDataException(fullPath);
                }
            }

            SpaghettiFile file;
            using (FileStream stream = File.OpenRead(fullPath))
            {
                file = (SpaghettiFile)new XmlSerializer(type).Deserialize(stream);
            }
            file.FileName = fullPath;

            Project project = file as Project;
            if (project != null)
                project.LoadIldaFiles();

            return file;
        }

        /// <summary>
        /// Writes the file so that Load reads it back, stamped with this program's version, and
        /// makes it the file's path.
        /// </summary>
        public virtual void Save(string fileName)
        {
            string fullPath = Path.GetFullPath(fileName);
            this.spaghettiVersion = StringTable.Get(20613);
            XmlSerializer serializer = new XmlSerializer(GetType());
            using (StreamWriter writer = new StreamWriter(fullPath))
            {
                serializer.Serialize(writer, this);
            }
            this.FileName = fullPath;
        }
    }
}
