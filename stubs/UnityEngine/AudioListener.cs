// Stand-in for UnityEngine.AudioListener (Unity engine): the ears of the scene.
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
	}
}
