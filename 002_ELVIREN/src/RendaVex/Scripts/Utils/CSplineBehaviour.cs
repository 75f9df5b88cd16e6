/*
 * Builds and edits a Catmull-Rom path on a game object, and can turn the path into a flat ribbon
 * mesh. CreateMesh samples the spline at m_Subdivisions + 1 positions and places a left and a
 * right vertex across the curve's direction at each one. It then stitches each pair of consecutive
 * rows into two triangles and adds UVs. An optional normal array, indexed like the control points,
 * tilts the ribbon; without it the ribbon is built against Vector3.up. A cumulative-length table,
 * built on first use, maps a fraction of the total length to a spline parameter for evenly spaced
 * sampling.
 */
using System;
using UnityEngine;

public class CSplineBehaviour : MonoBehaviour
{
	/// <summary>
	/// Ribbon settings read by the mesh builders. m_Subdivisions is the number of quads along the
	/// curve, so the vertex count is 2 * (m_Subdivisions + 1).
	/// </summary>
	[Serializable]
	public class CMeshParameters
	{
		public float	m_Width = 3.0f;
		public int		m_Subdivisions = 200;
		public float	m_UVLeft = 0.0f;
		public float	m_UVRight = 1.0f;
    public float  m_UVScale = 1.0f;
    /// <summary>
    /// Share of m_Width placed on the first side: that side gets width * offset and the other gets
    /// width * (1 - offset). With width 3 and offset 0.5 each side gets 1.5; with offset 0.25 the
    /// split is 0.75 and 2.25.
    /// </summary>
    public float	m_Offset = 0.5f;
		public bool		m_Enabled = false;
		/// <summary>
		/// When set, sample positions pass through GetNormalizedValue, so vertices are spaced by
		/// length rather than by spline parameter.
		/// </summary>
		public bool		m_Equidistant = false;

    /// <summary>
    /// Starts true and is cleared by CreateMesh after each build.
    /// </summary>
    private bool m_MeshDirty = true;
    public bool MeshDirty
    {
      get { return m_MeshDirty; }
      set { m_MeshDirty = value; }
    }

    public CMeshParameters CreateClone()
    {
      CSplineBehaviour.CMeshParameters other = new CSplineBehaviour.CMeshParameters();
      other.m_Width = m_Width;
      other.m_Subdivisions = m_Subdivisions;
      other.m_UVLeft = m_UVLeft;
      other.m_UVRight = m_UVRight;
      other.m_UVScale = m_UVScale;
      other.m_Offset = m_Offset;
      other.m_Enabled = m_Enabled;
      other.m_Equidistant = m_Equidistant;
      // Marks this source instance dirty; the returned copy starts dirty through its field
      // default.
      m_MeshDirty = true;
      return other;
    }
  }

	/// <summary>
	/// Flags.
	/// </summary>
	[Flags]
	public enum EFlags
	{
		/// <summary>
		/// When set, Interpolate and InterpolateNormalized pass their results through the object's
		/// transform; mesh building ignores this flag.
		/// </summary>
		LOCALSPACE	= 0x00000001
	}

	/// <summary>
	/// The m_spline.
	/// </summary>
	[SerializeField]
	protected CSplineCatmullRom			m_Spline;

	/// <summary>
	/// The m_flags.
	/// </summary>
	[SerializeField]
	protected EFlags					m_Flags;

	/// <summary>
	/// The m_spline normals.
	/// </summary>
	[SerializeField]
	protected Vector3[]					m_SplineNormals;

	/// <summary>
	/// The m_mesh parameters.
	/// </summary>
	[SerializeField]
	protected CMeshParameters			m_MeshParameters = new CMeshParameters();

	/// <summary>
	/// The m_arc lengths.
	/// </summary>
	protected float[]					m_ArcLengths;

	//---------------------------------------------------------------
	// PROPERTIES
	//---------------------------------------------------------------

	/// <summary>
	/// Gets or sets the spline.
	/// </summary>
	public CSplineCatmullRom Spline
	{
		get { return m_Spline; }
		set { m_Spline = value; }
	}

	/// <summary>
	/// Gets or sets the flags.
	/// </summary>
	public EFlags Flags
	{
		get { return m_Flags; }
		set { m_Flags = value; }
	}

	/// <summary>
	/// Gets or sets the mesh parameters.
	/// </summary>
	public CMeshParameters MeshParameters
	{
		get { return m_MeshParameters; }
		set { m_MeshParameters = value; }
	}

