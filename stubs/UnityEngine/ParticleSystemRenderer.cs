// Stand-in for UnityEngine.ParticleSystemRenderer (Unity engine): a renderer of a ParticleSystem; draws nothing.
namespace UnityEngine
{
	public sealed class ParticleSystemRenderer : Renderer { }
}
