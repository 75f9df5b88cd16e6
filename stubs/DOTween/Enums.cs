// Stand-in for DG.Tweening.LoopType and AxisConstraint (DOTween).
namespace DG.Tweening
{
	public enum LoopType { Restart, Yoyo }
	[System.Flags]
	public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8 }
}