	/// <summary>
	/// Gets or sets the spline normals.
	/// </summary>
	public Vector3[] SplineNormals
	{
		get { return m_SplineNormals; }
		// Replacing the normals drops the length cache, so the next length query rebuilds it.
		set { m_SplineNormals = value; m_ArcLengths = null; }
	}

	/// <summary>
	/// Gets or sets the segment speed.
	/// </summary>
	public float[] SegmentSpeed
	{
		// Exposes the cumulative length table itself: entry i holds the length up to sample i of
		// CalcSegmentLength. Setting it replaces what GetNormalizedValue and GetSplineLength read.
		get { return m_ArcLengths; }
		set { m_ArcLengths = value; }
	}

	/// <summary>
	/// Gets a value indicating whether this instance is local space.
	/// </summary>
	public bool IsLocalSpace
	{
		get { return (m_Flags & EFlags.LOCALSPACE) != 0; }
	}

	/// <summary>
	/// Interpolate the specified _Value.
	/// </summary>
	/// <param name="_Value">_ value.</param>
	public Vector3 Interpolate(float _Value)
	{
		// _Value runs from 0 to 1 over the whole spline, with equal steps per segment rather than
		// equal distances.
		Vector3 interpolatedVector = m_Spline.Interpolate(_Value);
		if(IsLocalSpace)
			interpolatedVector = transform.TransformPoint(interpolatedVector);

		return interpolatedVector;
	}

	/// <summary>
	/// Does nothing unless parameters exist and are enabled. Adds a MeshFilter and MeshRenderer if
	/// either is missing, and assigns a newly built Mesh to the filter on every call.
	/// </summary>
	public void CreateMesh()
	{
		if(m_MeshParameters!=null && m_MeshParameters.m_Enabled)
		{
			MeshFilter meshFilter = GetComponent<MeshFilter>();
			if(meshFilter==null)
				meshFilter = gameObject.AddComponent<MeshFilter>();

			if(GetComponent<MeshRenderer>()==null)
				gameObject.AddComponent<MeshRenderer>();

			meshFilter.mesh = CreateMesh(m_Spline, m_MeshParameters, true);
		}
	}

	/// <summary>Creates a mesh from a spline.</summary>
	/// <returns>Mesh</returns>
	/// <param name="_Spline">Spline.</param>
	/// <param name="_Params">Parameters.</param>
  public Mesh CreateMesh(CSplineCatmullRom _Spline, CSplineBehaviour.CMeshParameters _Params, bool _IncludeUVs)
  {
    Mesh mesh = new Mesh();

    // Vertices and indices come from the same subdivision count, so the highest index used, 2 *
    // m_Subdivisions + 1, is the last vertex slot.
    Vector3[] vertices = CalcSplineVertices(_Spline, _Params);
    int[] indices = CalcSplineIndices(_Spline, _Params);

    mesh.vertices = vertices;
    mesh.SetIndices(indices, MeshTopology.Triangles, 0);

    if (_IncludeUVs)
    {
      Vector2[] uvs = CalcSplineUVs(_Spline, _Params);
      mesh.uv = uvs;
    }

    // Normals are derived from the triangles, not from m_SplineNormals.
    mesh.RecalculateNormals();
		mesh.RecalculateBounds();
    // Component.name gives the game object's name.
    mesh.name = name;
    _Params.MeshDirty = false;
    return mesh;
  }

  /// <summary>
  /// Calculates the spline uv.
  /// </summary>
  /// <returns>The spline uv.</returns>
  /// <param name="_Spline">Spline.</param>
  /// <param name="_Params">Parameters.</param>
  private Vector2[] CalcSplineUVs(CSplineCatmullRom _Spline, CSplineBehaviour.CMeshParameters _Params)
  {
    Vector2[] result = null;

    if (_Spline.Points != null && _Spline.Points.Length >= 4)
    {
      result = new Vector2[2 * (_Params.m_Subdivisions + 1)];

      // i steps by two per row, so subdivLength * i equals row / m_Subdivisions * m_UVScale. With
      // 200 subdivisions and scale 1, row 2 (i = 4) gets v = 0.01 and the last row gets v = 1.
      float subdivLength = 1.0f / _Params.m_Subdivisions * _Params.m_UVScale * 0.5f;

      for (int i = 0; i < result.Length; i += 2)
      {
        // Even slots, which hold the vertex moved along +orthoVec, take m_UVRight; odd slots take
        // m_UVLeft.
        result[i] = new Vector2(_Params.m_UVRight, subdivLength * i);
        result[i + 1] = new Vector2(_Params.m_UVLeft, subdivLength * i);
      }
    }

    return result;
  }

