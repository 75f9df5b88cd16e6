// Stand-in for Rewired.ControllerType (Rewired).
namespace Rewired
{
	public enum ControllerType { Keyboard, Mouse, Joystick }
}
