// Stand-in for UnityEngine.SpriteRenderer (Unity engine): a renderer showing a sprite; bounds from the sprite, draws nothing.
namespace UnityEngine
{
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		protected override Bounds LocalBounds => sprite != null ? sprite.bounds : base.LocalBounds;
	}
}
