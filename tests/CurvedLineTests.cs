/*
 * Checks three line-drawing pieces. The first test starts the game and builds a CurvedLineRenderer
 * with three CurvedLinePoint children, then uses the host's "wait" command before reading the
 * LineRenderer's positions. The other two tests call the static LineSmoother.SmoothLine and
 * BezierCurve.GetBezierCurve directly, with no game running.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace SailingRaceTests
{
    /// <summary>The curved line and the Bezier rope.</summary>
    public class CurvedLineTests : GameTest
    {
        [Fact]
        public void CurvedLineRedrawsThroughItsPointsWhenOneMoves()
        {
            StartGame();
            GameObject lineGo = new GameObject("CurvedLine", typeof(CurvedLineRenderer));
            CurvedLineRenderer curved = lineGo.GetComponent<CurvedLineRenderer>();
            curved.lineSegmentSize = 0.5f;
            curved.gizmoSize = 0.3f;
            Vector3[] at = { new Vector3(0f, 0f, 0f), new Vector3(2f, 1f, 0f), new Vector3(4f, 0f, 0f) };
            GameObject[] points = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                points[i] = new GameObject("Point" + i, typeof(CurvedLinePoint));
                // The points go under the line object in creation order, and the test expects the
                // renderer to draw through them in that order.
                points[i].transform.SetParent(lineGo.transform);
                points[i].transform.position = at[i];
            }
            Do("wait 0.1");

            LineRenderer line = lineGo.GetComponent<LineRenderer>();
            // More than three positions shows that the renderer added points between the three it
            // was given instead of copying them.
            Assert.True(line.positionCount > 3);
            Assert.Equal(at[0], line.GetPosition(0));
            Assert.Equal(at[2], line.GetPosition(line.positionCount - 1));
            // The gizmoSize set on the renderer is expected to reach each point.
            Assert.Equal(0.3f, points[1].GetComponent<CurvedLinePoint>().gizmoSize);

            points[2].transform.position = new Vector3(6f, 0f, 0f);
            Do("wait 0.1");
            // Only the last point moved, so an end position that follows it shows that the line
            // was redrawn.
            Assert.Equal(new Vector3(6f, 0f, 0f), line.GetPosition(line.positionCount - 1));
        }

        [Fact]
        public void LineSmootherKeepsInputPointsAndAddsBySegmentSize()
        {
            Vector3[] input = { Vector3.zero, new Vector3(1f, 0f, 0f), new Vector3(1f, 1f, 0f) };
            Vector3[] smoothed = LineSmoother.SmoothLine(input, 0.25f);
            // Each unit-long segment is cut in 4: 3 points added between each pair.
            Assert.Equal(3 + 2 * 3, smoothed.Length);
            Assert.Equal(input[0], smoothed[0]);
            Assert.Equal(input[1], smoothed[4]);
            Assert.Equal(input[2], smoothed[8]);
            // Index 6 lies halfway along the second segment, which runs from smoothed[4] to
            // smoothed[8].
            Assert.NotEqual(0f, smoothed[6].y);
        }

        [Fact]
        public void BezierCurveStartsAtAAndEndsAtD()
        {
            // The list starts with a leftover point, and rope[0] == a expects GetBezierCurve to
            // replace it.
            List<Vector3> rope = new List<Vector3> { Vector3.one };
            Vector3 a = new Vector3(0f, 0f, 0f), d = new Vector3(3f, 0f, 0f);
            BezierCurve.GetBezierCurve(a, new Vector3(1f, 2f, 0f), new Vector3(2f, 2f, 0f), d, rope);
            Assert.Equal(a, rope[0]);
            Assert.Equal(d, rope[rope.Count - 1]);
            Assert.InRange(rope.Count, 11, 12);
            // With control points at y = 2, the cubic at t = 0.5 gives y = 3·0.125·2 + 3·0.125·2 =
            // 1.5, so a middle point lies above 1.
            Assert.True(rope[5].y > 1f);
        }
    }
}
