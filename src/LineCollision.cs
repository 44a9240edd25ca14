/*
 * Builds a polyline from this object's child transforms at startup. Their local positions become
 * the LineRenderer's points, and a new child object carries a trigger EdgeCollider2D along the
 * same path. Start must run GetPoints before RenderLines, because RenderLines reads the points
 * array that GetPoints fills. When a trigger contact reaches this object, the line's colors switch
 * to green.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LineCollision : MonoBehaviour
{
    public Vector3[] points;

    private LineRenderer lineRenderer;
    private EdgeCollider2D edgeCollider;

    private List<Transform> transforms = new List<Transform>();

    Color red = new Color(1, 0, 0, 0);
    Color green = new Color(0, 1, 0, 0);
    Color white = new Color(1, 1, 1, 0);

    // Start is called before the first frame update
    void Start()
    {
        edgeCollider = GetComponent<EdgeCollider2D>();

        lineRenderer = GetComponent<LineRenderer>();

        points = GetPoints();

        RenderLines();
    }

    Vector3[] GetPoints()
    {
        transforms = GetComponentsInChildren<Transform>().ToList();

        // GetComponentsInChildren also returns this object's own Transform first. Removing index 0
        // keeps only the descendants, so three children give three points.
        transforms.RemoveAt(0);

        List<Vector3> tempPoints = new List<Vector3>();

        foreach(Transform x in transforms)
        {
            tempPoints.Add(x.localPosition);
        }

        return tempPoints.ToArray();
    }

    void RenderLines()
    {
        lineRenderer.positionCount = points.Length;

        lineRenderer.SetPositions(points);

        var lineRendererObj = new GameObject("Rendered Line")
        {
            transform =
            {
                parent = this.gameObject.transform,
                localPosition = Vector3.zero,
                rotation = this.gameObject.transform.rotation,
            }
        };

        // The kinematic body lets the trigger collider report contacts without being moved by
        // physics.
        var rigidbody = lineRendererObj.AddComponent<Rigidbody2D>();

        lineRendererObj.tag = "Line";

        rigidbody.isKinematic = true;

        var collider = lineRendererObj.AddComponent<EdgeCollider2D>();

        collider.edgeRadius = 0.2f;

        collider.SetPoints(ConvertToV2(points.ToList()));

        Vector2[] temp = collider.points;

        // Assigning each Vector3 to a Vector2 slot drops z, so this keeps the same x and y values
        // that SetPoints already gave.
        for(int i = 0; i < temp.Length; i++)
        {
            temp[i] = points[i];
        }

        collider.isTrigger = true;

        collider.points = temp;
    }

    /// <summary>
    /// Keeps x and y and discards z; for example, (1, 2, 3) becomes (1, 2).
    /// </summary>
    List<Vector2> ConvertToV2(List<Vector3> v3s)
    {
        List<Vector2> tempV2s = new List<Vector2>();

        foreach(Vector3 v3 in v3s)
        {
            tempV2s.Add(new Vector2(v3.x, v3.y));
        }

        return tempV2s;
    }

    void TurnGreen()
    {
        lineRenderer.startColor = green;

        lineRenderer.endColor = green;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        TurnGreen();
    }
}
