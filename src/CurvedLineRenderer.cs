using UnityEngine;

/// <summary>
/// Draws a smoothed line through the positions of its CurvedLinePoint children on its
/// LineRenderer, redrawn when a point has moved, and passes its gizmo settings to the points.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class CurvedLineRenderer : MonoBehaviour
{
	public float lineSegmentSize = 0.15f;
	[Header("Gizmos")]
	public bool showGizmos = true;
	public float gizmoSize = 0.1f;
	public Color gizmoColor = new Color(1, 0, 0, 0.5f);

	private Vector3[] linePositionsOld = new Vector3[0];

	public void Update()
	{
		CurvedLinePoint[] linePoints = GetComponentsInChildren<CurvedLinePoint>();
		Vector3[] linePositions = new Vector3[linePoints.Length];
		bool moved = linePositions.Length != linePositionsOld.Length;
		for (int i = 0; i < linePoints.Length; i++)
		{
			linePoints[i].showGizmo = showGizmos;
			linePoints[i].gizmoSize = gizmoSize;
			linePoints[i].gizmoColor = gizmoColor;

			linePositions[i] = linePoints[i].transform.position;
			if (!moved && linePositions[i] != linePositionsOld[i])
				moved = true;
		}

		if (moved)
		{
			LineRenderer line = GetComponent<LineRenderer>();
			Vector3[] smoothedPoints = LineSmoother.SmoothLine(linePositions, lineSegmentSize);
			line.positionCount = smoothedPoints.Length;
			line.SetPositions(smoothedPoints);
			linePositionsOld = linePositions;
		}
	}
}
