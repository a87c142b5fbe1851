using UnityEngine;
using Promises;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.PXW.Controller;
using garvoVo.Logic.PXW.Model;

/// <summary>
/// One of the turn-left, turn-right, flip and place buttons on a player's board (the scene's
/// Button.onClick calls OnClick). A turn or flip changes the model piece and its PieceHandler
/// together, as the twist gesture and the keys do, and then shows the place button only where the
/// piece fits. Place sends the placement of the piece where it lies on the board: a patch taken
/// from the circle is bought and placed in one go, a bonus patch or an already bought one is only
/// placed.
/// </summary>
public class ManipulationButton : MonoBehaviour
{
    /// <summary>
    /// Set while a turn or flip animates, by these buttons, the keys and the twist gesture alike,
    /// so only one manipulation runs at a time and no piece is lifted meanwhile.
    /// </summary>
    public static bool Manipulating;

    public ManipulationKind Kind;

    /// <summary>
    /// The board this button belongs to: 0 for player one, 1 for player two.
    /// </summary>
    public int PlayerNumber;

    public void OnClick()
    {
        // PlayerBoardManager disables the collider together with the exit transition, so a hidden
        // button does nothing.
        var buttonCollider = GetComponent<BoxCollider>();
        if (Manipulating || (buttonCollider != null && !buttonCollider.enabled))
        {
            return;
        }
        var screen = MainGameScreenManager.Instance;
        var gamedata = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData();
        if (gamedata == null || !gamedata.Data.AllPieces.ContainsKey(screen.PieceToPlace))
        {
            return;
        }
        var piece = gamedata.Data.AllPieces[screen.PieceToPlace];
        var pieceGO = PuzzleCircleManager.Instance.PuzzlePieces[piece.ID];
        var handler = pieceGO.GetComponent<PieceHandler>();

        if (Kind == ManipulationKind.Place)
        {
            Place(screen, gamedata.Data, piece, pieceGO);
            return;
        }

        // The model changes first; the check afterwards reads the changed model.
        Manipulating = true;
        Promise animation;
        if (Kind == ManipulationKind.TurnRight)
        {
            PieceController.TurnClockwise(piece);
            animation = handler.TurnClockwise();
        }
        else if (Kind == ManipulationKind.TurnLeft)
        {
            PieceController.TurnCounterClockwise(piece);
            animation = handler.TurnCounterClockwise();
        }
        else
        {
            // The flip axis comes from the pose being flipped, as in MainGameScreenManager.Update.
            var orientation = piece.Orientation;
            PieceController.Flip(piece);
            animation = handler.Flip(orientation % 2 == 1);
        }
        animation.Done(() =>
        {
            CheckAndUpdateUI(pieceGO, PlayerNumber, piece);
            Manipulating = false;
        });
    }

    /// <summary>
    /// Shows the place button of the player's board when the piece, in its current pose, fits on
    /// the board cell it lies on, and hides it otherwise.
    /// </summary>
    public static void CheckAndUpdateUI(GameObject pieceGO, int playernumber, Piece piece)
    {
        var placeButton = MainGameScreenManager.Instance.PlayerBoardManagers[playernumber].PlaceButton;
        if (CellIfFits(pieceGO, piece) != null)
        {
            placeButton.StartTransition("Enter", null, true);
        }
        else
        {
            placeButton.StartTransition("Exit", null);
        }
    }

    /// <summary>
    /// The board cell the piece lies on, when the current player may place it there in its current
    /// pose; null when it lies elsewhere or does not fit.
    /// </summary>
    private static BoardPieceCollider CellIfFits(GameObject pieceGO, Piece piece)
    {
        var parent = pieceGO.transform.parent;
        var cell = parent != null ? parent.GetComponent<BoardPieceCollider>() : null;
        if (cell == null)
        {
            return null;
        }
        var game = GameHolderBase<PXWGame, PXWPlayer, PXWStatistics>.Instance.GetCurrentGameData().Data;
        var fits = BoardController.PlacePiece(game, game.CurrentPlayer, piece, new Coordinate { X = cell.X, Y = cell.Y }, true, MessageManager.Instance, AchievementsManager.Instance);
        return fits ? cell : null;
    }

    private void Place(MainGameScreenManager screen, PXWGame game, Piece piece, GameObject pieceGO)
    {
        var cell = CellIfFits(pieceGO, piece);
        if (cell == null)
        {
            return;
        }
        // Nothing may change the piece or be pressed again while the placement is on its way.
        screen.PlayerBoardManagers[PlayerNumber].ExitAllButtons();
        screen.DisableGestures();
        PuzzleCircleManager.Instance.ClearDragging();

        var playerId = game.CurrentPlayer;
        var coordinate = new Coordinate { X = cell.X, Y = cell.Y };
        // A patch dragged straight from the circle is not bought yet (the rules expect no piece or
        // another one). It is bought and placed in one go: the purchase's placement interaction
        // then resolves without zooming, and the placed piece is shown without its effect.
        if (game.PieceToPlace != piece.ID)
        {
            screen.AllInOneAction = true;
            MessageManager.Instance.RequestBuyPiece(playerId, piece.ID);
        }
        MessageManager.Instance.RequestPlacePiece(playerId, piece.ID, piece.Orientation, piece.Flipped, coordinate, AchievementsManager.Instance);
    }
}

/// <summary>
/// What a ManipulationButton does.
/// </summary>
public enum ManipulationKind
{
    TurnLeft,
    TurnRight,
    Flip,
    Place
}
