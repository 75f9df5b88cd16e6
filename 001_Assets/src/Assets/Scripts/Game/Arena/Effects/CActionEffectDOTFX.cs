/*
 * Damage-over-time effect that sets a type-specific blend float to 1 on every material of the
 * injected Renderer before spawning its base FX, and resets it to 0 on Remove.
 */
namespace Game.Arena
{
	public class CActionEffectDOTFX : CActionEffectSpawnFX, IRendererInjection
	{
		public UnityEngine.Renderer Renderer { get; set; }

		public EDOTType m_type;

		private string ShaderProp
		{
			get
			{
				switch (this.m_type)
				{
					case EDOTType.Burn:	return "_BurnBlend";
					case EDOTType.Poison: return "_FakerBlend";
					// Other DOT types map to an empty property, so no material is touched and only
					// the base FX plays.
					default: return string.Empty;
				}
			}
		}

		protected override void OnPlay()
		{
			if (ShaderProp.NotNullOrEmpty())
			{
				UnityEngine.Material[] materials = this.Renderer.materials;
				foreach (UnityEngine.Material mat in materials)
				{
					mat.SetFloat(this.ShaderProp, 1f);
				}
			}
			base.OnPlay();
		}

		public override void Remove()
		{
			if (ShaderProp.NotNullOrEmpty())
			{
				UnityEngine.Material[] materials = this.Renderer.materials;
				foreach (UnityEngine.Material mat in materials)
				{
					mat.SetFloat(this.ShaderProp, 0f);
				}
			}
			base.Remove();
		}
	}
}
