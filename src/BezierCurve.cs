/*
 * Samples a cubic Bezier curve into a caller-owned list: GetBezierCurve clears the list, adds
 * points at t steps of 0.1 from DeCasteljausAlgorithm, then appends D.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BezierCurve
{
	public static void GetBezierCurve(Vector3 A,Vector3 B,Vector3 C,Vector3 D,List<Vector3> allRopeSections) {
		const float ropeProgressionRatio=0.1f;
		allRopeSections.Clear();
	
		// Iterate through the line
		for (float ratio = 0;ratio <= 1;ratio += ropeProgressionRatio)
		{
			Vector3 point = DeCasteljausAlgorithm (A,B,C,D, ratio);
			allRopeSections.Add (point);
		}
		
		allRopeSections.Add(D);
	}
	
	/// <summary>
	/// Three rounds of lerps reduce four points to one; at t=0.5 this gives (A+3B+3C+D)/8.
	/// </summary>
	private static Vector3 DeCasteljausAlgorithm (Vector3 A, Vector3 B,Vector3 C,Vector3 D, float t) {
		float oneMinusT = 1f - t;
		
		// Layer 1
		Vector3 Q = oneMinusT * A + t * B;
		Vector3 R = oneMinusT * B + t * C;
		Vector3 S = oneMinusT * C + t * D;
		
		// Layer 2
		Vector3 K = oneMinusT * Q + t * R;
		Vector3 L = oneMinusT * R + t * S;
		
		// Final interpolated position
		Vector3 P = oneMinusT * K + t * L;
		return P;
	}
}
