/*
 * Fills one player's HUD panel from game data. It shows the profile picture, button count, income,
 * the 7x7 bonus, the count of empty board fields and a total score. The total score formula
 * depends on the classic-score option. SetColor shows one colour variant, and ChangeButtonCount
 * adjusts the displayed button count in place.
 */
using garvoVo.Logic.PXW.Model;
using garvoVo.Logic.PXW.Controller;
using UnityEngine;
using UnityEngine.UI;

public class HUDPlayer : MonoBehaviour
{
    [SerializeField]
    RawImage PlayerImage;
    [SerializeField]
    Text ButtonAmount;
    [SerializeField]
    Text IncomeAmount;
    [SerializeField]
    Image[] extendableColors;
    [SerializeField]
    Image[] mainColors;
    [SerializeField]
    Image[] markerColors;
    public MinimapController Minimap;
    [SerializeField]
    Text totalScore;
    [SerializeField]
    Text fieldScore;
    [SerializeField]
    Text bonusScore;
    bool extendedscore = false;

    public Animator MarkerAnimator;

    public void SetupValues(PXWPlayer player, bool nocoins = false)
    {
        var game = GameHolder.Instance.GetCurrentGameData().Data;

        // The texture is assigned asynchronously, whenever the profile-picture promise completes.
        ProfilePicsRepo.Instance.GetProfilePic(player.ImageUrl).Done(tuple => PlayerImage.texture = tuple.Item2);
        // With nocoins set, the button text keeps whatever it showed before.
        if (! nocoins)
            ButtonAmount.text = player.Buttons.ToString();
        if (player.ButtonIncome > 0)
            IncomeAmount.text = "+" + player.ButtonIncome;
        else 
            IncomeAmount.text = "0";


        int bonus = 0;
        if (game.Bonus7x7 == player.Id)
            bonus = 7;   
        bonusScore.text = bonus.ToString();
        int free = 0;
        // Every field with PieceID 0 across the BOARDLENGTH by BOARDLENGTH board counts as free.
        for (int x = 0; x < BoardController.BOARDLENGTH; x++)
            for (int y = 0; y < BoardController.BOARDLENGTH; y++)
                if (player.Board.Fields[x, y].PieceID == 0)
                    free++;
        fieldScore.text = free.ToString();
        // With bonus 7, 20 buttons and 10 free fields, the classic score is 7 + 20 - 20 = 7. The
        // other score is 7 + 20 + (81 - 10) * 2 = 169.
        if (((PXWOptionsManager)OptionsManager.Instance).ClassicScoreSetting)
            totalScore.text = (bonus + player.Buttons - free*2).ToString();
        else 
            totalScore.text = (bonus + player.Buttons + (81-free)*2).ToString();
        
    }

    public void SetColor(int index){
        // The loop length comes from extendableColors, and only the entry at index is shown in
        // each array. An index outside that range hides every entry.
        for (int i = 0; i < extendableColors.Length; i++)
        {
            extendableColors[i].gameObject.SetActive(i == index);
            mainColors[i].gameObject.SetActive(i == index);
            markerColors[i].gameObject.SetActive(i == index);
        }
    }

    public void ChangeButtonCount(int amount)
    {
        // The current count is read back from the label, so int.Parse throws a FormatException if
        // the text is not a plain integer.
        int buttons = int.Parse(ButtonAmount.text);
        buttons += amount;
        ButtonAmount.text = buttons.ToString();
    }
}
