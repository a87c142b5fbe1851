// The start: the game screen of the scene (see PXWScene.cs): its UI under the canvas (HUDs, price
// tags, current price, next patches, the advance panel, overlays, tutorial, chat, in-game menu,
// coin mover) and the 3D world (two boards with their manipulation buttons, the circle of patch
// spots, the timeline with its 54 spaces, tokens, bonus patch spaces and the 7x7 bonus).
using System;
using Assets.Scripts.GameScreen;
using ParticlePlayground;
using UnityEngine;
using UnityEngine.UI;

public static partial class PXWScene
{
    /// <summary>
    /// Looked up by full name in MessageManager's assembly; Assembly.GetType returns null if the
    /// type is renamed or moved, and AddComponent then has no type to add.
    /// </summary>
    private static readonly Type ScreenType = typeof(MessageManager).Assembly.GetType("Assets.Scripts.GameScreen.MainGameScreenManager");

    private static void BuildGameScreen(Transform canvas)
    {
        var go = Obj("GameScreen", canvas);
        var screen = go.AddComponent(ScreenType);
        // HUD slots 0 and 1 become HUD1 and HUD2 and are passed with the profile and map clicks,
        // so their order is the player order.
        var huds = new[] { Hud(go.transform, screen, 0), Hud(go.transform, screen, 1) };
        Set(screen, "playerHuds", huds);
        var priceTags = Obj("PriceTags", go.transform, typeof(PriceTagsManager)).transform;

        var price = Obj("CurrentPrice", go.transform, typeof(zfUGUITweener), typeof(CurrentPriceTagManager)).GetComponent<CurrentPriceTagManager>();
        price.ButtonText = Label("CostButtons", price.transform);
        price.TimeText = Label("CostTime", price.transform);
        price.ButtonAnimator = price.ButtonText.gameObject.AddComponent<Animator>();
        price.TimeAnimator = price.TimeText.gameObject.AddComponent<Animator>();

        var next = Add<NextPiecesManager>("NextPieces", go.transform);
        next.Panel = Obj("NextPiecesPanel", next.transform);
        next.NextPieces = Label("Next", next.Panel.transform);
        next.Panel.SetActive(false);

        // The advance panel: the 2D time token, dragged from AdvanceFrom onto AdvanceTarget.
        var advance = Obj("AdvancePanel", go.transform, typeof(zfUGUITweener), typeof(AdvanceInteractionManager));
        var advancing = advance.GetComponent<AdvanceInteractionManager>();
        Set(advancing, "tweener", advance.GetComponent<zfUGUITweener>());
        // Index 0 is player 1 and index 1 player 2, in both color arrays.
        Set(advancing, "fromColors", new[] { Img("AdvanceP1", advance.transform, "player 1"), Img("AdvanceP2", advance.transform, "player 2") });
        Set(advancing, "toColors", new[] { Img("TargetP1", advance.transform), Img("TargetP2", advance.transform) });
        // Token and AdvanceFrom share the start point (600, 150); the target lies 700 units to the
        // right at the same height, which suits the horizontal drag trigger.
        var from = At(Obj("AdvanceFrom", advance.transform), 600f, 150f);
        // Timeline2DDropHandler on the target is what turns a drop of the token into an advance
        // request.
        var target = At(Obj("AdvanceTarget", advance.transform, typeof(Text), typeof(Timeline2DDropHandler)), 1300f, 150f);
        target.GetComponent<Text>().text = "advance to here";
        // The CanvasGroup is needed by Timeline2DDropHandler, which re-enables its raycasts on
        // drop; the Animator is handed to the circle as the advance hint.
        var token = At(Obj("AdvanceToken", advance.transform, typeof(Text), typeof(CanvasGroup), typeof(Player2DTokenDragHandler), typeof(Animator)), 600f, 150f);
        token.GetComponent<Text>().text = "time token";
        var drag = token.GetComponent<Player2DTokenDragHandler>();
        drag.FromTransform = from.transform;
        drag.ToTransform = target.transform;
        drag.DragTriggerDir = DragTriggerDir.Horizontal;
        Set(advancing, "tokenDragHandler", drag);
        advance.SetActive(false);

        var cancel = Btn("CancelButton", go.transform, "Cancel", null);
        cancel.gameObject.AddComponent<zfUGUITweener>();
        cancel.onClick.AddListener(cancel.gameObject.AddComponent<CancelManager>().Cancel);

        var overlays = Add<GameOverlaysManager>("Overlays", go.transform);
        overlays.TurnOverlay = Obj("TurnOverlay", overlays.transform);
        overlays.TurnText = Label("Turn", overlays.TurnOverlay.transform);
        overlays.TurnPicture = Add<RawImage>("TurnPicture", overlays.TurnOverlay.transform);
        overlays.PhaseOverlay = Obj("PhaseOverlay", overlays.transform);
        overlays.PhaseText = Label("Phase", overlays.PhaseOverlay.transform);
        overlays.TurnOverlay.SetActive(false);
        overlays.PhaseOverlay.SetActive(false);

        var tutorial = Add<TutorialScreenManager>("Tutorial", go.transform);
        tutorial.Panel = Obj("TutorialPanel", tutorial.transform);
        tutorial.StepText = Label("TutorialText", tutorial.Panel.transform);
        tutorial.Progress = Label("TutorialProgress", tutorial.Panel.transform);
        tutorial.NextButton = Btn("NextButton", tutorial.Panel.transform, "Next", tutorial.NextClicked).gameObject;
        tutorial.Panel.SetActive(false);

        var chat = Obj("Chat", go.transform, typeof(zfUGUITweener), typeof(GameChatManager)).GetComponent<GameChatManager>();
        chat.ChatText = Label("ChatText", chat.transform);
        chat.AvailableCharMessageImage = Img("NewChatMessage", chat.transform);
        chat.ChatButton = Btn("ChatButton", chat.transform, "Chat", Calls(screen, "ToggleChat")).gameObject;
        chat.ChatButton.AddComponent<Animator>();
        chat.ChatInput = Add<InputField>("ChatInput", chat.transform);
        Btn("SendChat", chat.transform, "Send", chat.SendClicked);
        Set(screen, "Chat", chat.GetComponent<zfUGUITweener>());
        chat.gameObject.SetActive(false);

        // The in-game menu: open ("Enter") on the screen, closed ("EnterOut") below it.
        var menu = Add<zfUGUITweener>("GameMenu", go.transform);
        // The two transitions differ only in y: 540 and -540, one 1080-unit step apart.
        menu.Transitions.Add(new zfUGUITweener.Transition { Name = "Enter", Position = new Vector3(960f, 540f, 0f) });
        menu.Transitions.Add(new zfUGUITweener.Transition { Name = "EnterOut", Position = new Vector3(960f, -540f, 0f) });
        Btn("MainMenuButton", menu.transform, "Main menu", Calls(screen, "ToMainMenuClicked"));
        Btn("RunningGamesButton", menu.transform, "Online games", Calls(screen, "ToRunningGamesClicked"));
        Btn("SurrenderButton", menu.transform, "Surrender", Calls(screen, "SurrenderClicked"));
        Set(screen, "Menu", menu);
        Btn("GameMenuButton", go.transform, "Menu", Calls(screen, "ToggleMenu"));
        Set(screen, "Blocker", Btn("Blocker", go.transform, "", Calls(screen, "BlockerClicked")).gameObject);

        var replay = Add<ReplayManager>("Replay", go.transform);
        Btn("ReplayButton", replay.transform, "Replay", replay.ControlsClicked);
        replay.Controls = Obj("ReplayControls", replay.transform);
        Btn("ReplayPlay", replay.Controls.transform, "Play", replay.PlayClicked);
        Btn("ReplayPause", replay.Controls.transform, "Pause", replay.Pause);
        Btn("ReplayStep", replay.Controls.transform, "Step", replay.StepClicked);

        var nextGame = Obj("NextGame", go.transform, typeof(zfUGUITweener), typeof(GoToNextGameManager), typeof(Button));
        Set(nextGame.GetComponent<GoToNextGameManager>(), "profilePic", Add<RawImage>("NextGamePicture", nextGame.transform));
        Set(nextGame.GetComponent<GoToNextGameManager>(), "name", Label("NextGameName", nextGame.transform));
        nextGame.GetComponent<Button>().onClick.AddListener(nextGame.GetComponent<GoToNextGameManager>().Clicked);

        var profile = Add<PXWSmallProfile>("SmallProfile", go.transform);
        profile.NameText = Label("ProfileName", profile.transform);
        profile.Picture = Add<RawImage>("ProfilePicture", profile.transform);
        profile.Statistics = Obj("ProfileStatistics", profile.transform);
        foreach (var field in new[] { "ELOText", "GamesWonText", "GamesLostText", "GamesPlayedText" })
        {
            // Each label is named after its field with a Profile prefix, e.g. ProfileELOText.
            Set(profile, field, Label("Profile" + field, profile.Statistics.transform));
        }
        // Rank0 to Rank9, the one of the player's rank shown.
        var ranks = new Image[10];
        for (int i = 0; i < ranks.Length; i++)
        {
            ranks[i] = Img("Rank" + i, profile.Statistics.transform, "rank " + i);
            ranks[i].gameObject.SetActive(false);
        }
        Set(profile, "RankImages", ranks);
        profile.FriendButton = Btn("FriendButton", profile.transform, "Add friend", profile.FriendClicked).gameObject;
        profile.AcceptRejectFriend = Obj("AcceptRejectFriend", profile.transform);
        Btn("AcceptFriendButton", profile.AcceptRejectFriend.transform, "Accept", profile.FriendClicked);
        Btn("RejectFriendButton", profile.AcceptRejectFriend.transform, "Reject", profile.RejectFriendClicked);
        profile.FriendButton.SetActive(false);
        profile.AcceptRejectFriend.SetActive(false);

        // The coin flying between the HUDs and the piggy bank.
        var mover = Add<ButtonMover>("ButtonMover", go.transform);
        var coin = Obj("Coin", null);
        Label("CoinAmount", coin.transform);
        mover.ButtonPrefab = Prefab(coin);
        // Coins fly to the HUD button labels, slot 0 first.
        mover.PlayerCoinTransforms = new[] { Get<Text>(huds[0], "ButtonAmount").transform, Get<Text>(huds[1], "ButtonAmount").transform };
        var piggie = Obj("PiggieBank", go.transform, typeof(zfUGUITweener), typeof(PiggieBankManager));
        piggie.GetComponent<PiggieBankManager>().Piggie3D = Add<zfTransformTweener>("Piggie", null);
        // The world comes last because it needs the screen, the price tag parent and the advance
        // token's Animator built above.
        BuildWorld(screen, priceTags, token.GetComponent<Animator>());
    }

