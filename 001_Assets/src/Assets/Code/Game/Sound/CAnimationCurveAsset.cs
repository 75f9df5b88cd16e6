using UnityEngine;

/// <summary>
/// An AnimationCurve kept as an asset (e.g. the 3d sound distance curves), usable wherever a curve is expected.
/// </summary>
[CreateAssetMenu(fileName = "AnimationCurve", menuName = "Global Assets/AnimationCurve")]
public class CAnimationCurveAsset : ScriptableObject
{
    public AnimationCurve m_curve = new AnimationCurve();

    public static implicit operator AnimationCurve(CAnimationCurveAsset _asset)
    {
        return _asset != null ? _asset.m_curve : null;
    }
}
