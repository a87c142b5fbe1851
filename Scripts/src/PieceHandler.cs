/*
 * Tracks a piece's quarter-turn orientation (0 to 3) and whether it is flipped, and animates each
 * change as three tweens of equal length: lift 2 units on local y, rotate to an Euler angle looked
 * up by orientation in the flipped or unflipped table, then drop back to local zero. Each turn or
 * flip disables the BoxCollider until the last tween ends and returns a Promise resolved at that
 * moment, so callers can wait for the animation. Flip also turns the buttons and mirrors the
 * effect positions while the piece is lifted, and ResetOrientation puts those back. MoveUV
 * separately shifts the mesh's texture coordinates to a random cell of a 4 by 8 grid.
 */
using UnityEngine;
using Promises;
using Assets.Scripts.GameScreen;

public class PieceHandler : MonoBehaviour {
    public int orientation = 0;
    public bool flipped = false;
    public int CircleZDisplacement;
    public int PriceTagXPlace;
    public GameObject[] EffectTransforms;

    Vector2 currentOffset;

    [SerializeField]
    private GameObject[] buttons; //the gameobject containing all the buttons on the eggs
   
    
    /// <summary>
    /// Indexed by orientation; each entry adds 90 degrees about y, so orientation 2 means a half
    /// turn.
    /// </summary>
    private Vector3[] unflippedrotations = { new Vector3(0, 0, 0), new Vector3(0, 90, 0), new Vector3(0, 180, 0), new Vector3(0, 270, 0) }; //the rotations of the egg when not flipped

    /// <summary>
    /// Each flipped entry adds 180 degrees about z and turns y the other way, which is why the turn
    /// methods step orientation in reverse when flipped.
    /// </summary>
    private Vector3[] flippedrotations = { new Vector3(0, 0, 180), new Vector3(0, -90, 180), new Vector3(0, -180, 180), new Vector3(0, -270, 180) }; //the rotations of the egg when flipped

    public int PieceIndex;


    public void ResetOrientation()
    {
        // Only the state, effects and buttons are reset here; the piece's own rotation is not
        // tweened back.
        orientation = 0;
        flipped = false;

        foreach (var t in EffectTransforms)
        {
            // Abs undoes any number of Flip negations at once, so a non-negative y counts as the
            // unflipped position.
            t.transform.localPosition = new Vector3(t.transform.localPosition.x, Mathf.Abs(t.transform.localPosition.y),
                t.transform.localPosition.z);
        }

        foreach (var b in buttons)
        {
            b.transform.localRotation = Quaternion.identity;
        }
    }

