/*
 * Evaluates a uniform Catmull-Rom curve through a list of points. Each run of four consecutive
 * points defines one segment, drawn between its middle two points. The global parameter from 0 to
 * 1 is split evenly across the Points.Length - 3 segments, so distance along the curve is not
 * uniform in it.
 */
using UnityEngine;

[System.Serializable]
public class CSplineCatmullRom
{
	[SerializeField]
	private Vector3[] m_Points;
  public Vector3[] Points {
    get { return m_Points; }
    set { m_Points=value; }
  }

	/// <summary>
	/// Initializes a new instance of the <see cref="CSplineCatmullRom"/> class.
	/// </summary>
	/// <param name="_Points">_ points.</param>
	public CSplineCatmullRom(params Vector3[] _Points)
  {
		// Copies the arguments, so later changes to the caller's array do not reach the curve; the
		// Points setter, by contrast, keeps the given array.
		m_Points = new Vector3[_Points.Length];
		System.Array.Copy(_Points, m_Points, _Points.Length);
  }

	/// <summary>
	/// Interpolate the specified t.
	/// </summary>
	/// <param name="t">T.</param>
  public Vector3 Interpolate(float t)
  {
    int NoOfSeg = m_Points.Length - 3;
    // Needs at least four points. With 6 points there are 3 segments, and t = 0.5 maps to segment
    // 1 at local time 0.5. t = 1 is clamped to segment 2 at time 1 instead of indexing past the
    // end.
    int seg = Mathf.Min(Mathf.FloorToInt(t * NoOfSeg), NoOfSeg - 1);
    float time = t * NoOfSeg - seg;

    Vector3 a = m_Points[seg];
    Vector3 b = m_Points[seg + 1];
    Vector3 c = m_Points[seg + 2];
    Vector3 d = m_Points[seg + 3];

    // At time 0 this equals b and at time 1 it equals c, so the curve passes through every point
    // except the first and last.
    return 0.5f * (
             (-a + 3f * b - 3f * c + d) * (time * time * time)
           + (2f * a - 5f * b + 4f * c - d) * (time * time)
           + (-a + c) * (time)
           + 2f * (b));
  }

	/// <summary>Interpolate the specified t.</summary>
	/// <param name="t">T.</param>
	/// <param name="_Segment">_ segment.</param>
	/// <param name="_SegmentPos">_ segment position.</param>
	public Vector3 Interpolate(float t, out int _Segment, out float _SegmentPos)
  {
    int NoOfSeg = m_Points.Length - 3;
    int seg = Mathf.Min(Mathf.FloorToInt(t * NoOfSeg), NoOfSeg - 1);
    float time = t * NoOfSeg - seg;

    Vector3 a = m_Points[seg];
    Vector3 b = m_Points[seg + 1];
    Vector3 c = m_Points[seg + 2];
    Vector3 d = m_Points[seg + 3];

    _Segment = seg;
    _SegmentPos = time;

    return 0.5f * (
             (-a + 3f * b - 3f * c + d) * (time * time * time)
           + (2f * a - 5f * b + 4f * c - d) * (time * time)
           + (-a + c) * (time)
           + 2f * (b));
  }

  public Vector3 Velocity(float t)
  {
    int NoOfSeg = m_Points.Length - 3;
    int seg = Mathf.Min(Mathf.FloorToInt(t * NoOfSeg), NoOfSeg - 1);
    float time = t * NoOfSeg - seg;

    Vector3 a = m_Points[seg];
    Vector3 b = m_Points[seg + 1];
    Vector3 c = m_Points[seg + 2];
    Vector3 d = m_Points[seg + 3];

    // Derivative of the same polynomial with respect to local segment time; the rate per unit of
    // global t is this value times the segment count.
    return 1.5f * (-a + 3f * b - 3f * c + d) * (time * time)
           + (2f * a - 5f * b + 4f * c - d) * (time)
           + 0.5f * c - 0.5f * a;
  }
}