	/// <summary>
	/// Calcs the spline indices.
	/// </summary>
	/// <returns>The spline indices.</returns>
	/// <param name="_Spline">Spline.</param>
	/// <param name="_Params">Parameters.</param>
	private int[] CalcSplineIndices(CSplineCatmullRom _Spline, CSplineBehaviour.CMeshParameters _Params)
	{
		int[] result = null;

		if(_Spline.Points!=null && _Spline.Points.Length >= 4)
		{
			// Each quad gets two triangles. Rows k and k + 1 own vertices 2k, 2k+1 and 2k+2, 2k+3;
			// for k = 0 the triangles are (0,1,2) and (2,1,3), which share the 1-2 edge with
			// consistent winding.
			result = new int[_Params.m_Subdivisions * 6];
			int vertexOffset = 0;
			for(int i = 0; i < result.Length; i += 6)
			{
				result[i] = vertexOffset;
				result[i + 1] = vertexOffset + 1;
				result[i + 2] = vertexOffset + 2;
				result[i + 3] = vertexOffset + 2;
				result[i + 4] = vertexOffset + 1;
				result[i + 5] = vertexOffset + 3;
				vertexOffset += 2;
			}
		}

		return result;
	}

	/// <summary>
	/// Calcs the spline vertices.
	/// </summary>
	/// <returns>The spline vertices.</returns>
	/// <param name="_Spline">Spline.</param>
	/// <param name="_Params">Parameters.</param>
	private Vector3[] CalcSplineVertices(CSplineCatmullRom _Spline, CSplineBehaviour.CMeshParameters _Params)
	{
		Vector3[] result = null;

		// One Catmull-Rom segment needs four points; with fewer, this returns null.
		if(_Spline.Points!=null && _Spline.Points.Length >= 4)
		{
			result = new Vector3[2 * (_Params.m_Subdivisions + 1)];

			float subdivLength = 1.0f / _Params.m_Subdivisions;
			float triangleWidthLeft = _Params.m_Width * _Params.m_Offset;
			float triangleWidthRight = _Params.m_Width * (1.0f - _Params.m_Offset);

			for(int i = 0; i <= _Params.m_Subdivisions; i++)
			{
				float interpolatePos = subdivLength * i;
				if(_Params.m_Equidistant)
					interpolatePos = GetNormalizedValue(interpolatePos);

				Vector3 upVec, centerPos;
        // Normals follow control-point indices. The segment built from points seg..seg+3 runs
        // between points seg+1 and seg+2, so their two normals are blended by the position within
        // the segment.
        if (m_SplineNormals != null && m_SplineNormals.Length != 0)
        {
          int segment;
          float segmentPos;
          centerPos = _Spline.Interpolate(interpolatePos, out segment, out segmentPos);
          upVec = m_SplineNormals[segment];
          upVec = Vector3.Lerp(m_SplineNormals[segment + 1], m_SplineNormals[segment + 2], segmentPos);
        }
        else
        {
          centerPos = _Spline.Interpolate(interpolatePos);
          upVec = Vector3.up;
        }

        // Velocity gives the tangent; crossing up with it yields the sideways direction, which is
        // normalized so the widths are in spline units.
        Vector3 directionVec = _Spline.Velocity(interpolatePos);
				Vector3 orthoVec = Vector3.Cross(upVec, directionVec).normalized;

				result[i * 2] = centerPos + orthoVec * triangleWidthLeft;
				result[i * 2 + 1] = centerPos - orthoVec * triangleWidthRight;
			}
		}

		return result;
	}

	/// <summary>
	/// Adds the control point.
	/// </summary>
	/// <param name="_AtSplinePos">_ at spline position.</param>
	public void AddControlPoint(float _AtSplinePos)
	{
		// The new point is taken from the curve itself and inserted at index segment + 2, between
		// the segment's inner points. A position in segment 1 inserts at index 3.
		int segment;
		float segmentPos;
		Vector3 point = m_Spline.Interpolate(_AtSplinePos, out segment, out segmentPos);
		segment += 2;

		AddControlPoint(segment, point);

    if(m_SplineNormals != null && m_SplineNormals.Length != 0)
    {
      // Read before the shift, index segment - 1 is the segment's start point, so the new normal
      // copies that point's normal.
      AddControlNormal(segment, m_SplineNormals[segment-1]);
    }
	}

