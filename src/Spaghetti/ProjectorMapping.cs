/*
 * Pairs one show projector name with one local projector name, both written as XML attributes;
 * ShowMap.ProjectorMappings builds and reads these whenever the map is saved or loaded.
 */
using System.Xml.Serialization;

namespace Spaghetti
{
    public class ProjectorMapping
    {
        private string showName;
        private string spagName;
        
        public ProjectorMapping()
        {}

        public ProjectorMapping(string showName, string spaghettiName)
        {
            this.showName = showName;
            spagName = spaghettiName;
        }

        [XmlAttribute]
        public string ShowName { get { return showName; } set { showName = value; } }

        [XmlAttribute]
        public string SpaghettiName { get { return spagName; } set { spagName = value; } }
    }
}
