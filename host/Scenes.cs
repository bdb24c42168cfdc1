// The start's part of Unity: the Loading and Game scenes, built as the editor's scene files would
// have them, with plain inspector values.
using System;
using System.Collections.Generic;
using com.ootii.Cameras;
using com.ootii.Input;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Builds the Loading and Game scenes in code. Each helper creates a GameObject, adds components,
/// sets fields and returns the result, so calls can nest and every reference a component needs is
/// wired directly, not found by search.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Floor heights on the world y axis. Each floor Box is centred at height minus 0.5 with a
    /// thickness of 1, so its top face lies exactly on the height. For Floor1 the box spans y 59 to
    /// 60. The same values place the elevator level points and fast-travel points.
    /// </summary>
    public const float Floor1 = 60, Floor2 = 75, Floor3 = 90;
    /// <summary>
    /// Sizes the four parallel RoomsMission arrays and drives the room loop, where index i becomes
    /// room number 101 + i.
    /// </summary>
    public const int RoomCount = 4;
    /// <summary>
    /// Layer given to trigger volumes, the player, the camera rig and the camera object. Solid
    /// boxes stay on layer 0.
    /// </summary>
    const int TriggerLayer = 2;

    /// <summary>
    /// Maps scene names to builders. The name "Game" must match the SceneName given to LoadPage in
    /// BuildLoading, or that scene cannot be found.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Loading", BuildLoading);
        Engine.RegisterScene("Game", BuildGame);
    }

    /// <summary>
    /// The label and both components share one Text instance, which is set on TextScrumble.AnimText
    /// and on LoadPage.m_Text.
    /// </summary>
    static void BuildLoading()
    {
        var canvas = Obj("LoadingCanvas");
        Text text = Label("LoadingText", canvas, "LOADING");
        var scrumble = Add<TextScrumble>(canvas);
        // Each variant has seven characters, the same length as the label's initial "LOADING".
        scrumble.MyText = new[] { "L0ADING", "LOAD1NG", "LOADIN6" };
        scrumble.AnimText = text;
        var page = Add<LoadPage>(canvas);
        page.textScrumble = scrumble;
        // Must equal the name registered for BuildGame in Register.
        page.SceneName = "Game";
        page.m_Text = text;
    }

    // Helpers ---------------------------------------------------------------------------------
    static GameObject Obj(string name, GameObject parent = null, Vector3? local = null, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false to SetParent keeps the local values rather than the world ones, so the
        // localPosition set next is relative to the parent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        // With no local offset, the object sits at its parent's origin, or at the world origin if
        // it has no parent.
        go.transform.localPosition = local ?? Vector3.zero;
        // Active state is applied last, so objects built with active false exist in the hierarchy
        // but start hidden.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        // The Text sits on its own child object under parent, which lets callers hide a label
        // without hiding its parent.
        var t = Add<Text>(Obj(name, parent, null, active));
        t.text = text;
        return t;
    }

    static Image Picture(string name, GameObject parent, bool active = true) => Add<Image>(Obj(name, parent, null, active));

    static T Ui<T>(string name, GameObject parent) where T : Component => Add<T>(Obj(name, parent));

    /// <summary>A solid world object on layer 0 with a box collider and a renderer.</summary>
    static GameObject Box(string name, Vector3 position, Vector3 size, GameObject parent = null)
    {
        var go = Obj(name, parent);
        // Position is set in world space after parenting. A box under a moved parent, such as the
        // elevator panels, lands where it is asked, whatever the parent's offset.
        go.transform.position = position;
        // The collider size is the full extent of the box, not half of it.
        Add<BoxCollider>(go).size = size;
        Add<Renderer>(go);
        return go;
    }

    static GameObject Trigger(string name, Vector3 position, Vector3 size)
    {
        // Triggers are never parented and carry no renderer. Their collider is marked isTrigger on
        // layer 2.
        var go = Obj(name);
        go.layer = TriggerLayer;
        go.transform.position = position;
        var box = Add<BoxCollider>(go);
        box.size = size;
        box.isTrigger = true;
        return go;
    }

    static GameId Id(GameObject go, GameId.IdType type)
    {
        // Every interactable gets its GameId here. The returned id lets callers set type-specific
        // fields such as Item, Point or FloorNomber.
        var id = Add<GameId>(go);
        id.GameIdType = type;
        return id;
    }

    /// <summary>A spot on the ring around the spawn point: yaw in degrees (0 is +z), radius, height.</summary>
    static Vector3 Ring(float yaw, float radius, float height)
    {
        // Degrees are converted to radians. With sin on x and cos on z, yaw 0 points along +z. For
        // example, Ring(90, 5, 60) gives r = π/2 and returns (5, 60, 0). Ring(-30, 5, 60) returns
        // about (-2.5, 60, 4.33). The centre is world x = 0, z = 0, where the player spawns.
        float r = yaw * (MathF.PI / 180);
        return new Vector3(MathF.Sin(r) * radius, height, MathF.Cos(r) * radius);
    }

    static Sprite Blank(string name) => Sprite.Create(name);

    static AudioClip Clip(string name, float length) => AudioClip.Create(name, length);

    static Transform Point(string name, Vector3 position, float yaw = 0, GameObject parent = null)
    {
        var go = Obj(name, parent);
        go.transform.position = position;
        // Only yaw is set. Callers that need pitch or roll overwrite rotation afterwards, as the
        // corridor travel point does.
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        return go.transform;
    }

    /// <summary>
    /// Each slot is four labels created directly under the board object, named after the slot
    /// prefix.
    /// </summary>
    static LeaderSlot Slot(GameObject board, string name) => new LeaderSlot
    {
        MyName = Label(name + "Name", board),
        MyScore = Label(name + "Score", board),
        MyPos = Label(name + "Pos", board),
        MyRank = Label(name + "Rank", board),
    };

    // The Game scene ------------------------------------------------------------------------
    static void BuildGame()
    {
        // Every manager below is created before any wiring, because the assignments
        // cross-reference almost all of them.
        var gameObj = Obj("Game");
        var game = Add<Game>(gameObj);

        // Building: three floors, the elevator shaft at the back of the lobby kept open above it.
        var building = Obj("Building");
        // The lobby spans x -30 to 30. The two upper floors are centred at x -15.75 with a width
        // of 28.5, so they span x -30 to -1.5. That leaves x -1.5 to 1.5 open, exactly the width
        // of the 3-unit elevator floor at x 0.
        Box("LobbyFloor", new Vector3(0, Floor1 - 0.5f, 0), new Vector3(60, 1, 60), building);
        Box("LibraryFloor", new Vector3(-15.75f, Floor2 - 0.5f, 0), new Vector3(28.5f, 1, 60), building);
        Box("MissionFloor", new Vector3(-15.75f, Floor3 - 0.5f, 0), new Vector3(28.5f, 1, 60), building);
        // A wall 4 high centred 2 above Floor1, so it spans y 60 to 64 at z -9.
        Box("LobbyWall", new Vector3(0, Floor1 + 2, -9), new Vector3(20, 4, 1), building);
        var hallA = Obj("HallA", building);
        var hallB = Obj("HallB", building);
        var bar = Obj("BarGroup", building);
        var hidden = Obj("Hidden", building);
        // Deactivated right after creation. Nothing else is built under it here.
        hidden.SetActive(false);

        // Player, camera rig and camera.
        var player = Obj("Player");
        player.layer = TriggerLayer;
        // Spawns on the top face of the lobby floor at the centre of the Ring circle.
        player.transform.position = new Vector3(0, Floor1, 0);
        var controller = Add<CharacterController>(player);
        // Raising the controller centre by 1 puts the capsule above the transform, so the
        // transform marks the feet.
        controller.center = new Vector3(0, 1, 0);
        Add<CharacterMovement>(player);
        Id(player, GameId.IdType.Player);
        var character = Obj("Character", player);
        // The rig sits 1.6 above the feet. The cameras below sit 3 behind it.
        var rig = Obj("CameraRig", player, new Vector3(0, 1.6f, 0));
        rig.layer = TriggerLayer;
        var orbitRig = Add<OrbitRig>(rig);
        var inputSource = Add<UnityInputSource>(rig);
        var avoidance = Add<CameraAvoidance>(rig);
        // MainCamOriginal shares the camera's starting local position and is handed to
        // CameraAvoidance with it.
        var camOriginal = Obj("MainCamOriginal", rig, new Vector3(0, 0, -3));
        var camObj = Obj("MainCamera", rig, new Vector3(0, 0, -3));
        camObj.layer = TriggerLayer;
        var cam = Add<Camera>(camObj);
        var ray = Add<RayIdentifier>(camObj);
        // RayIdentifier receives the post-processing layer and volume that live on the same camera
        // object.
        ray.processLayer = Add<PostProcessLayer>(camObj);
        ray.processVolume = Add<PostProcessVolume>(camObj);
        avoidance.rayIdentifier = ray;
        avoidance.MainCamera = camObj.transform;
        avoidance.Player = player;
        avoidance.CamRig = rig;
        avoidance.Character = character;
        avoidance.MainCamOriginal = camOriginal.transform;
        avoidance.MainCam = cam;

        // Canvas.
        var canvas = Obj("Canvas");
        // OnScreenMenu is nested inside Hud, so anything that hides Hud also hides the on-screen
        // menu.
        var hud = Obj("Hud", canvas);
        var onScreenMenu = Obj("OnScreenMenu", hud);
        var circals = Obj("Circals", canvas);
        var console = Label("Console", canvas);
        var menuObj = Obj("Menu");
        var menu = Add<Menu>(menuObj);
        var connectObj = Obj("GameConnect");
        var connect = Add<GameConnect>(connectObj);
        var talkObj = Obj("NpcTalk");
        var talk = Add<NpcTalk>(talkObj);
        var messages = Add<Messages>(Obj("Messages"));
        var rooms = Add<RoomsMission>(Obj("RoomsMission"));
        var boardMain = Add<LeaderBoardMain>(Obj("LeaderBoardMain"));
        var inventory = Add<Inventory>(Obj("Inventory"));
        var soundFx = Add<SoundFx>(Obj("SoundFx"));
        var music = Add<Music>(Obj("Music"));
        var elevator = Add<Elevator>(Obj("Elevator"));
        var fastTravel = Add<FastTravel>(Obj("FastTravel"));
        var startMissions = Add<StartMissions>(Obj("StartMissions"));
        var web = Add<WebConection>(Obj("WebConection"));

        game.gameConnect = connect;
        game.menu = menu;
        game.rayIdentifier = ray;
        game.music = music;
        game.PlayerPos = player.transform;
        game.soundFx = soundFx;
        game.roomsMission = rooms;
        game.fastTravel = fastTravel;
        game.inventory = inventory;
        game.npcTalk = talk;

        ray.game = game;
        ray.cameraAvoidance = avoidance;
        ray.menu = menu;
        ray.webConnect = web;
        ray.gameConnect = connect;
        ray.cam = cam;
        ray.RayLengh = 12;
        ray.Player = player;
        ray.MainElevator = elevator;

        // GameConnect.
        connect.game = game;
        connect.menu = menu;
        connect.roomsMission = rooms;
        connect.messages = messages;
        connect.boardMain = boardMain;
        // The loading icon starts inactive. The error label is active but has empty text.
        connect.LoadingIcon = Obj("LoadingIcon", hud, null, false);
        connect.ErrorMessage = Label("ErrorMessage", hud);
        connect.consol = console;
        connect.ConsolChallenge = Label("ChallengeConsole", canvas);

        // Menu.
        menu.gameConnect = connect;
        menu.npcTalk = talk;
        menu.roomsMission = rooms;
        menu.rayIdentifier = ray;
        menu.messages = messages;
        // The prompt label and icon are placed on the HUD next to the other HUD elements.
        menu.IdetifierName = Label("Prompt", hud);
        menu.Icon = Picture("Icon", hud);
        // pics and IconPics both have three entries in the same order, so entry i of one lines up
        // with entry i of the other.
        menu.pics = new[] { Blank("TalkIcon"), Blank("HandIcon"), Blank("ReadIcon") };
        menu.IconPics = new[] { GameId.IdType.Npc, GameId.IdType.Inventory, GameId.IdType.Book };
        // The two big screen labels are parented to the building, not to the canvas.
        menu.screenForUpdate = new[] { Label("BigScreen1", building), Label("BigScreen2", building) };
        menu.cam = cam;
        menu.Circals = circals;
        menu.BottomMessageObject = Obj("BottomMessage", hud);
        menu.BottomMessege = Add<Image>(menu.BottomMessageObject);
        menu.MessegeText = Label("BottomMessageText", menu.BottomMessageObject);
        menu.TextUserName = Label("UserName", onScreenMenu);
        menu.Score = Label("Score", onScreenMenu);
        menu.Rank = Label("Rank", onScreenMenu);
        menu.BottomMessegeText = "Find the Mentor to begin.";
        menu.BottomMessegeAfterSolvesText = "Good to see you back.";
        menu.OnScreenMenu = onScreenMenu;
        menu.ComputerScreen = Obj("ComputerPanel", canvas);
        Label("ComputerPanelText", menu.ComputerScreen, "Computer");
        var mainPage = Obj("MainPage", canvas);
        menu.MainPage = mainPage;
        // Four pages and four highlights. Only index 0 of each starts active, so the first page is
        // the one shown.
        menu.MainPages = new GameObject[4];
        menu.MainPagesHighlight = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            menu.MainPages[i] = Obj("Page" + i, mainPage, null, i == 0);
            Label("Page" + i + "Title", menu.MainPages[i], "Page " + (i + 1));
            menu.MainPagesHighlight[i] = Obj("Highlight" + i, mainPage, null, i == 0);
        }
        // One flag for each of the four pages.
        menu.ShowHacker = new[] { true, false, false, true };
        menu.Cloths = Obj("ClothsPage", mainPage, null, false);
        menu.Character = Obj("CharacterPage", mainPage, null, false);
        var setting = Obj("SettingPage", canvas, null, false);
        menu.Setting = setting;
        menu.SettingInsidePages = new[] { Obj("SettingGeneral", setting), Obj("SettingSound", setting, null, false), Obj("SettingQuality", setting, null, false) };
        menu.HackerStage = Obj("HackerStage", mainPage);
        menu.Hacker = Obj("HackerModel", menu.HackerStage);
        menu.MenuPage = Obj("MenuPage", mainPage);
        // Parallel with active: mainPage pairs with true and the settings page with false.
        menu.SetActiveOnStart = new[] { mainPage, setting };
        menu.active = new[] { true, false };
        var quality = menu.SettingInsidePages[2];
        menu.QualityBar = Ui<Slider>("QualityBar", quality);
        // A maximum of 5 with six QualityNames gives one name for each whole slider value from 0
        // to 5.
        menu.QualityBar.maxValue = 5;
        menu.QualityText = Label("QualityText", quality);
        // The apply button's container starts hidden. The Button itself sits on a child object.
        menu.QualityButton = Obj("QualityButton", quality, null, false);
        Add<Button>(Obj("QualityApply", menu.QualityButton));
        menu.QualityNames = new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        menu.MentorPoint = null;
        menu.FpsCount = Obj("FpsCount", hud);
        menu.Fps = Label("Fps", menu.FpsCount);
        // Holds the whole HUD, so the on-screen menu, prompt and inventory slots are all covered
        // by it.
        menu.HideOnX = new[] { hud };
        menu.resizes = new ResizeCircal[2];
        for (int i = 0; i < 2; i++)
        {
            var ring = Add<ResizeCircal>(Obj("Ring" + i, circals));
            ring.menu = menu;
            ring.Circal = Add<Image>(ring.gameObject);
            // The two rings get shifts of 0 and 0.5.
            ring.shift = i * 0.5f;
            menu.resizes[i] = ring;
        }

        // Messages.
        messages.gameConnect = connect;
        messages.menu = menu;
        messages.npcTalk = talk;
        messages.Message = Label("MissionText", onScreenMenu);
        messages.TutorialMessage = Obj("TutorialPanel", canvas);
        Label("TutorialText", messages.TutorialMessage);
        messages.TutorialTextScrolBar = Ui<Scrollbar>("TutorialScroll", messages.TutorialMessage);
        // ScrolBar is the GameObject of the same Scrollbar stored in TutorialTextScrolBar.
        messages.ScrolBar = messages.TutorialTextScrolBar.gameObject;
        messages.SystemMassege = Obj("SystemPanel", canvas);
        Label("SystemText", messages.SystemMassege);
        messages.ErrorMassege = Obj("ErrorPanel", canvas);
        Label("ErrorText", messages.ErrorMassege);

        // Talk panel and intercom.
        talk.menu = menu;
        talk.cameraAvoidance = avoidance;
        talk.gameConnect = connect;
        talk.roomsMission = rooms;
        talk.TalkMenu = Obj("TalkPanel", canvas);
        talk.TalkIntercom = Obj("IntercomPanel", canvas);
        Label("IntercomText", talk.TalkIntercom, "Start this room's mission?");
        talk.Mentor = Blank("MentorFace");
        talk.BarTender = Blank("BarTenderFace");
        talk.PicSlot = Picture("NpcFace", talk.TalkMenu);
        talk.ContinueButtonObject = Obj("ContinueButton", talk.TalkMenu);
        talk.ContinueButton = Add<Image>(talk.ContinueButtonObject);
        talk.Continue = Label("ContinueText", talk.ContinueButtonObject);
        talk.CloseButton = Picture("CloseButton", talk.TalkMenu);
        talk.Close = Label("CloseText", talk.CloseButton.gameObject);
        talk.V = Blank("V");
        talk.X = Blank("X");
        talk.NpcText = Label("NpcText", talk.TalkMenu);
        // The NPC text box is sized 400 by 400.
        talk.NpcText.size = new Vector2(400, 400);
        talk.NpcTextScrolBar = Ui<Scrollbar>("NpcTextScroll", talk.TalkMenu);
        talk.NpcNameUi = Label("NpcName", talk.TalkMenu);
        talk.consol = console;
        talk.consol1 = Label("MissionConsole", canvas);
        talk.MentorStart = "I have a mission for you.";
        talk.MentorMiddle = "Here is your next mission.";
        talk.OnSucceed = "Well done!";
        talk.OnNoData = "I have nothing for you now.";
        talk.OnMission = "Finish your mission first.";
        talk.OnEndAllMissions = "You have done all missions.";
        talk.OnAgreeToMission = new[] { "Good luck" };
        talk.MentorTextList = new[] { "Think about it.", "Are you sure?", "Come back later." };
        talk.BarTenderTextList = new[] { "Hello there.", "Show me your ID.", "Thanks.", "Enjoy." };
        talk.RandomHackerTextList = new[] { "I am busy." };

        // NPCs.
        var locations = Add<Locations>(Obj("Locations"));
        // Each seat pairs a lobby position with an animation. The loop turns each into a
        // Local_Point whose Index matches its array position and whose point faces yaw 180.
        var seats = new[] { (new Vector3(-3.5f, Floor1, -3.5f), NpcAnim.AnimName.typing), (new Vector3(-4, Floor1, -5), NpcAnim.AnimName.StandGlass),
            (new Vector3(-2, Floor1, -5.5f), NpcAnim.AnimName.sit) };
        for (int i = 0; i < seats.Length; i++)
            locations.Points.Add(new Local_Point { Index = i, PointName = "Spot" + i, point = Point("Spot" + i, seats[i].Item1, 180), Anim = seats[i].Item2 });
        // Npc puts the mentor at (0, 60, 6), facing -z toward the spawn point.
        var mentor = Npc("Mentor", GameId.NpcName.Mentor, new Vector3(0, Floor1, 6), locations);
        var mentorAnim = mentor.GetComponent<NpcAnim>();
        // Replaces the TablePoint made inside Npc with a new point at the same spot. The earlier
        // MentorSpot object remains in the scene.
        mentorAnim.TablePoint = Point("MentorTable", new Vector3(0, Floor1, 6), 180);
        // Two patrol points and two animation names, equal in count.
        mentorAnim.Points = new[] { Point("Patrol0", new Vector3(1.5f, Floor1, 7), 180), Point("Patrol1", new Vector3(-1.5f, Floor1, 7), 180) };
        mentorAnim.PointAnimName = new[] { "typing", "typingLow" };
        menu.MentorPoint = mentor.transform;
        // Ring(-30, 5, 60) puts the bartender at about (-2.5, 60, 4.33).
        Npc("BarTender", GameId.NpcName.BarTender, Ring(-30, 5, Floor1), locations);
        Npc("RandomHacker", GameId.NpcName.RandomHacker, new Vector3(-3, Floor1, -4.5f), locations).GetComponent<NpcAnim>().PointAnimName = new[] { "typing" };

        // Rooms: locks, doors and rewards.
        rooms.gameConnect = connect;
        // All four arrays have RoomCount entries. Only RoomsLocks is filled here, one OpenLock per
        // room.
        rooms.RoomsLocks = new OpenLock[RoomCount];
        rooms.IsUnlock = new bool[RoomCount];
        rooms.MissionsComplete = new bool[RoomCount];
        rooms.RoomsMissionList = new string[RoomCount];
        for (int i = 0; i < RoomCount; i++)
        {
            // Room numbers run from "101" to "104".
            string room = "" + (101 + i);
            // Rooms 0 and 1 sit at yaw 60 and rooms 2 and 3 at yaw 85. Odd indices are 1.2 higher.
            // For example, i = 1 gives Ring(60, 5, 62.2).
            var lockObj = Box("Lock" + room, Ring(i < 2 ? 60 : 85, 5, Floor1 + 1 + (i % 2) * 1.2f), new Vector3(0.4f, 0.4f, 0.4f));
            Id(lockObj, GameId.IdType.DoorLock);
            var openLock = Add<OpenLock>(lockObj);
            openLock.Mission = Label("Lock" + room + "Mission", lockObj);
            openLock.RoomNomber = Label("Lock" + room + "Number", lockObj);
            openLock.ScreenPosition = lockObj.transform;
            // Room doors start locked. They fan out by 5 degrees per room from yaw 105, with odd
            // rooms 1.4 higher: i = 1 gives Ring(110, 5.5, 62).
            openLock.myDoor = Door("Door" + room, Ring(105 + 5 * i, 5.5f, Floor1 + 0.6f + (i % 2) * 1.4f), true);
            // Rewards for rooms 0 to 2 share yaw -60 and stack by i % 3. Room 3 moves to yaw -85.
            // Heights come out as 60.6, 61.6, 62.6 and 60.6.
            var reward = Box("Reward" + room, Ring(i < 3 ? -60 : -85, 5, Floor1 + 0.6f + (i % 3)), new Vector3(0.4f, 0.4f, 0.4f));
            var rewardId = Id(reward, GameId.IdType.Inventory);
            rewardId.Item = Inventory.GameItem.Coin;
            rewardId.RoomLock = openLock;
            // Rewards start hidden in the scene.
            reward.SetActive(false);
            openLock.Reward = rewardId;
            rooms.RoomsLocks[i] = openLock;
        }

        // Computer screens and books.
        Id(Box("MentorComputer", Ring(30, 5, Floor1 + 1), new Vector3(0.6f, 0.4f, 0.2f)), GameId.IdType.ComputerScreen).screenType = GameId.ScreenType.Mentor;
        Id(Box("RoomComputer", Ring(30, 5, Floor1 + 2.2f), new Vector3(0.6f, 0.4f, 0.2f)), GameId.IdType.ComputerScreen).screenType = GameId.ScreenType.Room;
        var bookObj = Box("Book1", Ring(-85, 5, Floor1 + 1.8f), new Vector3(0.3f, 0.4f, 0.3f));
        Id(bookObj, GameId.IdType.Book);
        var book = Add<Book>(bookObj);
        book.MyBook = Obj("Book1Cover", bookObj);
        // The closed pose is at the book's position. The open pose is 0.3 higher and turned to yaw
        // 90.
        book.close = Point("Book1Closed", bookObj.transform.position);
        book.open = Point("Book1Open", bookObj.transform.position + new Vector3(0, 0.3f, 0), 90);

        // Inventory.
        inventory.menu = menu;
        inventory.ItemImage = Picture("ItemImage", hud);
        // Four slot images with four matching SlotState flags.
        inventory.Slots = new Image[4];
        for (int i = 0; i < 4; i++) inventory.Slots[i] = Picture("Slot" + i, hud);
        inventory.SlotState = new bool[4];
        // One known item, with MyItems sized to the same single entry.
        inventory.GameItems = new[] { new Item { MyItem = Inventory.GameItem.Coin, Image = Blank("CoinIcon"), Name = "Coin" } };
        inventory.MyItems = new int[1];

        // Sound effects, mixer and music.
        soundFx.AudioSources = new[] { Add<AudioSource>(soundFx.gameObject), Add<AudioSource>(soundFx.gameObject), Add<AudioSource>(soundFx.gameObject) };
        var effects = new List<SoundData>();
        // Every SoundName except None gets one SoundData with a one-second clip named after the
        // enum value, at volume 1.
        foreach (SoundFx.SoundName s in System.Enum.GetValues(typeof(SoundFx.SoundName)))
            if (s != SoundFx.SoundName.None) effects.Add(new SoundData { MySound = s, MyClip = Clip(s.ToString(), 1f), Volume = 1 });
        soundFx.soundDatas = effects.ToArray();
        var mixer = Add<SoundMixer>(Obj("SoundMixer"));
        mixer.SoundFx = soundFx;
        mixer.soundMixer = new AudioMixer { name = "MainMixer" };
        var soundPage = menu.SettingInsidePages[1];
        mixer.master = Ui<Slider>("MasterSlider", soundPage);
        mixer.music = Ui<Slider>("MusicSlider", soundPage);
        mixer.soundFx = Ui<Slider>("SoundFxSlider", soundPage);
        // Each of the three mixer sliders gets the same range, -80 to 0.
        foreach (var s in new[] { mixer.master, mixer.music, mixer.soundFx }) { s.minValue = -80; s.maxValue = 0; }
        music.audioSource = Add<AudioSource>(music.gameObject);
        // Three looping 60-second tracks, one for each music name.
        music.MusicDatas = new[] {
            new MusicData { MyName = Music.MusicNames.MainHall, MyClip = Clip("MainHallTrack", 60), loop = true },
            new MusicData { MyName = Music.MusicNames.Bar, MyClip = Clip("BarTrack", 60), loop = true },
            new MusicData { MyName = Music.MusicNames.Mission, MyClip = Clip("MissionTrack", 60), loop = true } };
        // The initial track name is MainHall.
        music.IsPlayingNow = Music.MusicNames.MainHall;
        music.DisableAllMusic = false;
        music.AudioText = Label("MusicButtonText", menu.SettingInsidePages[0], "Mute");
        music.squere = Picture("MusicButtonIcon", menu.SettingInsidePages[0]);
        music.on = Blank("SoundOn");
        music.off = Blank("SoundOff");
        // Both zones measure 1.5 by 2 by 1.5 and are centred 1 above Floor1, so they span y 60 to
        // 62. They sit on either side of x 0 at z 2.
        var barZone = Trigger("BarZone", new Vector3(-2, Floor1 + 1, 2), new Vector3(1.5f, 2, 1.5f));
        Add<SoundCollider>(barZone).TriggerMusic = Music.MusicNames.Bar;
        var missionZone = Add<SoundCollider>(Trigger("MissionZone", new Vector3(2, Floor1 + 1, 2), new Vector3(1.5f, 2, 1.5f)));
        missionZone.TriggerMusic = Music.MusicNames.Mission;
        // The mission zone sets a sound effect as well as a music track. The bar zone sets only
        // music.
        missionZone.TriggerSoundFx = SoundFx.SoundName.Swoosh;

        // Settings.
        var settings = Add<GameSettings>(Obj("GameSettings"));
        settings.menu = menu;
        settings.music = music;
        settings.soundMixer = mixer;
        settings.orbitRig = orbitRig;
        settings.CameraSpeedSlider = Ui<Slider>("CameraSpeedSlider", menu.SettingInsidePages[0]);
        // The slider runs from 10 to 200. The rig starts at 60, inside that range.
        settings.CameraSpeedSlider.minValue = 10;
        settings.CameraSpeedSlider.maxValue = 200;
        settings.SpeedValue = Label("SpeedValue", menu.SettingInsidePages[0]);
        orbitRig.RotationSpeed = 60;

        // Elevator: the floor rides in the shaft behind the spawn point.
        var shaft = new Vector3(0, Floor1, -5);
        elevator.ElevatorFloor = Box("ElevatorFloor", shaft, new Vector3(3, 0.5f, 3));
        // A box 0.5 high with its centre moved down 0.25 spans local y -0.5 to 0, so the walkable
        // top is at the transform's height, Floor1.
        elevator.ElevatorFloor.GetComponent<BoxCollider>().center = new Vector3(0, -0.25f, 0);
        elevator.DoorBlock = Obj("ElevatorDoorBlock", elevator.ElevatorFloor);
        elevator.OnColor = new Color(0, 1, 0);
        elevator.OffColor = new Color(1, 1, 1);
        // Floors and LevelPoints are parallel. Index i is floor i + 1 and its stop at Floor1,
        // Floor2 or Floor3, with z -5.
        elevator.Floors = new[] { Elevator.FloorNomber.floor01, Elevator.FloorNomber.floor02, Elevator.FloorNomber.floor03 };
        elevator.LevelPoints = new[] { Point("Level1", shaft), Point("Level2", new Vector3(0, Floor2, -5)), Point("Level3", new Vector3(0, Floor3, -5)) };
        elevator.Player = player;
        var panels = new List<GameObject>();
        var inside = new List<GameId>();
        for (int i = 0; i < 3; i++)
        {
            // Inside panels are children of ElevatorFloor, placed at world heights 61, 61.8 and
            // 62.6 and 1.3 behind the shaft centre (z -6.3).
            var panel = Box("ElevatorPanel0" + (i + 1), shaft + new Vector3(0, 1 + 0.8f * i, -1.3f), new Vector3(0.3f, 0.3f, 0.1f), elevator.ElevatorFloor);
            var id = Id(panel, GameId.IdType.ElevatorPannel);
            id.FloorNomber = elevator.Floors[i];
            panels.Add(panel);
            inside.Add(id);
        }
        for (int i = 0; i < 3; i++)
        {
            float level = new[] { Floor1, Floor2, Floor3 }[i];
            // One call button per floor. The lobby's is at yaw 125 and the upper floors' at yaw
            // -125, each 2.2 above its floor. IsCall marks them apart from the inside panels.
            var call = Box("ElevatorCall0" + (i + 1), Ring(i == 0 ? 125 : -125, 5, level + 2.2f), new Vector3(0.3f, 0.3f, 0.1f));
            var id = Id(call, GameId.IdType.ElevatorPannel);
            id.IsCall = true;
            id.FloorNomber = elevator.Floors[i];
            // Call buttons go into the panel list but not into inside.
            panels.Add(call);
        }
        // Pannels holds six objects, the three inside panels then the three call buttons.
        // ElavatorBottons holds only the three inside GameIds.
        elevator.Pannels = panels.ToArray();
        elevator.ElavatorBottons = inside.ToArray();
        // The lift door is built unlocked, unlike the room doors, and its DoorTrigger sits across
        // the shaft front at z -2.8.
        var liftDoor = Door("ElevatorDoor01", Ring(145, 3.6f, Floor1 + 1), false);
        Add<DoorTrigger>(Trigger("ElevatorDoorTrigger", new Vector3(0, Floor1 + 1, -2.8f), new Vector3(3, 2, 0.6f))).MyEleveatorDoor = liftDoor;

        // Fast travel.
        fastTravel.elevator = elevator;
        fastTravel.player = player;
        // The fade image starts inactive.
        fastTravel.Black = Picture("FadeBlack", canvas, false);
        // Each travel entry names a point, a target floor and its own particle system. NearMentor
        // is on floor 1 at (0, 60, 3.5) and Corridor is on floor 3 at (-8, 90, 0).
        fastTravel.Points = new[] {
            new FastTravelData { MyName = "Near Mentor", MyPoint = FastTravel.FTPoints.NearMentor, Point = Point("NearMentorPoint", new Vector3(0, Floor1, 3.5f), 0),
                floor = Elevator.FloorNomber.floor01, particle = Add<ParticleSystem>(Obj("MentorParticles")) },
            new FastTravelData { MyName = "Corridor", MyPoint = FastTravel.FTPoints.CoridorEntrance, Point = Point("CorridorPoint", new Vector3(-8, Floor3, 0), 90),
                floor = Elevator.FloorNomber.floor03, particle = Add<ParticleSystem>(Obj("CorridorParticles")) } };
        // Replaces the yaw-only rotation given by Point with pitch 20, yaw 90 and roll 10.
        fastTravel.Points[1].Point.rotation = Quaternion.Euler(20, 90, 10);
        // The two travel boxes stand at yaw -110 on the lobby ring, 1.2 apart in height. Each
        // GameId names the FTPoints entry it leads to.
        Id(Box("TravelNearMentor", Ring(-110, 5, Floor1 + 1), new Vector3(0.5f, 0.5f, 0.5f)), GameId.IdType.FastTravelPoint).Point = FastTravel.FTPoints.NearMentor;
        Id(Box("TravelCorridor", Ring(-110, 5, Floor1 + 2.2f), new Vector3(0.5f, 0.5f, 0.5f)), GameId.IdType.FastTravelPoint).Point = FastTravel.FTPoints.CoridorEntrance;

        // Leaderboard.
        boardMain.gameConnect = connect;
        boardMain.MyColor = new Color(1, 0.8f, 0);
        var stats = Obj("Stats", mainPage);
        boardMain.StatRank = Label("StatRank", stats);
        boardMain.StatPosition = Label("StatPosition", stats);
        boardMain.StatScore = Label("StatScore", stats);
        boardMain.StatCoin = Label("StatCoin", stats);
        boardMain.PasWideLight = Blank("Light");
        boardMain.PasWideDark = Blank("Dark");
        boardMain.PasWideLightOpaque = Blank("LightOpaque");
        boardMain.PasWideDarkOpaque = Blank("DarkOpaque");
        boardMain.consol = Label("BoardConsole", canvas);
        // Two boards share one LeaderBoardMain. The one under the building is flagged IsInHall and
        // the one on the menu page is not.
        boardMain.leaderBoards = new[] { Board("HallBoard", building, boardMain, true), Board("MenuBoard", mainPage, boardMain, false) };

        // Start list (F1).
        startMissions.npcTalk = talk;
        startMissions.gameConnect = connect;
        startMissions.StartList = Obj("StartList", canvas);
        startMissions.pos = Obj("StartListContent", startMissions.StartList).transform;
        // An inactive row with a Text, kept under the canvas, separate from the list content.
        startMissions.InfoElement = Obj("StartRow", canvas, null, false);
        Add<Text>(startMissions.InfoElement);
        startMissions.scrollbar = Ui<Scrollbar>("StartListScroll", startMissions.StartList);
        startMissions.OpenKaliButton = Ui<Button>("OpenKaliButton", startMissions.StartList);
        startMissions.OpenKaliText = Label("OpenKaliText", startMissions.OpenKaliButton.gameObject);
        // InputKeyBoard and SourceControl both take references to StartMissions and the menu.
        var keys = Add<InputKeyBoard>(Obj("InputKeyBoard"));
        keys.menu = menu;
        keys.startMissions = startMissions;
        var source = Add<SourceControl>(Obj("SourceControl"));
        source.startMissions = startMissions;
        source.source = inputSource;
        source.cameraAvoidance = avoidance;
        source.menu = menu;

        // Web challenge screen.
        web.menu = menu;
        web.npcTalk = talk;
        web.roomsMission = rooms;
        var browser = Obj("Browser", canvas);
        web.ChallengeOnScreen = Add<ChallengeButton>(Obj("ChallengeWidget", browser));
        web.ChallengeOnScreen.ChallengeName = Label("ChallengeName", web.ChallengeOnScreen.gameObject);
        web.ChallengeOnScreen.ResultText = Label("ChallengeReply", web.ChallengeOnScreen.gameObject);
        web.OpenChallenegeMessege = Obj("ChallengeMessage", browser);
        Label("ChallengeMessageText", web.OpenChallenegeMessege);
        // Two sliding panels on the browser, both built by the Slider helper.
        web.Sliders = new[] { Slider("SlideMenu", browser), Slider("SlideAnswer", browser) };
        web.ResultText = Label("WebResult", browser);
        web.LoadingIcon = Obj("WebLoadingIcon", browser, null, false);
        web.InputSubmission = Ui<InputField>("AnswerField", browser);
        // Relative paths. Start and Stop use the same path.
        web.ChallengesUrl = "api/challenges";
        web.AttemptsUrl = "api/attempts";
        web.StartUrl = "api/docker/challenge/action";
        web.StopUrl = "api/docker/challenge/action";

        // Building visibility, timer, chat and decor.
        var visibility = Add<CharactersDeactivate>(building);
        // Gets the player transform and the three groups HallA, HallB and BarGroup, all of them
        // children of the building.
        visibility.Player = player.transform;
        visibility.Hall_A = hallA;
        visibility.Hall_b = hallB;
        visibility.Bar = bar;
        Add<ChallengeTimer>(Obj("ChallengeTimer", hud)).TimerText = Label("TimerText", hud);
        Add<SimpleChat>(Obj("Chat"));
        // The fan sits under HallA and the globe under BarGroup, so both follow those groups'
        // active state.
        Add<Rotator>(Obj("Fan", hallA, new Vector3(0, Floor1 + 3.5f, 0)));
        Add<RotateObject>(Obj("Globe", bar, new Vector3(3, Floor1 + 1, 8))).Speed = 1;
        var securityCam = Obj("SecurityCam", hallA, new Vector3(8, Floor1 + 3, 8));
        // The security camera's target is the player's transform.
        Add<CameraLookAT>(securityCam).Target = player.transform;
    }

    static GameObject Npc(string name, GameId.NpcName role, Vector3 position, Locations locations)
    {
        var npc = Box(name, position + new Vector3(0, 1, 0), new Vector3(0.8f, 2, 0.8f));
        npc.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
        npc.transform.position = position;
        // Yaw 180 faces -z.
        npc.transform.rotation = Quaternion.Euler(0, 180, 0);
        var id = Id(npc, GameId.IdType.Npc);
        id.MyName = role;
        var anim = Add<NpcAnim>(npc);
        anim.locations = locations;
        anim.MyGameId = id;
        // The NavMeshAgent and Animator are added to the NPC object and stored on NpcAnim.
        anim.MyAjent = Add<NavMeshAgent>(npc);
        anim.animator = Add<Animator>(npc);
        anim.TablePoint = Point(name + "Spot", position, 180);
        anim.MyFace = Blank(name + "Face");
        anim.MyName = name;
        anim.Glass = Obj(name + "Glass", npc);
        // The hand point sits 1.2 up and 0.3 to the side.
        anim.RightHandBone = Obj(name + "Hand", npc, new Vector3(0.3f, 1.2f, 0)).transform;
        var screen = Add<ScreenControl>(npc);
        // Point sets the world position after parenting, so these stay 1.5 toward -z of the feet
        // even though they are children of the NPC. The camera point is 0.5 higher than the seat
        // point.
        screen.CamPoint = Point(name + "CamPoint", position + new Vector3(0, 1.7f, -1.5f), 0, npc);
        screen.SitPoint = Point(name + "SitPoint", position + new Vector3(0, 1.2f, -1.5f), 0, npc);
        return npc;
    }

    static ElevatorDoor Door(string name, Vector3 position, bool locked)
    {
        var doorObj = Box(name, position, new Vector3(0.8f, 1, 0.2f));
        // Room doors and the lift door both carry the ElevatorDoor id type.
        Id(doorObj, GameId.IdType.ElevatorDoor);
        Add<AudioSource>(doorObj);
        var door = Add<ElevatorDoor>(doorObj);
        door.IsLocked = locked;
        // The closed halves sit 0.2 each side of centre and the open targets 0.6 each side, so
        // each half travels 0.4 outward.
        door.DoorLeft = Obj(name + "Left", doorObj, new Vector3(-0.2f, 0, 0)).transform;
        door.DoorRight = Obj(name + "Right", doorObj, new Vector3(0.2f, 0, 0)).transform;
        door.LeftOpen = Obj(name + "LeftOpen", doorObj, new Vector3(-0.6f, 0, 0)).transform;
        door.RightOpen = Obj(name + "RightOpen", doorObj, new Vector3(0.6f, 0, 0)).transform;
        return door;
    }

    static LeaderBoard Board(string name, GameObject parent, LeaderBoardMain main, bool inHall)
    {
        var boardObj = Obj(name, parent);
        var board = Add<LeaderBoard>(boardObj);
        board.boardMain = main;
        board.IsInHall = inHall;
        // Fills indices 0 to 3 and 0 to 4 of the board's slot arrays. This method writes into
        // those arrays but does not create them.
        for (int i = 0; i < 4; i++) board.leaderTopSlots[i] = Slot(boardObj, name + "Top" + (i + 1));
        for (int i = 0; i < 5; i++) board.leaderBottomSlots[i] = Slot(boardObj, name + "Row" + (i + 1));
        // Four highlight images are created, one per top slot by count.
        board.TopSlots = Picture(name + "Light1", boardObj);
        board.TopSlots1 = Picture(name + "Light2", boardObj);
        board.TopSlots2 = Picture(name + "Light3", boardObj);
        board.TopSlots3 = Picture(name + "Light4", boardObj);
        return board;
    }

    static SlideInOut Slider(string name, GameObject parent)
    {
        var slide = Add<SlideInOut>(Obj(name, parent));
        // The panel starts at the Out position, 400 along local x, while In stays at the origin.
        slide.SlideObject = Obj(name + "Panel", slide.gameObject, new Vector3(400, 0, 0));
        slide.In = Obj(name + "In", slide.gameObject).transform;
        slide.Out = Obj(name + "Out", slide.gameObject, new Vector3(400, 0, 0)).transform;
        return slide;
    }
}
