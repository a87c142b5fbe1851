using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace Assets.Scripts.GameScreen
{
    /// <summary>
    /// The tutorial's overlay on the game screen: one panel that shows each step's text (term
    /// "Tutorial" + step) at a corner or in the centre, with a next button that moves the tutorial
    /// on, a blocker that keeps the game from being touched while a step only explains, the
    /// explanation panels that point at parts of the screen, and the hint animations for buying a
    /// patch and using the advance token.
    /// </summary>
    public class TutorialScreenManager : zfMonoBehaviourSingleton<TutorialScreenManager>
    {
        public GameObject Panel;
        public Text StepText;
        public Text Progress;
        public GameObject NextButton;
        public GameObject Blocker;

        /// <summary>
        /// Where the panel goes: position "TopLeft", "TopRight", "BottomLeft", "BottomRight", or
        /// the centre for any other value.
        /// </summary>
        public Transform Center;
        public Transform TopLeft;
        public Transform TopRight;
        public Transform BottomLeft;
        public Transform BottomRight;

        public GameObject PointsExplenation;
        public GameObject ButtonExplenation;
        public GameObject HolesExplenation;
        public GameObject IncomeExplenation;
        public GameObject BonusExplenation;
        public GameObject MenuExplenation;
        public GameObject NextPiecesExplenation;
        public GameObject UndoExplenation;

        public GameObject BuyAnim;
        public GameObject UseAnim;

        /// <summary>
        /// Shows step's panel. withNext shows the next button (a step without it waits for the
        /// player's or the opponent's move); block covers the game behind the panel. Explanations
        /// of the previous step go away; the step's own are shown after this call.
        /// </summary>
        public void Show(int step, int maxStep, bool withNext, bool block, string position)
        {
            HideExplanations();
            StepText.text = ScriptLocalization.Get("Tutorial" + step);
            Progress.text = (step + 1) + "/" + maxStep;
            NextButton.SetActive(withNext);
            Blocker.SetActive(block);
            Panel.transform.position = Anchor(position).position;
            Panel.SetActive(true);
        }

        /// <summary>
        /// Called by the next button.
        /// </summary>
        public void NextClicked()
        {
            MainGameScreenManager.Instance.AdvanceTutorial();
        }

        public void Hide()
        {
            HideExplanations();
            Blocker.SetActive(false);
            Panel.SetActive(false);
        }

        public void ShowPointsExplenation() { PointsExplenation.SetActive(true); }
        public void ShowButtonExplenation() { ButtonExplenation.SetActive(true); }
        public void ShowHolesExplenation() { HolesExplenation.SetActive(true); }
        public void ShowIncomeExplenation() { IncomeExplenation.SetActive(true); }
        public void ShowBonusExplenation() { BonusExplenation.SetActive(true); }
        public void ShowMenuExplenation() { MenuExplenation.SetActive(true); }
        public void ShowNextPiecesExplenation() { NextPiecesExplenation.SetActive(true); }
        public void ShowUndoExplenation() { UndoExplenation.SetActive(true); }

        public void ShowBuyAnim() { BuyAnim.SetActive(true); }
        public void ShowUseAnim() { UseAnim.SetActive(true); }

        public void DisableAnims()
        {
            BuyAnim.SetActive(false);
            UseAnim.SetActive(false);
        }

        private void HideExplanations()
        {
            PointsExplenation.SetActive(false);
            ButtonExplenation.SetActive(false);
            HolesExplenation.SetActive(false);
            IncomeExplenation.SetActive(false);
            BonusExplenation.SetActive(false);
            MenuExplenation.SetActive(false);
            NextPiecesExplenation.SetActive(false);
            UndoExplenation.SetActive(false);
        }

        private Transform Anchor(string position)
        {
            switch (position)
            {
                case "TopLeft": return TopLeft;
                case "TopRight": return TopRight;
                case "BottomLeft": return BottomLeft;
                case "BottomRight": return BottomRight;
                default: return Center;
            }
        }
    }
}
