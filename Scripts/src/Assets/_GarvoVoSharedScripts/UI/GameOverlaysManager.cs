using Promises;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the in-game overlays: whose turn it is (name and picture) and phase messages such as a
/// skipped turn. Each stays up for OverlayDuration; its promise resolves when it has gone.
/// </summary>
public class GameOverlaysManager : zfMonoBehaviourSingleton<GameOverlaysManager>
{
    public GameObject TurnOverlay;
    public Text TurnText;
    public RawImage TurnPicture;
    public GameObject PhaseOverlay;
    public Text PhaseText;
    public float OverlayDuration = 1.5f;

    public Promise DoTurnAnimation(string playerName, Texture picture)
    {
        TurnText.text = playerName;
        TurnPicture.texture = picture;
        return Show(TurnOverlay);
    }

    public Promise DoPhaseAnimation(string text)
    {
        PhaseText.text = text;
        return Show(PhaseOverlay);
    }

    private Promise Show(GameObject overlay)
    {
        var def = new Deferred();
        overlay.SetActive(true);
        Run.After(OverlayDuration, () =>
        {
            overlay.SetActive(false);
            def.Resolve();
        });
        return def.Promise();
    }
}