    public Promise TurnClockwise()
    {
        Deferred def = new Deferred();

        Vector3 rot;

        // Flipped pieces step down, e.g. orientation 0 becomes 3 and the piece rotates to (0,
        // -270, 180).
        if (!flipped)
        {
            orientation++;
            if (orientation > 3) { orientation = 0; }
            rot = unflippedrotations[orientation];
        }
        else
        {
            orientation--;
            if (orientation < 0) { orientation = 3; }
            rot = flippedrotations[orientation];
        }

        // The collider stays off for the whole animation so the piece cannot be clicked again
        // mid-tween; it is turned back on just before the promise resolves.
        GetComponent<BoxCollider>().enabled = false;
        if (!MainGameScreenManager.Instance.Reloading)
        {
            SoundManager.Instance.Play("TilePutDown");
        }

        // Each leg takes a third of GUIMovementDuration, so the whole move lasts one duration; the
        // final leg returns to Vector3.zero, so the piece always rests at its parent's origin.
        Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,
            new GoTweenConfig().localPosition(
                new Vector3(transform.localPosition.x, transform.localPosition.y + 2, transform.localPosition.z))
                .onComplete(t => Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,
                new GoTweenConfig().localRotation(Quaternion.Euler(rot))
                .onComplete(t2 => Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,
                new GoTweenConfig().localPosition(Vector3.zero)
                .onComplete(t3 => { GetComponent<BoxCollider>().enabled = true; def.Resolve(); }))))));

        return def.Promise();
    }

    public Promise TurnCounterClockwise()
    {
        Deferred def = new Deferred();

        Vector3 rot;

        // Mirror of TurnClockwise: unflipped pieces step down with 0 wrapping to 3, flipped ones
        // step up.
        if (!flipped)
        {
            orientation--;
            if (orientation < 0) { orientation = 3; }
            rot = unflippedrotations[orientation];
        }
        else
        {
            orientation++;
            if (orientation > 3) { orientation = 0; }
            rot = flippedrotations[orientation];
        }

        GetComponent<BoxCollider>().enabled = false;
        if (!MainGameScreenManager.Instance.Reloading)
        {
            SoundManager.Instance.Play("TilePutDown");
        }

        Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,
            new GoTweenConfig().localPosition(
                new Vector3(transform.localPosition.x, transform.localPosition.y + 2, transform.localPosition.z))
                .onComplete(t => Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,
                new GoTweenConfig().localRotation(Quaternion.Euler(rot))
                .onComplete(t2 => Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,
                new GoTweenConfig().localPosition(Vector3.zero)
                .onComplete(t3 => { GetComponent<BoxCollider>().enabled = true; def.Resolve(); }))))));

        return def.Promise();
    }

    public Promise Flip(bool xAxis)
    {
        Deferred def = new Deferred();

        Vector3 rot;

        // Orientation is kept and the same index is read from the other table, e.g. orientation 1
        // goes from (0, 90, 0) to (0, -90, 180).
        flipped = !flipped;

        if (flipped)
        {
            rot = flippedrotations[orientation];
        }
        else
        {
            rot = unflippedrotations[orientation];
        }

        GetComponent<BoxCollider>().enabled = false;
        if (!MainGameScreenManager.Instance.Reloading)
        {
            SoundManager.Instance.Play("TilePutDown");
        }

        Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,
            new GoTweenConfig().localPosition(
                new Vector3(transform.localPosition.x, transform.localPosition.y + 2, transform.localPosition.z))
                .onComplete(t => Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,
                new GoTweenConfig().localRotation(Quaternion.Euler(rot))
                .onComplete(t2 =>
                {
                    // Runs after the rotation leg and before the drop, so buttons and effects
                    // change while the piece is lifted.
                    foreach (var button in buttons)
                    {
                        if (flipped)
                        {
                            button.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                        }
                        else
                        {
                            button.transform.localRotation = Quaternion.identity;
                        }
                    }
                    foreach (var effect in EffectTransforms)
                        {
                            // Negating y each time means two flips bring every effect back to
                            // where it started.
                            effect.transform.localPosition = new Vector3(effect.transform.localPosition.x, -effect.transform.localPosition.y,
                                effect.transform.localPosition.z);
                        }
                    Go.to(transform, ParameterHolder.Instance.GUIMovementDuration / 3,
                        new GoTweenConfig().localPosition(Vector3.zero)
                        .onComplete(t3 => { GetComponent<BoxCollider>().enabled = true; def.Resolve(); }));
                }))));

        return def.Promise();
    }

    [ContextMenu("MoveUV")]
    public void MoveUV(System.Random rand) {

        //form a new random offset
        Vector2 newOffset = new Vector2(rand.Next(0,4) * (0.25f), rand.Next(0, 8) * (0.125f));

        Transform meshChild = transform.GetChild(0);
        // MeshFilter.mesh gives this renderer its own mesh instance, so other pieces that share
        // the mesh keep their UVs.
        Mesh mesh = meshChild.GetComponent<MeshFilter>().mesh; //get the mesh of the egg

        Vector2[] uvs = mesh.uv; //get the UV texture coordinates in an array

        //offset the UVs by the difference between the current offset and the new offset
        for (int i = 0; i < uvs.Length; i++) {
            // Removing the old offset before adding the new one keeps offsets from adding up;
            // currentOffset starts at zero.
            uvs[i] -= currentOffset;
            uvs[i] += newOffset;
        }

        currentOffset = newOffset; //update the current offset

        mesh.uv = uvs; //replace the UVs
    }

    public void AnimateButtons() {

        foreach (GameObject b in buttons) {
            // Speed is set before the trigger so the effect plays at the current option speed.
            b.GetComponent<Animator>().speed = OptionsManager.Instance.CurrentAnimationSpeedMultiplier;
            b.GetComponent<Animator>().SetTrigger("Effect");
        }
    }

}