  /// <summary>
  /// Adds the control point.
  /// </summary>
  /// <param name="segment">Segment.</param>
  /// <param name="point">Point.</param>
  private void AddControlPoint(int segment, Vector3 point)
  {
    // Builds an array one element longer: entries before segment stay put, the new point goes at
    // segment, and later entries shift up by one. segment may range from 0 to Points.Length.
    Vector3[] points = new Vector3[m_Spline.Points.Length + 1];
    for (int i = 0; i < segment; i++)
    {
      points[i] = m_Spline.Points[i];
    }

    points[segment] = point;

    for (int i = segment + 1; i < points.Length; i++)
    {
      points[i] = m_Spline.Points[i - 1];
    }

    m_Spline.Points = points;
  }

	/// <summary>
	/// Adds the control normal.
	/// </summary>
	/// <param name="segment">Segment.</param>
	/// <param name="_Normal">_ normal.</param>
	private void AddControlNormal(int segment, Vector3 _Normal)
	{
		// Inserts nothing when there are no normals.
		if(m_SplineNormals != null && m_SplineNormals.Length != 0)
		{
			Vector3[] normals = new Vector3[m_SplineNormals.Length + 1];
			for(int i = 0; i < segment; i++)
			{
				normals[i] = m_SplineNormals[i];
			}

			normals[segment] = _Normal;

			for(int i = segment + 1; i < normals.Length; i++)
			{
				normals[i] = m_SplineNormals[i-1];
			}

			m_SplineNormals = normals;
		}
	}

	/// <summary>
	/// Removes the control point.
	/// </summary>
	/// <param name="_AtSplinePos">_ at spline position.</param>
	public void RemoveControlPoint(float _AtSplinePos)
	{
		int segment;
		float segmentPos;
		m_Spline.Interpolate(_AtSplinePos, out segment, out segmentPos);
		// Removes the point at segment + 2, the end point of the segment that holds the position.
		segment += 2;
    RemoveControlPoint(segment);
	}

	/// <summary>
	/// Removes the normal.
	/// </summary>
	/// <param name="_Idx">_ index.</param>
	private void RemoveNormal(int _Idx)
	{
		if(m_SplineNormals != null && m_SplineNormals.Length != 0)
		{
			// _Idx must lie inside the array; otherwise every element is copied into the shorter
			// array and the copy overruns it.
			Vector3[] normals = new Vector3[m_SplineNormals.Length - 1];
			int j=0;
			for(int i = 0; i < m_SplineNormals.Length; i++)
			{
				if(i != _Idx)
				{
					normals[j] = m_SplineNormals[i];
					j++;
				}
			}

			m_SplineNormals = normals;
		}
	}

	/// <summary>
	/// Removes the control point.
	/// </summary>
	/// <param name="_Idx">_ index.</param>
	public void RemoveControlPoint(int _Idx)
	{
		Vector3[] points = new Vector3[m_Spline.Points.Length - 1];
		int j = 0;
		for(int i = 0; i < m_Spline.Points.Length; i++)
		{
			if(i != _Idx)
			{
				points[j] = m_Spline.Points[i];
				j++;
			}
		}

		m_Spline.Points = points;

		// Removes the normal at the same index, so points and normals stay aligned.
		RemoveNormal(_Idx);
	}

	/// <summary>
	/// Recreates the control points.
	/// </summary>
  public void RecreateControlPoints(int _NumSegments, bool _EquiDistant)
  {
    CDralaviaDebug.Assert(_NumSegments >= 1);

    // Resamples the curve into _NumSegments + 1 evenly spaced curve points, with the old first and
    // last points kept as end guides. With 2 segments the result is old first, curve at t = 0, 0.5
    // and 1, then old last.
    Vector3[] points = new Vector3[_NumSegments + 3];
    bool hasNormals = m_SplineNormals != null && m_SplineNormals.Length != 0;
    Vector3[] normals = m_SplineNormals;
    if (hasNormals)
    {
      normals = new Vector3[points.Length];
      normals[0] = m_SplineNormals[0];
      normals[normals.Length-1] = m_SplineNormals[m_SplineNormals.Length-1];
    }
		points[0] = m_Spline.Points[0];
    points[points.Length-1] = m_Spline.Points[m_Spline.Points.Length-1];

		float subDivLength = 1.0f / _NumSegments;
		for(int i = 0; i <= _NumSegments; i++)
		{
			float t = subDivLength * i;
			// m_Spline keeps its old points until after the loop, so every sample comes from the
			// original curve.
			points[i+1] = m_Spline.Interpolate(t);
			if(hasNormals)
			{
				int segment;
				float segmentPos;
				m_Spline.Interpolate(t, out segment, out segmentPos);
				normals[i+1] = Vector3.Lerp(m_SplineNormals[segment + 1], m_SplineNormals[segment + 2], segmentPos);
			}
		}

    m_Spline.Points = points;
    // Without normals, this writes back the same reference.
    m_SplineNormals = normals;
  }

