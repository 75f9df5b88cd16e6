// Stand-in for Rewired.IControllerTemplate (Rewired): a controller template (the game extends it).
namespace Rewired
{
	public interface IControllerTemplate { }
}
