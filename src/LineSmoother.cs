/*
 * Turns a polyline into a denser, smoothed one. Each coordinate axis becomes an AnimationCurve
 * keyed by point index, and the tangents are smoothed. After each original point, the code adds
 * points sampled on the curves roughly every segmentSize units toward the next point.
 */
using UnityEngine;

public class LineSmoother : MonoBehaviour
{
	public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize)
	{
		AnimationCurve xCurve = new AnimationCurve();
		AnimationCurve yCurve = new AnimationCurve();
		AnimationCurve zCurve = new AnimationCurve();
		
		
		Keyframe[] kfx = new Keyframe[inputPoints.Length];
		Keyframe[] kfy = new Keyframe[inputPoints.Length];
		Keyframe[] kfz = new Keyframe[inputPoints.Length];
		for (int i = 0; i < inputPoints.Length; i++)
		{
			// The key time is the point's index, so the stretch between points i and i+1 covers
			// curve parameters i to i+1.
			kfx[i] = new Keyframe(i, inputPoints[i].x);
			kfy[i] = new Keyframe(i, inputPoints[i].y);
			kfz[i] = new Keyframe(i, inputPoints[i].z);
		}
		
		xCurve.keys = kfx;
		yCurve.keys = kfy;
		zCurve.keys = kfz;
		
		
		for (int i = 0; i < inputPoints.Length; i++)
		{
			// With weight 0, SmoothTangents makes each key's in and out tangents equal, so the
			// curve turns through every input point without a corner.
			xCurve.SmoothTangents(i, 0);
			yCurve.SmoothTangents(i, 0);
			zCurve.SmoothTangents(i, 0);
		}
		
		
		System.Collections.Generic.List<Vector3> linePoints = new System.Collections.Generic.List<Vector3>();
		
		// Ahora generamos puntos, espaciados por segmentSize, para dibujar la línea que une los
		// puntos de entrada.
		for (int i = 0; i < inputPoints.Length; i++)
		{
			linePoints.Add(inputPoints[i]);
			
			if (i + 1 < inputPoints.Length)
			{
				float distance = Vector3.Distance(inputPoints[i], inputPoints[i + 1]);
				// Example: a distance of 1.0 with segmentSize 0.25 gives 4, so j runs 1..3 and
				// adds points at i+0.25, i+0.5 and i+0.75. A gap shorter than twice segmentSize
				// adds nothing.
				int segmentsToMake = (int)(distance / segmentSize);
				for (int j = 1; j < segmentsToMake; j++)
				{
					float curveIndex = (float)j / segmentsToMake + i;
					Vector3 v3 = new Vector3(xCurve.Evaluate(curveIndex),
					                         yCurve.Evaluate(curveIndex),
					                         zCurve.Evaluate(curveIndex));
					linePoints.Add(v3);
				}
			}
		}
		
		return linePoints.ToArray();
	}
}
