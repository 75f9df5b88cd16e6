using UnityEngine;

namespace Game.Arena {
	/// <summary>
	/// Marker class to retrieve unified access on the specified Renderer.
	/// </summary>
	internal interface IRendererInjection {
		/// <summary>
		/// Settable so the owner can inject the renderer this element exposes.
		/// </summary>
		Renderer			Renderer        { get; set; }
	}
}
