using UnityEngine;

/// <summary>
/// Keeps a UI element over a 3D object: every frame, while Follow is set, it moves to the object's
/// screen point. ObjectCanvas is the canvas the element is drawn on, whose positions are screen
/// points.
/// </summary>
public class Follow3dObject : MonoBehaviour
{
    public bool Follow = true;
    public Canvas ObjectCanvas;
    public Transform ObjectToFollow;

    void Update()
    {
        if (!Follow || ObjectToFollow == null)
        {
            return;
        }
        Vector3 point = Camera.main.WorldToScreenPoint(ObjectToFollow.position);
        transform.position = new Vector3(point.x, point.y, 0f);
    }
}
