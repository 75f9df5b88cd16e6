// Stand-in for Sony.NP.NpCallbackEvent (PS4 NpToolkit2): an async answer; none ever arrives without the PSN service.
namespace Sony.NP
{
	public class NpCallbackEvent
	{
	}
}
