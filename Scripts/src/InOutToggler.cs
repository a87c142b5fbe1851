using UnityEngine;
using Assets.Scripts.GameScreen;

/// <summary>
/// Zooms a tweened object in for a closer look when its object is clicked (the 7x7 bonus piece
/// zooms its space in), and back out on the next click or on the screen's blocker. While it is
/// disabled clicks are ignored. The zoom takes one GUI movement, during which moving blocks
/// further toggles.
/// </summary>
public class InOutToggler : MonoBehaviour
{
    /// <summary>
    /// Set while a zoom in or out runs; shared with MainGameScreenManager.BlockerClicked.
    /// </summary>
    public static bool moving;

    /// <summary>
    /// The object zoomed in; its transitions are "EnterIn" (zoomed in) and "Enter" (at rest).
    /// </summary>
    public zfTransformTweener Target;

    void Update()
    {
        if (!Input.GetMouseButtonUp(0) || moving)
        {
            return;
        }
        var ownCollider = GetComponent<BoxCollider>();
        RaycastHit hit;
        if (ownCollider != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, ~0) && hit.collider == ownCollider)
        {
            Toggle();
        }
    }

    public void Toggle()
    {
        if (moving)
        {
            return;
        }
        if (Target.CurrentTransition == "EnterIn")
        {
            // Zooming out is what a click on the blocker does.
            MainGameScreenManager.Instance.BlockerClicked();
            return;
        }
        moving = true;
        PuzzleCircleManager.Instance.HidePriceTags();
        PuzzleCircleManager.Instance.ShowBlocker();
        MainGameScreenManager.Instance.Blocker.SetActive(true);
        Target.StartTransition("EnterIn", () => moving = false);
    }
}
