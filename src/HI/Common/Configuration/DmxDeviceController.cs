/*
 * Holds one start channel number on top of the DeviceController base, with constructors and a
 * typed copy method.
 */
namespace HI.Common.Configuration {
	public sealed class DmxDeviceController : DeviceController {
		private int startChannel;

		public DmxDeviceController() {
		}

		public DmxDeviceController(string name, int id) : base(name, id) {
		}

		public int StartChannel {
			get {
				return this.startChannel;
			}
			set {
				this.startChannel = value;
			}
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy, so any reference-type fields inherited from the
		/// base stay shared with the copy.
		/// </summary>
		public DmxDeviceController Clone() {
			return (DmxDeviceController)this.MemberwiseClone();
		}
	}
}
