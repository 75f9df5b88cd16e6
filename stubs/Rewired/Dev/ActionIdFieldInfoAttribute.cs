// Stand-in for Rewired.Dev.ActionIdFieldInfoAttribute (Rewired): marks a generated action-id constant with its category and name.
namespace Rewired.Dev
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class ActionIdFieldInfoAttribute : System.Attribute
	{
		public string categoryName;
		public string friendlyName;
	}
}