    // A player's HUD (slot 0 is the local player's): picture, buttons, income, score, empty
    // fields, 7x7 bonus and the minimap of the board.
    private static HUDPlayer Hud(Transform parent, Component screen, int slot)
    {
        // Slot 0 yields the name HUD1, slot 1 HUD2; every child name starts with it.
        string n = "HUD" + (slot + 1);
        var hud = Add<HUDPlayer>(n, parent);
        Set(hud, "PlayerImage", Btn(n + "Picture", hud.transform, "", Calls(screen, "SmallProfileClicked", slot)).gameObject.AddComponent<RawImage>());
        Set(hud, "ButtonAmount", Label(n + "Buttons", hud.transform));
        Set(hud, "IncomeAmount", Label(n + "Income", hud.transform));
        Set(hud, "totalScore", Label(n + "Score", hud.transform));
        Set(hud, "fieldScore", Label(n + "Empty", hud.transform));
        Set(hud, "bonusScore", Label(n + "Bonus7x7", hud.transform));
        var map = Btn(n + "Map", hud.transform, "", Calls(screen, "PlayerMapClicked", slot)).gameObject.AddComponent<MinimapController>();
        map.Map = map.GetComponent<Text>();
        hud.Minimap = map;
        hud.MarkerAnimator = Add<Animator>(n + "Marker", hud.transform);
        foreach (var field in new[] { "extendableColors", "mainColors", "markerColors" })
        {
            // Names come out as e.g. HUD1mainColors1 and HUD1mainColors2.
            Set(hud, field, new[] { Img(n + field + "1", hud.transform), Img(n + field + "2", hud.transform) });
        }
        return hud;
    }

