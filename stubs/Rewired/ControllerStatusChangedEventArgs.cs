// Stand-in for Rewired.ControllerStatusChangedEventArgs (Rewired): what a controller (dis)connection event reports.
namespace Rewired
{
	public class ControllerStatusChangedEventArgs : System.EventArgs
	{
		/// <summary>
		/// Nothing sets these in this stub, so they stay default; Rewired fills them in.
		/// </summary>
		public ControllerType controllerType { get; private set; }
		public int controllerId { get; private set; }
		public Controller controller { get; private set; }
	}
}
