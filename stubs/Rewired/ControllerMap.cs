// Stand-in for Rewired.ControllerMap (Rewired): a map of one category on one controller; enabled state only.
namespace Rewired
{
	public class ControllerMap
	{
		public ControllerType controllerType { get; private set; }
		public int categoryId { get; private set; }
		public int layoutId { get; private set; }
		public bool enabled { get; set; }
		internal ControllerMap(ControllerType type, int category, int layout) { controllerType = type; categoryId = category; layoutId = layout; enabled = true; }
	}
}
