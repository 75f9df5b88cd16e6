using System.Collections.Generic;

namespace Game.Arena {
    /// <summary>
    /// Wraps element that are able to expose coords to be highlighted on GizmosDraw
    /// </summary>
	public interface ICoordCollection {
		/// <summary>
		/// Implementers return the grid coords that gizmo drawing highlights for this element.
		/// </summary>
		IList<SGridCoord> GetCoords();
	}
}
