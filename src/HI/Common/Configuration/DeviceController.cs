/*
 * Holds a device's name and instance number, which XmlSerializer writes as the XML attributes name
 * and instanceNumber; the XmlInclude attributes let it read and write the three listed subclasses
 * wherever this base type is declared.
 */
namespace HI.Common.Configuration {
    [System.Xml.Serialization.XmlInclude(typeof(ProjectorController))]
    [System.Xml.Serialization.XmlInclude(typeof(TtlDeviceController))]
    [System.Xml.Serialization.XmlInclude(typeof(DmxDeviceController))]
    [System.Xml.Serialization.XmlType]
    public class DeviceController {
        protected string _name;
        protected int _instanceNumber;
        /// <summary>
        /// XmlSerializer needs this parameterless constructor because it creates the object first
        /// and then fills Name and InstanceNumber through their setters.
        /// </summary>
        public DeviceController() {
        }
        public DeviceController(string name, int instanceNumber) {
            this._name = name;
            this._instanceNumber = instanceNumber;
        }
        [System.Xml.Serialization.XmlAttribute("name")]
        public string Name {
            get {
                return this._name;
            }
            set {
                this._name = value;
            }
        }
        [System.Xml.Serialization.XmlAttribute("instanceNumber")]
        public int InstanceNumber {
            get {
                return this._instanceNumber;
            }
            set {
                this._instanceNumber = value;
            }
        }
    }
}
