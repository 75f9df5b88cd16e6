/*
 * Choices for how a spline is interpolated and whether a walker repeats.
 */
namespace Dralavia.Spline {
	public enum SplineInterpolationMode {
		CtrlPoint,
		Distance
	}

	public enum SplineWalkerMode {
		Once,
		Loop
	}
}
