/*
 * Holds one start bit number on top of the DeviceController base, with a typed shallow copy.
 */
namespace HI.Common.Configuration {
	public sealed class TtlDeviceController : DeviceController {
		private int startBit;

		public TtlDeviceController() {
		}

		public TtlDeviceController(string name, int id) : base(name, id) {
		}

		public int StartBit {
			get {
				return this.startBit;
			}
			// No range check is applied, so any int, including a negative one, is stored.
			set {
				this.startBit = value;
			}
		}

		public TtlDeviceController Clone() {
			return (TtlDeviceController)this.MemberwiseClone();
		}
	}
}