    private static void BuildWorld(Component screen, Transform priceTags, Animator advanceHint)
    {
        // Board(0) is built at x = -11 and Board(1) at x = 11.
        var boards = new[] { Board(0), Board(1) };
        Set(screen, "PlayerBoardManagers", boards);
        Set(screen, "Bonus7x7Transforms", new[] { Add<zfTransformTweener>("Bonus7x7P1", null), Add<zfTransformTweener>("Bonus7x7P2", null) });
        Set(screen, "Bonus7x7CenterTransform", Add<zfTransformTweener>("Bonus7x7Center", null));
        Set(screen, "PlaceEffect", Prefab(Obj("PlaceEffect", null, typeof(PlaygroundParticlesC))));

        // The circle: 34 spots on a ring (the 33 patches and the time marker); its front third is
        // in view. Dragging a spot (or a patch sideways) turns it: at its front a spot follows the
        // pointer (a turn is 2 * pi * 20 units of 54 pixels), and it runs on a little when let go.
        var circle = Obj("Circle", null, typeof(Circleplacer));
        circle.transform.position = new Vector3(0f, 0f, 20f);
        var placer = circle.GetComponent<Circleplacer>();
        placer.vertical = false;
        // This count also sets how many PieceSpot objects the loop below creates.
        placer.numPoints = 34;
        placer.radiusX = placer.radiusY = 20f;
        placer.AdditionalRotations = new GameObject[0];
        placer.CounterClockRotations = new GameObject[0];
        // 1 / (2 * pi * 20 * 54): a full turn is about 125.66 units of circumference times 54
        // pixels, about 6786 pixels of drag.
        placer.RotationMultiplicator = 1f / 6786f;
        placer.Dampening = 0.8f;
        var effect = Obj("SpotEffect", null);
        Obj("Effect", effect.transform, typeof(PlaygroundParticlesC));
        Prefab(effect);
        for (int i = 0; i < placer.numPoints; i++)
        {
            var spot = Obj("PieceSpot" + i, circle.transform, typeof(CircleSpot), typeof(CircleRotatorDragHandler)).GetComponent<CircleSpot>();
            Set(spot, "pieceSpotEffectPrefab", effect);
            spot.ButtonMarker = Obj("ButtonMarker", spot.transform);
            spot.PriceTagParent = Obj("PriceTagParent", spot.transform).transform;
        }
        var circleManager = circle.AddComponent<PuzzleCircleManager>();
        circleManager.TimeMarkerPrefab = Prefab(Obj("TimeMarker", null));
        Set(circleManager, "priceTagParent", priceTags);
        Set(circleManager, "priceTagPrefab", PriceTag());
        Set(circleManager, "DarkBlocker", Obj("DarkBlocker", null, typeof(MeshRenderer)));
        circleManager.AdvanceAndEarnAnimator = advanceHint;

        // The timeline: 54 spaces, the two tokens, the five bonus patches and the 7x7 bonus.
        var timeline = Obj("Timeline", null, typeof(zfTransformTweener), typeof(CenterTimelineManager), typeof(TimelineDropHandler));
        timeline.transform.position = new Vector3(0f, 0f, -8.5f);
        var manager = timeline.GetComponent<CenterTimelineManager>();
        var spaces = new Transform[54];
        for (int i = 0; i < spaces.Length; i++)
        {
            spaces[i] = Obj("Space" + i, timeline.transform).transform;
            // Spaces are 0.5 apart from x = -13: space 0 at -13, space 53 at 13.5.
            spaces[i].localPosition = new Vector3(-13f + 0.5f * i, 0f, 0f);
        }
        Set(manager, "timelineSpots", spaces);
        Set(manager, "player1Token", Token("TokenP1", timeline.transform));
        Set(manager, "player2Token", Token("TokenP2", timeline.transform));
        manager.PieceSpaces = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            manager.PieceSpaces[i] = Obj("BonusSpace" + (i + 1), timeline.transform).transform;
            // Bonus patches sit one unit ahead of spaces 26, 32, 38, 44 and 50; the last index
            // stays within the 54 spaces.
            manager.PieceSpaces[i].localPosition = spaces[26 + 6 * i].localPosition + new Vector3(0f, 0f, 1f);
        }
        var incomes = new GameObject[9];
        for (int i = 0; i < incomes.Length; i++)
        {
            incomes[i] = Obj("Income" + (i + 1), timeline.transform, typeof(Animator));
            // Incomes sit one unit behind spaces 5, 11, ..., 53; the ninth lands on the last
            // space, so a tenth would run past the array.
            incomes[i].transform.localPosition = spaces[5 + 6 * i].localPosition + new Vector3(0f, 0f, -1f);
        }
        Set(manager, "buttons", incomes);
        manager.Piece7X7Space = Add<zfTransformTweener>("Bonus7x7Space", timeline.transform).transform;
        // x = 15 lies beyond the last space at 13.5.
        manager.Piece7X7Space.localPosition = new Vector3(15f, 0f, 0f);
        // The 7x7 bonus piece is built without a parent and toggles toward the 7x7 space's
        // tweener.
        manager.Piece7X7 = Box("Bonus7x7", null, Vector3.zero, typeof(InOutToggler));
        manager.Piece7X7.GetComponent<InOutToggler>().Target = manager.Piece7X7Space.GetComponent<zfTransformTweener>();
    }

    // A player's board: the drop target for patches, its bonus and 7x7 places, the two points of
    // its plane and the manipulation buttons (the 9x9 cells "XxY" are made by PlayerBoardManager).
    private static PlayerBoardManager Board(int player)
    {
        // side mirrors the board and its bonus places: -1 for player 0, 1 for player 1.
        float side = player == 0 ? -1f : 1f;
        string n = (player + 1).ToString();
        var board = Obj("Board" + n, null, typeof(zfTransformTweener), typeof(PlayerBoardManager), typeof(PuzzlePieceDropHandler)).GetComponent<PlayerBoardManager>();
        board.transform.position = new Vector3(11f * side, 0f, -3f);
        board.bonusPiecePlace = Obj("BonusPlace" + n, board.transform).transform;
        board.bonusPiecePlace.localPosition = new Vector3(5.5f * side, 0f, 2f);
        board.piece7x7Place = Obj("Bonus7x7Place" + n, board.transform).transform;
        board.piece7x7Place.localPosition = new Vector3(5.5f * side, 0f, -2f);
        var planeA = Obj("PlanePointA", board.transform).transform;
        // The plane points are not mirrored by side; both boards use the same local pair.
        planeA.localPosition = new Vector3(-4f, 0f, 4f);
        var planeB = Obj("PlanePointB", board.transform).transform;
        planeB.localPosition = new Vector3(4f, 0f, 4f);
        Set(board, "planePoints", new[] { planeA, planeB });
        // Buttons lie 2 apart at x = -3, -1, 1, 3 and z = -5, in the same order on both boards.
        board.TurnLeftButton = Manipulation("TurnLeft", board, ManipulationKind.TurnLeft, player, -3f);
        board.TurnRightButton = Manipulation("TurnRight", board, ManipulationKind.TurnRight, player, -1f);
        board.FlipButton = Manipulation("Flip", board, ManipulationKind.Flip, player, 1f);
        board.PlaceButton = Manipulation("Place", board, ManipulationKind.Place, player, 3f);
        return board;
    }

    private static zfTransformTweener Manipulation(string name, PlayerBoardManager board, ManipulationKind kind, int player, float x)
    {
        var button = Box(name, board.transform, new Vector3(x, 0f, -5f), typeof(zfTransformTweener), typeof(ManipulationButton), typeof(Text), typeof(Button));
        var manipulation = button.GetComponent<ManipulationButton>();
        manipulation.Kind = kind;
        manipulation.PlayerNumber = player;
        button.GetComponent<Text>().text = name;
        button.GetComponent<Button>().onClick.AddListener(manipulation.OnClick);
        return button.GetComponent<zfTransformTweener>();
    }

    private static GameObject Token(string name, Transform timeline)
    {
        var token = Box(name, timeline, Vector3.zero, typeof(PlayerTokenDragHandler));
        // The 3D timeline tokens trigger in both directions, unlike the horizontal-only 2D token.
        token.GetComponent<PlayerTokenDragHandler>().DragTriggerDir = DragTriggerDir.Both;
        return token;
    }

    // The price tag prefab: the patch's button cost (on the tag itself, so `screen` shows
    // "PriceTag <id>: <buttons>"), its time cost, and the highlight of the patches in reach.
    private static GameObject PriceTag()
    {
        var tag = Obj("PriceTag", null, typeof(Text), typeof(Follow3dObject), typeof(PriceTag));
        var priceTag = tag.GetComponent<PriceTag>();
        Set(priceTag, "follow3DObject", tag.GetComponent<Follow3dObject>());
        // The Text on the tag itself shows the button cost; the time cost goes on the child label.
        Set(priceTag, "buttonAmount", tag.GetComponent<Text>());
        Set(priceTag, "timeAmount", Label("Time", tag.transform));
        Set(priceTag, "backgroundImage", Img("Background", tag.transform));
        var inReach = Img("InReach", tag.transform, "in reach");
        // The in-reach highlight starts hidden.
        inReach.gameObject.SetActive(false);
        Set(priceTag, "activeBackgroundImage", inReach);
        return Prefab(tag);
    }
}
