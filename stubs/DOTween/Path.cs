// Stand-in for DG.Tweening.Plugins.Core.PathCore.Path (DOTween): a linear path through waypoints, waypoint 0 being the start position.
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
	public class Path
	{
		internal Vector3[] wps;
		internal float[] lengths; // distance from the start to each waypoint
		internal float length;

		internal Path(Vector3 start, Vector3[] waypoints)
		{
			wps = new Vector3[waypoints.Length + 1];
			wps[0] = start;
			waypoints.CopyTo(wps, 1);
			lengths = new float[wps.Length];
			for (int i = 1; i < wps.Length; i++) lengths[i] = lengths[i - 1] + (wps[i] - wps[i - 1]).magnitude;
			length = lengths[wps.Length - 1];
		}

		internal int WaypointAt(float d)
		{
			int i = 0;
			while (i + 1 < wps.Length && lengths[i + 1] <= d + 1e-4f) i++;
			return i;
		}

		internal Vector3 PointAt(float d)
		{
			int i = WaypointAt(d);
			if (i + 1 >= wps.Length) return wps[i];
			float seg = lengths[i + 1] - lengths[i];
			return seg > 0f ? Vector3.LerpUnclamped(wps[i], wps[i + 1], (d - lengths[i]) / seg) : wps[i];
		}
	}
}
