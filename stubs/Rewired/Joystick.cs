// Stand-in for Rewired.Joystick (Rewired): a joystick controller (none is ever attached here).
namespace Rewired
{
	public sealed class Joystick : Controller
	{
		internal Joystick(int controllerId) : base(ControllerType.Joystick, controllerId) { }
	}
}
