using System;
using System.Collections;
using garvoVo.BaseLogic.BaseModel;
using UnityEngine;

namespace Assets.Scripts.Misc
{
    /// <summary>
    /// The intro that comes up at start: the menu is hidden and the product logo shows for
    /// IntroTime (the loading); then OnLoadComplete accepts a continue, which the subclass turns
    /// into the logo's fade-out and the menu. A click while loading skips the wait (Skipped);
    /// SkipAll leaves the intro at once and opens the menu, or runs AfterStartAction instead when
    /// one is set.
    /// </summary>
    public class IntroManagerBase<TGame, TPlayer, TStatistics> : zfMonoBehaviourSingleton<IntroManagerBase<TGame, TPlayer, TStatistics>>
        where TGame : IBaseGameBase
    {
        public bool acceptcontinue;
        public Action AfterStartAction;

        [SerializeField]
        protected CanvasGroup ProductLogo;
        [SerializeField]
        protected GameObject MenuMask;
        [SerializeField]
        protected float TransitionTime = 1f;
        [SerializeField]
        protected float IntroTime = 2f;

        /// <summary>
        /// The logo's alpha while it fades (tweened by name).
        /// </summary>
        protected float logoalpha { get; set; }

        private Coroutine loading;

        protected virtual void Start()
        {
            MenuScreenManagerBase<TGame, TPlayer, TStatistics>.Instance.gameObject.SetActive(false);
            MenuMask.SetActive(false);
            ProductLogo.gameObject.SetActive(true);
            logoalpha = ProductLogo.alpha = 1f;
            loading = StartCoroutine(Load());
        }

        private IEnumerator Load()
        {
            yield return new WaitForSeconds(IntroTime);
            loading = null;
            OnLoadComplete();
        }

        protected virtual void OnLoadComplete()
        {
            acceptcontinue = true;
        }

        /// <summary>
        /// Ends the loading wait early; does nothing once loading is complete.
        /// </summary>
        protected void Skipped()
        {
            if (loading == null)
            {
                return;
            }
            StopCoroutine(loading);
            loading = null;
            OnLoadComplete();
        }

        /// <summary>
        /// Leaves the intro without the fade. AfterStartAction is read only when the side bars have
        /// gone, so a caller may set it right after this call.
        /// </summary>
        public void SkipAll()
        {
            Skipped();
            MenuMask.SetActive(true);
            logoalpha = ProductLogo.alpha = 0f;
            ProductLogo.gameObject.SetActive(false);
            zfTransitionQueueManager.Instance.Play("ExitSideBars", delegate
            {
                if (AfterStartAction == null)
                {
                    MenuScreenManagerBase<TGame, TPlayer, TStatistics>.Instance.FullyLoaded(true);
                }
                else
                {
                    AfterStartAction();
                }
            });
        }
    }
}
