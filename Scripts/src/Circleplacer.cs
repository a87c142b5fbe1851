/*
 * Positions the first numPoints children evenly around an ellipse, with Rotation measured in whole
 * turns (1.0 is one revolution). Each frame, Update may advance Rotation by a decaying inertia
 * speed. When Rotation has changed, it re-places the children, plays the swipe sound and refreshes
 * each cached CircleSpot's visibility; otherwise it stops the sound. Extra objects are spun
 * clockwise or counter-clockwise in proportion to Rotation.
 */
using UnityEngine;

public class Circleplacer : MonoBehaviour
{
    public bool vertical = true;
    public int numPoints;
    public float radiusX;
    public float radiusY;
    public bool isCircular;
    Vector3 pointPos;

    public float rotation = 0;

    public float Rotation {
        get { return rotation; }
        set { rotation = value; }
    }

    public GameObject[] AdditionalRotations;
    public float AdditionalRotationMultiplicator = 500f;
    public GameObject[] CounterClockRotations;
    public float CounterClockRotationsMultiplicator = 250f;
    private float lastRotation;

    [HideInInspector]
    public bool Inertia;
    [HideInInspector]
    public float InertiaSpeed;
    public float Dampening;
    public float RotationMultiplicator;


    void Start()
    {
        // Dampening is clamped to 0..1 because it is the factor the inertia speed is multiplied by
        // each frame.
        if (Dampening > 1)
            Dampening = 1;
        if (Dampening < 0)
            Dampening = 0;
        // Spots are cached once here, so CircleSpots added as children later are not
        // visibility-checked.
        circleSpots = GetComponentsInChildren<CircleSpot>();
        lastRotation = Rotation;
        Recalculate();
    }

    void Update()
    {
        if (Inertia)
        {
            Rotation += InertiaSpeed * RotationMultiplicator;

            // Subtracting speed*(1-Dampening) leaves speed*Dampening: with Dampening 0.9 a speed
            // of 2 becomes 1.8. Inertia ends once the magnitude falls under 0.1.
            var speedLost = InertiaSpeed - (InertiaSpeed * Dampening);
            InertiaSpeed -= speedLost;

            if (Mathf.Abs(InertiaSpeed) < 0.1)
                Inertia = false;
        }
        // A small tolerance avoids treating float noise as movement; lastRotation is refreshed
        // after this check on every frame.
        if (System.Math.Abs(Rotation - lastRotation) > 1e-05f)
        {
            Recalculate();
            SoundManager.Instance.PlayIfDone("SwipeTiles");

            foreach (var item in circleSpots)
            {
                item.CheckVisibility();
            }
        }
        else
        {
            SoundManager.Instance.Stop("SwipeTiles");
        }
        lastRotation = Rotation;
    }
    CircleSpot[] circleSpots;
    [ContextMenu("Recalculate")]
    public void Recalculate()
    {
        for (int i = 0; i < numPoints && i < transform.childCount; i++)
        {
            // With numPoints 4 and Rotation 0, i = 1 gives t = 0.25 and angle π/2, putting the
            // child at radiusX to the right of the centre; i = 0 sits radiusY below it.
            float t = i * 1f / numPoints;

            float angle = (t + Rotation) * Mathf.PI * 2;

            float sin = Mathf.Sin(angle) * radiusX;
            float cos = Mathf.Cos(angle) * radiusY;

            if (vertical)
            {
                pointPos = new Vector3(sin, -cos) + transform.position;
            }
            else if (!vertical)
            {
                // Horizontal layouts use the XZ plane instead of XY.
                pointPos = new Vector3(sin, 0, -cos) + transform.position;
            }
            transform.GetChild(i).position = pointPos;
        }
        foreach (var go in AdditionalRotations)
        {
            // Rotation 0.1 with the default multiplier gives a z angle of -50 degrees.
            go.transform.eulerAngles = new Vector3(0,0,-Rotation * AdditionalRotationMultiplicator);
        }
        foreach (var go in CounterClockRotations)
        {
            go.transform.eulerAngles = new Vector3(0,0,Rotation * CounterClockRotationsMultiplicator);
        }

        // radiusY is copied after the positions are computed, so it only affects the next
        // Recalculate.
        if(isCircular)
            radiusY = radiusX;
    }
}
