/*
 * Intro screen: starts the theme music when loading ends. On continue, it fades the product logo
 * out, runs the side-bar exit transition, and then either finishes loading the menu or runs a
 * pending action.
 */
using Assets.Scripts.Misc;
using garvoVo.Logic.PXW.Model;

/// <summary>
/// IntroManager, manages Intro screen and fades out the product logo on continue.
/// </summary>
public class PXWIntroManager : IntroManagerBase<PXWGame, PXWPlayer, PXWStatistics>
{
	protected override void OnLoadComplete()
	{
		// The theme is started before the base completion logic runs.
		SoundManager.Instance.Play("Theme");

		base.OnLoadComplete();
	}

	#region UI Events
	////////////////////////////////////////////////////
	//////////////////// UI-Events /////////////////////
	////////////////////////////////////////////////////

	public void ContinueClicked()
	{
		if (acceptcontinue)
		{
			MenuMask.SetActive(true);

			// GoKit drives the member named "logoalpha" by its name, so renaming it breaks the
			// fade. Each update copies the value into the logo's alpha.
			Go.to(this, TransitionTime, new GoTweenConfig().floatProp("logoalpha", 0f).onUpdate(tween =>
			{ ProductLogo.alpha = logoalpha; }).onComplete(delegate (AbstractGoTween tween)
				{
					ProductLogo.gameObject.SetActive(false);
					zfTransitionQueueManager.Instance.Play("ExitSideBars", delegate
					{
						// When no AfterStartAction is queued, the menu is marked fully loaded.
						if (AfterStartAction == null)
						{
							MenuManager.Instance.FullyLoaded(true);
						}
						else
						{
							AfterStartAction();
						}
					});
				}));
		}
		else
		{
			// If continue is not accepted yet, the click skips ahead instead.
			Skipped();
		}
	}

	#endregion
}
