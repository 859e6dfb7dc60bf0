/*
 * A DeviceController with no fields of its own, adding only constructors and a typed shallow copy.
 */
namespace HI.Common.Configuration {
	public sealed class ProjectorController : DeviceController {

		public ProjectorController() {
		}

		public ProjectorController(string name, int id) : base(name, id) {
		}

		public ProjectorController Clone() {
			return (ProjectorController)this.MemberwiseClone();
		}
	}
}
