/*
 * Marks one point of a curved line: it draws a sphere gizmo at its position when showGizmo is set,
 * and when it is selected in the editor it asks the CurvedLineRenderer on its parent to update.
 */
using UnityEngine;

public class CurvedLinePoint : MonoBehaviour {

    [HideInInspector]
    public bool showGizmo = true;
    [HideInInspector]
    public float gizmoSize = .1f;
    [HideInInspector]
    public Color gizmoColor = new Color(1f, 0, 0, .5f);

    void OnDrawGizmos()
    {
        if (showGizmo)
        {
            Gizmos.color = gizmoColor;
            Gizmos.DrawSphere(transform.position, gizmoSize);
        }
    }

    void OnDrawGizmosSelected()
    {
        CurvedLineRenderer curvedLineRenderer = transform.parent.GetComponent<CurvedLineRenderer>();
        if (curvedLineRenderer != null)
            curvedLineRenderer.Update();
    }
    
}