  /// <summary>
  /// Calcs the length of the segment.
  /// </summary>
  public void CalcSegmentLength()
	{
		// Samples uniformly in t at 101 positions: t = 0, 0.01, and so on up to 1. Entry 0 is
		// always 0 because vPrev starts at the first sample, and the last entry is the summed
		// chord length of the whole curve.
		int numSamples = 100;

		m_ArcLengths = new float[numSamples + 1];

		float subDivLength = 1.0f / numSamples;
		Vector3 vPrev = m_Spline.Interpolate(0.0f);
		float totalLength = 0.0f;

		for(int i = 0; i < numSamples + 1; i++)
		{
			Vector3 vNew = m_Spline.Interpolate(i * subDivLength);
			totalLength += (vNew - vPrev).magnitude;
			m_ArcLengths[i] = totalLength;
			vPrev = vNew;
		}
	}

	/// <summary>
	/// Interpolates the normalized.
	/// </summary>
	/// <returns>The normalized.</returns>
	/// <param name="_Value">_ value.</param>
	public Vector3 InterpolateNormalized(float _Value)
	{
		// _Value is a fraction of the curve's length from 0 to 1.
		float u = GetNormalizedValue(_Value);
		Vector3 point = m_Spline.Interpolate(u);

		if(IsLocalSpace)
			point = this.transform.TransformPoint(point);

		return point;
	}

	/// <summary>
	/// Gets the normalized value.
	/// </summary>
	/// <returns>The normalized value.</returns>
	/// <param name="_Value">_ value.</param>
	private float GetNormalizedValue(float _Value)
	{
		// Builds the table on first use. The cache is not cleared by point edits, only by
		// ResetArcLengths or the SplineNormals setter.
		if(m_ArcLengths == null || m_ArcLengths.Length == 0)
			CalcSegmentLength();

		float u = 0.0f;
		float targetLength = _Value * m_ArcLengths[m_ArcLengths.Length - 1];

		int i = 0;
		// Finds the first sample whose cumulative length reaches the target. A target of 0 or less
		// stops at i = 0 and returns 0; a target past the total returns 1.
		for(; i < m_ArcLengths.Length && targetLength > m_ArcLengths[i]; i++)
		{

		}

		if(i == m_ArcLengths.Length)
			return 1.0f;

		if(i > 0)
		{
			float u0 = 1f / (m_ArcLengths.Length - 1) * (i - 1);
			float u1 = 1f / (m_ArcLengths.Length - 1) * (i);
			// Blends linearly between the bracketing samples. For lengths 2 and 5 at samples 1 and
			// 2 with target 3.5, the ratio is 0.5 between u0 = 0.01 and u1 = 0.02, giving 0.015.
			// The two lengths always differ here, since the loop moved past i - 1.
			u = ((targetLength - m_ArcLengths[i - 1]) / (m_ArcLengths[i] - m_ArcLengths[i - 1])) * (u1 - u0) + u0;
		}

		return u;
	}

  /// <summary>
  /// Same length-based lookup as InterpolateNormalized, without the transform; it also reports the
  /// segment and the position within it.
  /// </summary>
  private Vector3 _InterpolateNormalized(float _Value, out int segment, out float segPos)
  {
    float u = GetNormalizedValue(_Value);
    return m_Spline.Interpolate(u, out segment, out segPos);
  }

  private Vector3 _InterpolateNormalized(float _Value)
  {
    float u = GetNormalizedValue(_Value);
    return m_Spline.Interpolate(u);
  }


  /// <summary>
  /// Gets the length of the spline.
  /// </summary>
  /// <returns>The spline length.</returns>
  public float GetSplineLength()
	{
		if(m_ArcLengths == null || m_ArcLengths.Length == 0)
			CalcSegmentLength();

		return m_ArcLengths[m_ArcLengths.Length - 1];
	}

	/// <summary>
	/// Resets the length of the arc.
	/// </summary>
	public void ResetArcLengths()
	{
		// The next length query rebuilds the table from the current points.
		m_ArcLengths = null;
	}
}
