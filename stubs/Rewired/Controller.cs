// Stand-in for Rewired.Controller (Rewired): a controller's kind and id; there are no devices, so none connects or disconnects.
namespace Rewired
{
	public class Controller
	{
		public ControllerType type { get; private set; }
		public int id { get; private set; }
		public bool isConnected { get { return true; } }
		internal Controller(ControllerType controllerType, int controllerId) { type = controllerType; id = controllerId; }
	}
}
