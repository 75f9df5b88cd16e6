// Stand-in for Rewired.IControllerTemplateAxis (Rewired): one axis of a controller template.
namespace Rewired
{
	public interface IControllerTemplateAxis { }
}
