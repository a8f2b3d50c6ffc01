// The engine's part of loading the game's three scenes: builds in code the objects, names and
// component fields that the scripts look up and that a scene file would hold, and wires each
// control to the script method it calls. Art and sound are blank placeholders with names.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    /// <summary>
    /// GameHost's constructor calls this before it loads the Initializers scene, so all three
    /// builders are registered with Engine by name before any of them is needed.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(GameConstants.Initializers, Initializers);
        Engine.RegisterScene(GameConstants.MenuSceneName, Menu);
        Engine.RegisterScene(GameConstants.GameSceneName, GameRoom);
    }

    /// <summary>
    /// Position in this array is the player number: the loop in Menu casts the index to
    /// PlayerColor, yards are zones 49 + p, paths and Turn use the same p, and HUD rows, match rows
    /// and sprite lists follow this order.
    /// </summary>
    static readonly string[] Colors = { "Red", "Green", "Blue", "Yellow" };

    static GameObject Node(string name, Transform parent, bool active = true, bool ui = false)
    {
        // UI nodes get a RectTransform so anchoredPosition can be set and printed; the casts in
        // GameRoom and Slider<T> would throw on a node built without ui.
        var g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Passing false keeps the new node's local values, so it starts at its parent's local
        // origin; a null parent leaves it as a scene root, which Find and Screen treat as the top
        // of a path.
        if (parent != null) g.transform.SetParent(parent, false);
        // An inactive node and its whole subtree are left out of GameHost.Screen, and Act answers
        // "not on screen" for it, until a script activates it.
        g.SetActive(active);
        return g;
    }

    static GameObject Panel(string name, Transform parent, bool active = true) { return Node(name, parent, active, true); }

    static T Add<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }

    static Text Label(Transform parent, string name, string text = "")
    {
        // A label with empty text is not listed by Screen, so the blank labels made here stay
        // hidden until a script writes into them.
        var t = Add<Text>(Panel(name, parent));
        t.text = text;
        return t;
    }

    static Image Picture(Transform parent, string name, Sprite sprite = null, bool active = true)
    {
        // Screen lists an image only when it has a sprite, so pictures made without one stay out
        // of the listing until a sprite is assigned.
        var image = Add<Image>(Panel(name, parent, active));
        image.sprite = sprite;
        return image;
    }

    /// <summary>A button whose click calls the target's method with the arguments given.</summary>
    static Button Btn(Transform parent, string name, Object target, string method, params object[] args)
    {
        // The listener stores the method name and its arguments and is added to the button's
        // onClick.
        var b = Add<Button>(Panel(name, parent));
        b.onClick.AddPersistentListener(target, method, args);
        return b;
    }

    /// <summary>
    /// Sprites are blank and carry only a name; Screen prints that name, so a picture shows up as,
    /// say, "image ...: Waiting".
    /// </summary>
    static Sprite Art(string name) { return new Sprite { name = name }; }
    static List<Sprite> Arts(params string[] names) { return names.Select(Art).ToList(); }
    static AudioSource Sound(GameObject g) { return Add<AudioSource>(g); }

    static void Initializers()
    {
        // The inactive root keeps the pawn and cowry templates out of Screen, and
        // DontDestroyOnLoad keeps them for the market lists filled below.
        var holder = Node("Prefabs", null, false);
        Object.DontDestroyOnLoad(holder);
        var pawn = Add<Pawn>(Node("Pawn", holder.transform));
        Add<Animator>(pawn.gameObject);
        pawn.Model = Node("Model", pawn.transform);
        Add<MeshFilter>(pawn.Model).sharedMesh = new Mesh { name = "PawnMesh", vertexCount = 96 };
        Add<MeshRenderer>(pawn.Model).sharedMaterial = new Material { name = "Pawn" };
        // Screen adds "can move" for a pawn only while its Pointer is active, so every pawn built
        // from this template starts without it.
        pawn.Pointer = Node("Pointer", pawn.transform, false);
        pawn.Shadow = Node("Shadow", pawn.transform, false);
        pawn.Tints = new List<Color> { Color.red, Color.green, Color.blue, new Color(0.56f, 0f, 1f) };
        pawn.JumpSound = new AudioClip { name = "PawnJump" };
        // Any object with a Rigidbody is listed by Screen as a shell, face down when its up vector
        // points below the horizon (t.up.y < 0).
        var cowry = Node("Cowry", holder.transform);
        Add<Rigidbody>(cowry);
        Add<MeshRenderer>(cowry).sharedMaterial = new Material { name = "Cowry" };

        // All managers share one root object; TAPIManager.Instance falls back to a scene search,
        // so it finds this component even if the services start before its Awake runs.
        var root = Node("Initializers", null);
        var manager = Add<TGameManager>(root);
        var api = manager.API = Add<TAPIManager>(root);
        api.FBook = Add<TFacebook>(root);
        api.GooglePlay = Add<TGooglePlay>(root);
        api.AdmobAds = Add<TAdmob>(root);
        api.Analytics = Add<TAnalytics>(root);
        manager.Profile = Add<TProfileData>(root);
        manager.LAN = Add<TLANManager>(root);
        Add<LANDiscovery>(root);
        Sound(root);
        manager.sfxPlayer = Add<SFXPlayer>(root);
        // The sound player gets one entry per listed name, each pairing that name with a clip of
        // the same name.
        foreach (var clip in new[] { GameConstants.PawnJumpSoundName, GameConstants.PawnKillKickSoundName, GameConstants.PawnDeadSoundName,
            GameConstants.CowriesSoundName, GameConstants.ExtraTurnSoundName, GameConstants.ButtonClick01, "GameSelection" })
            manager.sfxPlayer.clips.Add(new AudioClipItem { Name = clip, clip = new AudioClip { name = clip } });
        var market = Add<TAssetMarket>(root);
        market.PawnModels.Add(pawn.gameObject);
        market.CowryModels.Add(cowry);
        market.Emojis = Arts("Smile", "Laugh", "Wink", "Angry", "Cry", "ThumbsUp");

        // The shared canvas holds help, credits, settings and rating windows, all built inactive;
        // a Close button calls the show method with false, and menu or HUD buttons elsewhere open
        // them.
        var canvas = Panel("CommonCanvas", null);
        Add<DontDestroy>(canvas);
        var toast = Add<TToast>(canvas);
        toast.ToastObject = Panel("Toast", canvas.transform, false);
        toast.ToastText = Label(toast.ToastObject.transform, "Text");
        var common = Add<CommonUIManager>(canvas);
        common.HelpPage = Panel("Help", canvas.transform, false);
        Label(common.HelpPage.transform, "Text", "Throw the four cowries; 1 to 4 shells face down move that many squares, none down moves 8. A 4 or an 8 lets a pawn leave the yard and gives another throw. Landing on an opponent outside a safe square sends it home and gives another throw. Bring all four pawns to the centre.");
        Btn(common.HelpPage.transform, "Close", common, "ShowHelpPage", false);
        common.CreditPage = Panel("Credits", canvas.transform, false);
        Label(common.CreditPage.transform, "Text", "Credits");
        Btn(common.CreditPage.transform, "Close", common, "ShowCreditPage", false);
        common.SettingsWindow = Panel("Settings", canvas.transform, false);
        common.MusicSlider = Add<Slider>(Panel("Music", common.SettingsWindow.transform));
        // The slider object is the stored argument, so the volume handler is given the slider that
        // changed.
        common.MusicSlider.onValueChanged.AddPersistentListener(common, "OnMusicVolumeChange", common.MusicSlider);
        common.SFXSlider = Add<Slider>(Panel("Sound", common.SettingsWindow.transform));
        common.SFXSlider.onValueChanged.AddPersistentListener(common, "OnSFXVolumeChange", common.SFXSlider);
        Btn(common.SettingsWindow.transform, "Rate", common, "ShowRatingWindow", true);
        Btn(common.SettingsWindow.transform, "Close", common, "ShowSettingsWindow", false);
        common.RatingWindow = Panel("Rating", canvas.transform, false);
        Btn(common.RatingWindow.transform, "Rate", common, "OnRateGame");
        Btn(common.RatingWindow.transform, "Close", common, "ShowRatingWindow", false);
    }

    /// <summary>
    /// Pages and windows are built inactive and listed in menu.pages or menu.windows; ShowPage,
    /// ShowWindow and HideWindow are given names that equal each one's uiName.
    /// </summary>
    static void Menu()
    {
        var canvas = Panel("MenuCanvas", null);
        var menu = Add<MenuManager>(canvas);
        menu.HumanIcon = Art("Human");
        menu.AiIcon = Art("AI");
        menu.Music = Sound(Node("Music", canvas.transform));
        var t = canvas.transform;

        var main = Page<MenuPage>(menu, t, "MainPage");
        MenuBtn(menu, main, "Play", menu, "OnPlayButton");
        // The window name passed here is only a string, so its window being built further down in
        // this method does no harm.
        MenuBtn(menu, main, "GooglePlay", menu, "OnGooglePlayServices", "GooglePlayWindow");
        MenuBtn(menu, main, "Facebook", menu, "OnFacebookServices", "FacebookWindow");
        MenuBtn(menu, main, "Help", menu, "OnHelpPage", true);
        MenuBtn(menu, main, "Credits", menu, "OnCreditPage", true);
        MenuBtn(menu, main, "Settings", menu, "OnSettingsButton", true);
        MenuBtn(menu, main, "Interface", menu, "OnInterfaceDownload");
        MenuBtn(menu, main, "Exit", menu, "ShowWindow", "ExitWindow");

        var lobby = Page<LobbyPage>(menu, t, "LobbyPage");
        var lt = lobby.transform;
        lobby.startButton = MenuBtn(menu, lobby, "Start", lobby, "OnStartGame");
        lobby.changeNameButton = MenuBtn(menu, lobby, "ChangeName", lobby, "OnChangeButton");
        lobby.joinGameButton = MenuBtn(menu, lobby, "Join", lobby, "OnJoinGameButton");
        // This button gets three listeners: the click sound, the lobby's back handler, then
        // ShowPage("MainPage").
        MenuBtn(menu, lobby, "Back", lobby, "OnBackButton").onClick.AddPersistentListener(menu, "ShowPage", "MainPage");
        // Screen prints this dropdown's value with "(LAN)" when it is 1 and "(one device)" for any
        // other value.
        lobby.GameSelection = Add<Dropdown>(Panel("Mode", lt));
        lobby.GameSelection.onValueChanged.AddPersistentListener(lobby, "OnGameSelection");
        var players = Panel("Players", lt);
        // One panel per color; the index also gives the PlayerColor and the player's default name
        // from GameSettings.
        for (int i = 0; i < 4; i++)
        {
            var ui = Add<PlayerUI>(Panel(Colors[i], players.transform));
            ui.playerColor = (PlayerColor)i;
            ui.playerName = GameSettings.GetPlayerName(ui.playerColor);
            ui.PlayerNameText = Label(ui.transform, "Name");
            ui.PlayerTypeImage = Picture(ui.transform, "Type");
            ui.WaitingImage = Picture(ui.transform, "Waiting", Art("Waiting"), false);
            ui.SwapPlayerButton = MenuBtn(menu, ui, "Swap", ui, "SwapPlayerType");
            ui.RemoveButton = Add<Button>(Panel("Remove", ui.transform));
            ui.playerActiveToggle = Add<Toggle>(Panel("Active", ui.transform));
            // The stored call gets no argument of its own.
            ui.playerActiveToggle.onValueChanged.AddPersistentListener(ui, "ActivatePlayer");
            lobby.playerUIs.Add(ui);
        }
        // The search window starts hidden; "List" is the templateRoot, and the Template row sits
        // beside it, inactive, so it is never listed on screen.
        var list = Panel("ServerList", lt, false);
        var servers = Add<ServerListWindow>(list);
        servers.uiName = "ServerList";
        lobby.serverSearchListWindow = servers;
        servers.SearchDisplay = Label(list.transform, "Searching", "Searching for games...").gameObject;
        servers.templateRoot = Panel("List", list.transform).transform;
        var row = Add<ServerListItem>(Panel("Template", list.transform, false));
        row.lobbyPage = lobby;
        row.serverName = Label(row.transform, "Name");
        // The button sits on the row object itself, so clicking the row's path clicks the server
        // entry.
        row.serverButton = Add<Button>(row.gameObject);
        row.serverButton.onClick.AddPersistentListener(row, "OnButtonClick");
        servers.Template = row.gameObject;
        MenuBtn(menu, servers, "Close", lobby, "OnCloseServerListWindow");

        var saved = Window(menu, t, "SavedGamePrompt", "Continue the saved game?");
        MenuBtn(menu, saved, "Load", menu, "OnLoadSavedGame");
        // New hides the prompt and then opens the lobby, in that order.
        MenuBtn(menu, saved, "New", menu, "HideWindow", "SavedGamePrompt").onClick.AddPersistentListener(menu, "ShowPage", "LobbyPage");
        var signIn = Window(menu, t, "SignInPrompt", "Sign in to Google Play Games?");
        MenuBtn(menu, signIn, "SignIn", menu, "OnSignin").onClick.AddPersistentListener(menu, "HideWindow", "SignInPrompt");
        MenuBtn(menu, signIn, "Close", menu, "HideWindow", "SignInPrompt");
        var play = Window(menu, t, "GooglePlayWindow", "Google Play Games");
        MenuBtn(menu, play, "Achievements", menu, "OnAchievements");
        MenuBtn(menu, play, "Leaderboards", menu, "OnLeaderBoards");
        MenuBtn(menu, play, "SignOut", menu, "OnsignOut").onClick.AddPersistentListener(menu, "HideWindow", "GooglePlayWindow");
        MenuBtn(menu, play, "Close", menu, "HideWindow", "GooglePlayWindow");
        var facebook = Window(menu, t, "FacebookWindow", "Facebook");
        MenuBtn(menu, facebook, "Like", menu, "OnLikeAppPage");
        MenuBtn(menu, facebook, "Share", menu, "OnShareGame");
        MenuBtn(menu, facebook, "Invite", menu, "OnInvitePeople");
        MenuBtn(menu, facebook, "Close", menu, "HideWindow", "FacebookWindow");
        var exit = Window(menu, t, "ExitWindow", "Quit the game?");
        MenuBtn(menu, exit, "Yes", menu, "ExitApplication");
        MenuBtn(menu, exit, "No", menu, "HideWindow", "ExitWindow");

        // GameHost.Type only writes into an active InputField, so text can be typed here only
        // after the dialog is shown.
        var dialog = menu.inputDialog = Add<InputDialog>(Panel("InputDialog", t, false));
        dialog.titleText = Label(dialog.transform, "Title");
        dialog.input = Add<InputField>(Panel("Input", dialog.transform));
        MenuBtn(menu, dialog, "OK", dialog, "OnOKButton");
        MenuBtn(menu, dialog, "Cancel", dialog, "Close");
    }

    static T Page<T>(MenuManager menu, Transform parent, string name) where T : GameUI
    {
        // Pages start inactive; uiName equals the object name, which is how the menu's show
        // methods find them.
        var page = Add<T>(Panel(name, parent, false));
        page.uiName = name;
        menu.pages.Add(page);
        return page;
    }

    static MenuPage Window(MenuManager menu, Transform parent, string name, string title)
    {
        // A window is a MenuPage with a Title label, kept in menu.windows rather than menu.pages.
        var window = Add<MenuPage>(Panel(name, parent, false));
        window.uiName = name;
        Label(window.transform, "Title", title);
        menu.windows.Add(window);
        return window;
    }

    /// <summary>A menu button: each plays the click sound, then calls its handler.</summary>
    static Button MenuBtn(MenuManager menu, Component parent, string name, Object target, string method, params object[] args)
    {
        // The first listener has no arguments and is the shared click sound; the handler is added
        // after it.
        var b = Btn(parent.transform, name, menu, "OnAnyButtonClick");
        b.onClick.AddPersistentListener(target, method, args);
        return b;
    }

    static void GameRoom()
    {
        var board = Node("Board", null).transform;
        // Zones 0 to 48 form a 7 by 7 grid and zones 49 to 52 are the four yards, in Colors order.
        var zones = new Zone[53];
        for (int i = 0; i < 53; i++)
        {
            var z = zones[i] = Add<Zone>(Node(i < 49 ? "Square" + i : Colors[i - 49] + "Yard", board));
            z.index = i;
            z.Pawns = new List<Pawn>();
            // Grid square i sits at x = i % 7 − 3, z = i / 7 − 3; square 24 gives (0, 0, 0), the
            // centre, and square 3 gives (0, 0, −3). Yards sit five units out, Red's at (0, 0, −5)
            // and Green's at (5, 0, 0).
            z.transform.localPosition = i < 49 ? new Vector3(i % 7 - 3, 0, i / 7 - 3) : Turn(i - 49, 0, -5);
            // Squares 3, 21, 27 and 45 are the middles of the four outer edges, where each
            // player's path begins; with the yards and the centre square 24, they are the zones
            // flagged IsSafeZone.
            z.IsSafeZone = i >= 49 || i == 3 || i == 21 || i == 27 || i == 45 || i == 24;
            z.IsEndZone = i == 24;
        }
        for (int p = 0; p < 4; p++)
        {
            var path = Add<PlayerPath>(Node("__" + Colors[p] + "Path__", null));
            path.Name = Colors[p];
            path.Path = Node("Line", path.transform, false);
            // Points[0] is the player's own yard, followed by the 49 squares of RedPath turned to
            // that side, so each path has 50 points.
            path.Points.Add(zones[49 + p].transform);
            foreach (int square in RedPath)
            {
                var at = Turn(p, square % 7 - 3, square / 7 - 3);
                // Turning keeps coordinates whole and within −3 to 3, so the grid index comes back
                // exactly. For Green, Red's square 4 is (1, −3); Turn gives (3, 0, 1), and (1 + 3)
                // * 7 + (3 + 3) = 34.
                path.Points.Add(zones[(int)(at.z + 3) * 7 + (int)(at.x + 3)].transform);
            }
            var loc = Node("__CowryLoc" + Colors[p] + "__", null).transform;
            // Each player's throw spot is six units out on its own side and three up; Red's is (0,
            // 3, −6). The yaw values follow the same quarter turns as Turn.
            loc.position = Turn(p, 0, -6) + new Vector3(0, 3, 0);
            loc.rotation = Quaternion.Euler(0, new[] { 0, -90, 180, 90 }[p], 0);
        }
        var floor = Node("Floor", null);
        Add<MeshRenderer>(floor).sharedMaterial = new Material { name = "Floor", color = Color.red };
        Add<FloorColorMB>(floor);
        var light = Add<Light>(Node("Directional Light", null));
        var camera = Add<TCamera>(Node("Main Camera", null));
        camera.Target = board;
        camera.CamMode = TCamera.CameraMode.UserMode;
        // The camera is pitched 45 degrees down and has the board as its target.
        camera.transform.rotation = Quaternion.Euler(45, 0, 0);

        var hud = Add<HudManager>(Panel("HudManager", null));
        var h = hud.transform;
        hud.Colors = Arts(Colors);
        hud.HumanIcon = Art("Human");
        hud.AIIcon = Art("AI");
        hud.Music = Sound(Node("Music", h));
        hud.Maincam = camera.gameObject;
        hud.Killcam = Node("Kill Camera", null, false);
        hud.SafeScreen = Panel("SafeScreen", h, false);
        hud.HelpImages = Panel("HelpImages", h, false);

        hud.ThrowUI = Add<ThrowButton>(Panel("ThrowButton", h));
        Add<Image>(hud.ThrowUI.gameObject);
        Add<Button>(hud.ThrowUI.gameObject).onClick.AddPersistentListener(hud, "OnThrowButton");
        hud.ThrowUI.Colors = Arts(Colors);
        ((RectTransform)hud.ThrowUI.transform).anchoredPosition = new Vector2(0, hud.ThrowUI.ExitPosition);
        hud.ExtraTurnHud = Slider<ExtraTurn>(h, "ExtraTurn");
        hud.ExtraTurnHud.Colors = Arts(Colors);
        hud.WhosTurnHud = Slider<WhosTurn>(h, "WhosTurn");
        hud.WhosTurnHud.Colors = Arts(Colors);
        hud.WhosTurnHud.MessageText = Label(hud.WhosTurnHud.transform, "Message");
        var result = Add<ResultNumber>(Panel("ResultNumber", h));
        Add<Animation>(result.gameObject);
        // The number image starts disabled, so Screen skips it until a result is shown; the
        // Numbers sprites cover the throw values 1 to 4 and 8.
        result.ResultNumberImg = Picture(result.transform, "Number");
        result.ResultNumberImg.enabled = false;
        result.Numbers = Arts("1", "2", "3", "4", "8");
        result.ResultInfoTextFor4 = Label(result.transform, "Info4", "4: you may bring a pawn out and throw again").gameObject;
        result.ResultInfoTextFor4.SetActive(false);
        result.ResultInfoTextFor8 = Label(result.transform, "Info8", "8: you may bring a pawn out and throw again").gameObject;
        result.ResultInfoTextFor8.SetActive(false);
        hud.SelectAPawnObject = Label(h, "SelectAPawn", "Select a pawn").gameObject;
        hud.SelectAPawnObject.SetActive(false);

        var huds = Panel("PlayerHUDs", h).transform;
        for (int i = 0; i < 4; i++)
        {
            // Player HUDs start inactive and are added to PlayerHuds in Colors order.
            var ph = Add<TPlayerHUD>(Panel(Colors[i], huds, false));
            ph.anim = Add<Animator>(ph.gameObject);
            ph.playerPicture = Picture(ph.transform, "Picture");
            ph.NameText = Label(ph.transform, "Name");
            ph.ScoreText = Label(ph.transform, "Score", "0");
            ph.Emoji = Picture(ph.transform, "Emoji");
            ph.EmojiAnim = Add<Animator>(ph.Emoji.gameObject);
            Btn(ph.transform, "Path", ph, "OnShowPath");
            hud.PlayerHuds.Add(ph);
        }

        hud.PlayerFinishedPanel = Panel("PlayerFinishedPanel", h, false);
        hud.FinishedPlayerImage = Picture(hud.PlayerFinishedPanel.transform, "Color");
        hud.FinishedPlayerText = Label(hud.PlayerFinishedPanel.transform, "Text");
        Btn(hud.PlayerFinishedPanel.transform, "Continue", hud, "OnContinueGame");
        Btn(hud.PlayerFinishedPanel.transform, "End", hud, "OnEndGame");
        // The end button starts hidden and shares OnEndGame with the finished panel's End button.
        hud.EndGameButton = Btn(h, "EndGameButton", hud, "OnEndGame").gameObject;
        hud.EndGameButton.SetActive(false);

        hud.GameFinishedPanel = Panel("GameFinishedPanel", h, false);
        var g = hud.GameFinishedPanel.transform;
        var match = hud.matchBoard = Add<MatchBoard>(Panel("MatchBoard", g));
        match.Rank = Arts("Rank1", "Rank2", "Rank3", "Rank4");
        var rows = new List<GameObject>();
        // Each match row has Rank, NickName and Score labels, all blank until filled, and rows[0]
        // to rows[3] follow Colors order.
        foreach (var color in Colors)
        {
            var r = Panel(color, match.transform);
            Label(r.transform, "Rank");
            Label(r.transform, "NickName");
            Label(r.transform, "Score");
            rows.Add(r);
        }
        match.Red = rows[0];
        match.Green = rows[1];
        match.Blue = rows[2];
        match.Yellow = rows[3];
        match.ReplayButton = Btn(g, "Replay", hud, "OnReplay").gameObject;
        Btn(g, "Menu", hud, "OnMenu");

        hud.SigninPrompt = Panel("SigninPrompt", h, false);
        Label(hud.SigninPrompt.transform, "Text", "Sign in to keep your achievements");
        Btn(hud.SigninPrompt.transform, "SignIn", hud, "OnSignIn");
        Btn(hud.SigninPrompt.transform, "Close", hud, "OnCloseSigninPrompt");
        hud.UnluckyWindow = Panel("UnluckyWindow", h, false);
        Label(hud.UnluckyWindow.transform, "Text", "No luck! Release a pawn for 2 silver cowries, or watch a video.");
        hud.UnluckyWindowBalance = Label(hud.UnluckyWindow.transform, "Balance");
        Btn(hud.UnluckyWindow.transform, "Release", hud, "OnReleasePawnWithSC");
        Btn(hud.UnluckyWindow.transform, "Video", hud, "OnShowRewardVideo");
        Btn(hud.UnluckyWindow.transform, "Close", hud, "OnCloseUnluckyWindow");
        hud.ExitWindow = Panel("ExitWindow", h, false);
        Btn(hud.ExitWindow.transform, "Yes", hud, "ExitApplication");
        Btn(hud.ExitWindow.transform, "Menu", hud, "OnMenu");
        Btn(hud.ExitWindow.transform, "No", hud, "ShowExitWindow", false);
        hud.ServerDisconnectedWindow = Panel("ServerDisconnectedWindow", h, false);
        Label(hud.ServerDisconnectedWindow.transform, "Text", "The server is gone.");
        Btn(hud.ServerDisconnectedWindow.transform, "ContinueWithAI", hud, "ContinueWithAI");
        Btn(hud.ServerDisconnectedWindow.transform, "Reconnect", hud, "ReconnectToServer");
        hud.EmojiWindow = Panel("EmojiWindow", h, false);
        // Each of the six buttons passes its index 0 to 5, one per sprite in market.Emojis.
        for (int i = 0; i < 6; i++) Btn(hud.EmojiWindow.transform, "Emoji" + i, hud, "OnEmojiClick", i);
        Btn(hud.EmojiWindow.transform, "Close", hud, "ShowEmojiWindow", false);
        hud.ChatButton = Btn(h, "ChatButton", hud, "ShowEmojiWindow", true).gameObject;
        Btn(h, "Exit", hud, "ShowExitWindow", true);
        Btn(h, "Settings", hud, "OnSettingsButton", true);
        Btn(h, "Help", hud, "OnCloseHelpImages", true);
        Btn(h, "Rate", hud, "AppreciateUs");

        // The celebration gets the scene light, an inactive particle effect and its own sound
        // source.
        var liberation = hud.liberation = Add<LiberationCelebration>(Node("Liberation", null));
        liberation.sceneLight = light;
        liberation.Effect = Add<ParticleSystem>(Node("Effect", liberation.transform, false));
        liberation.sfx = Sound(liberation.gameObject);
    }

    static T Slider<T>(Transform parent, string name) where T : HudSlider
    {
        // Sliders start at StartPosition (800, 0) and have EndPosition (−800, 0); the
        // RectTransform cast below needs the Panel node.
        var s = Add<T>(Panel(name, parent));
        Add<Image>(s.gameObject);
        s.StartPosition = new Vector2(800, 0);
        s.EndPosition = new Vector2(-800, 0);
        ((RectTransform)s.transform).anchoredPosition = s.StartPosition;
        return s;
    }

    /// <summary>Red's squares after its yard: the outer ring from its start, the middle ring, the inner ring, the centre.</summary>
    static readonly int[] RedPath =
    {
        3, 4, 5, 6, 13, 20, 27, 34, 41, 48, 47, 46, 45, 44, 43, 42, 35, 28, 21, 14, 7, 0, 1, 2,
        9, 8, 15, 22, 29, 36, 37, 38, 39, 40, 33, 26, 19, 12, 11, 10,
        17, 18, 25, 32, 31, 30, 23, 16,
        24
    };

    /// <summary>A board point (x, z from the centre) on Red's side, turned to the given player's side.</summary>
    static Vector3 Turn(int player, float x, float z)
    {
        // Each case is a further quarter turn of Red's side; Red's start (0, −3) becomes (3, 0)
        // for player 1, (0, 3) for 2 and (−3, 0) for 3, that is squares 27, 45 and 21. Any other
        // player number is left unturned.
        switch (player)
        {
            case 1: return new Vector3(-z, 0, x);
            case 2: return new Vector3(-x, 0, -z);
            case 3: return new Vector3(z, 0, -x);
            default: return new Vector3(x, 0, z);
        }
    }
}
