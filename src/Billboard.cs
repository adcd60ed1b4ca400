/*
 * Keeps a floating text hint above its original parent and draws a line from a start point to a
 * target object. Start detaches the billboard from its parent but remembers it, and LateUpdate
 * moves it back above that parent on each frame that the canvas shows. ShowHint and HideHint
 * switch the canvas and the line on and off together. SetLineTarget picks where the line ends, and
 * the end snaps to the nearest mesh vertex when the target has a MeshFilter.
 */
using TMPro;
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private GameObject _parent;
    public TMP_Text  tmpText;
    public Canvas canvas;
    private Camera _camera;
    public LineRenderer lineRenderer;
    public Transform lineStart;
    public string defaultText = "Sample Text";
    public string prefix = "<mark=#000000BB>";
    private GameObject _lineEndObject;
    private MeshFilter _lineEndMeshFilter;

    void Start()
    {
        _camera = Camera.main;
        lineRenderer = GetComponent<LineRenderer>();
        _parent = transform.parent.gameObject;
        // After detaching, the parent's rotation and scale no longer carry the hint; LateUpdate
        // sets its position by hand instead.
        transform.SetParent(null);

        tmpText.text = defaultText;
    }

    void LateUpdate()
    {
        if (canvas.enabled)
        {
            // Offsets the hint 0.1 units along the camera's up, so it stays above the parent on
            // screen even when the camera tilts.
            transform.position = _parent.transform.position + _camera.transform.up *0.1f;
        }

        if (lineRenderer.enabled)
        {
            lineRenderer.SetPosition(0, lineStart.position);
            lineRenderer.SetPosition(1, CalculateLineEndPosition());
        }
    }

    private void SetText(string txt)
    {
        // prefix is rich-text markup added in front of every hint; the defaultText set in Start
        // gets no prefix.
        tmpText.text = prefix + txt;
    }

    private void ShowCanvas()
    {
        canvas.enabled = true;
        lineRenderer.enabled = true;
    }

    private void HideCanvas()
    {
        canvas.enabled = false;
        lineRenderer.enabled = false;
    }
    

    // Public function to show the hint
    public void ShowHint(string txt)
    {
        ShowCanvas();
        SetText(txt);
    }

    // Public function to hide the hint
    public void HideHint()
    {
        HideCanvas();
    }

    public void SetLineTarget(GameObject newGM)
    {
        _lineEndObject = newGM;
        _lineEndMeshFilter = _lineEndObject.GetComponent<MeshFilter>();
    }


    private Vector3 CalculateLineEndPosition()
    {
        if(_lineEndObject == null)
        {
            // With no target the line turns itself off, and it stays hidden until ShowCanvas
            // enables it again.
            lineRenderer.enabled = false;
            return Vector3.zero;
        }
       
        if(_lineEndMeshFilter != null)
        {
            return FindClosestVertexToTargetPoint(lineStart.position, _lineEndMeshFilter);
        }
        else
        {
            return  _lineEndObject.transform.position;
        }
    }

    private Vector3 FindClosestVertexToTargetPoint(Vector3 start, MeshFilter filter)
    {
        Mesh mesh = filter.mesh;

        // The search runs in mesh local space because vertices are stored that way; the winning
        // vertex is converted back to world space on return.
        Vector3 point = filter.transform.InverseTransformPoint(start);
        float distance = float.PositiveInfinity;
        Vector3 closestVertex = Vector3.zero;

        for (int i = 0; i < mesh.vertexCount; i++)
        {
            Vector3 vertex = mesh.vertices[i];
            float currentDistance = Vector3.Distance(point, vertex);
            // Strict less-than keeps the first vertex on a tie; an empty mesh returns the filter's
            // own origin.
            if (currentDistance < distance)
            {
                distance = currentDistance;
                closestVertex = vertex;
            }
        }

        return filter.transform.TransformPoint(closestVertex);
    }
}
