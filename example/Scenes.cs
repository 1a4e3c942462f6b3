/*
 * The scenes, built in code as Unity would load them: the splash scene and the "main" scene with
 * every window, panel, board and prefab the game's scripts name, and the public fields a scene
 * sets. A field left unset gets a child object of its own name (Fill), as a plain placeholder.
 * Roots are built inactive and switched on at the end, so Awake sees a whole scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start resets the engine host, points it at the resources and save folders, and registers
/// BuildSplash and BuildMain before loading the splash scene. Each builder makes its top-level
/// objects through Root, which records them in the shared building list. It then hangs children
/// under them with Node, Child and Add, and wires the game scripts' fields by hand before calling
/// Fill on those scripts, so hand-set fields are kept and only the rest get placeholders. Every
/// builder has to end with Activate, which switches the recorded roots on, leaves Prefabs off and
/// empties the list for the next scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Roots of the scene being built, in creation order; Root appends to it and Activate empties
    /// it at the end of each builder.
    /// </summary>
    static readonly List<GameObject> building = new List<GameObject>();

    /// <summary>
    /// Climbs from the working directory up to the filesystem root, then does the same from the
    /// application's base directory, and returns the first src/Resources folder it meets, so a run
    /// from a build folder several levels below the project still finds it.
    /// </summary>
    public static string FindResources()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "src", "Resources");
                if (Directory.Exists(path))
                {
                    return path;
                }
            }
        }
        // Reached only when neither starting point has an ancestor holding src/Resources.
        throw new DirectoryNotFoundException("src/Resources");
    }

    /// <summary>What the host does at launch: folders, scene builders, then the splash scene.</summary>
    public static void Start(string resources, string save)
    {
        EngineHost.Reset();
        EngineHost.ResourcesFolder = resources;
        EngineHost.SaveFolder = save;
        // Both builders are registered before the first load, so the splash scene and any later
        // load of "main" find a builder.
        EngineHost.RegisterScene("splash", BuildSplash);
        EngineHost.RegisterScene("main", BuildMain);
        EngineHost.LoadScene("splash");
    }

    public static void BuildSplash()
    {
        Transform root = Root("UIRoot").transform;
        // The window manager sits on UIRoot itself, above every canvas.
        Add<HWindowManager>(root.gameObject);
        GameObject canvas = Node("Canvas_Splash", root);
        canvas.AddComponent<Canvas>();
        // The splash canvas carries both the window and the splash script; splashWindow is set
        // before Fill, so Fill keeps it and only gives the script's other unset fields
        // placeholders.
        HWindowBase window = canvas.AddComponent<HWindowBase>();
        window.displayType = PanelDisplayType.DefaultDisplay;
        UISplashWindow splash = canvas.AddComponent<UISplashWindow>();
        splash.splashWindow = window;
        Fill(splash);
        // Each scene gets its own dialog and tips roots, made before Activate so they switch on
        // with the rest.
        Dialogs();
        Activate();
    }

    public static void BuildMain()
    {
        Transform root = Root("UIRoot").transform;
        Add<HWindowManager>(root.gameObject);
        GameObject prefabs = Root("Prefabs");
        // One inactive night mask under UIRoot, handed to both the game window and UIController
        // below, so both work on the same object.
        GameObject nightMask = Node("NightMask", root, false);

        // Main menu.
        UIMainWindow mainWindow = Window<UIMainWindow>("Canvas_Main_New", root, true);
        // The only panel built to display by default; every other Panel call here leaves its panel
        // shut.
        UIPanelMainUI mainPanel = Panel<UIPanelMainUI>("Panel_Main", mainWindow.transform, true);
        // The change-name panel starts inactive and holds the input and submit button; setting
        // these fields before Fill(mainPanel) keeps them.
        mainPanel.changeNamePanel = Node("changeNamePanel", mainPanel.transform, false);
        mainPanel.inputChangeName = Child<InputField>(mainPanel.changeNamePanel.transform, "inputChangeName");
        mainPanel.btnChangeNameSubmit = Child<Button>(mainPanel.changeNamePanel.transform, "btnChangeNameSubmit");
        // Fill skips array and list fields, so arrays such as logos have to be built by hand.
        mainPanel.logos = new[] { Node("Logo_en", mainPanel.transform), Node("Logo_zh", mainPanel.transform) };
        Fill(mainPanel);
        for (int i = 0; i < 5; i++)
        {
            // Ids come from string concatenation: i = 0 gives "1003" + 5 = "10035", and i = 4
            // gives "10039".
            Label(mainPanel.transform, "ZhengDian_" + i, "1003" + (5 + i));
        }
        mainWindow.upc = Panel<UIPanelChallange>("Panel_Challange", mainWindow.transform);
        // One text per GameMainModes entry, named Text_4_1 through Text_9_6, eight in all.
        mainWindow.upc.texts = Texts(mainWindow.upc.transform, "Text_", GameMainModes);
        Fill(mainWindow.upc);
        UIPanelSearch search = Panel<UIPanelSearch>("Panel_Search", mainWindow.transform);
        // Two mode toggles and eight level toggles, each a Toggle_N child of its root.
        search.tr_mode = Toggles(search.transform, "tr_mode", 2);
        search.tr_level = Toggles(search.transform, "tr_level", 8);
        Fill(search);
        UIPanelwwcdyx unfinished = Panel<UIPanelwwcdyx>("Panel_wwcdyx", mainWindow.transform);
        // The list's item template is a DontItem under the inactive Prefabs root.
        unfinished.listView = List(unfinished.transform, "listView", DontItem(prefabs.transform));
        Fill(unfinished);
        UIPanel_MainSeting setting = Panel<UIPanel_MainSeting>("Panel_Setting", mainWindow.transform);
        setting.toggle_sound = Add<HUIToggle>(Node("toggle_sound", setting.transform));
        Fill(setting);
        UIPanel rankReward = Panel<UIPanel>("Panel_RankReward", mainWindow.transform);
        // The reward script shares its object with a plain UIPanel; each of its three items gets
        // two texts, "Text" and "Text (1)".
        UIPanelRankReward reward = rankReward.gameObject.AddComponent<UIPanelRankReward>();
        reward.items = new GameObject[3];
        for (int i = 0; i < reward.items.Length; i++)
        {
            reward.items[i] = Node("Item_" + i, rankReward.transform);
            Child<Text>(reward.items[i].transform, "Text");
            Child<Text>(reward.items[i].transform, "Text (1)");
        }
        RankPanel(mainWindow.transform, prefabs.transform);
        Fill(Panel<UIPanelZ>("Panel_Z", mainWindow.transform));
        Help(mainWindow.transform);

        // The game.
        UIMainGameWindow gameWindow = Window<UIMainGameWindow>("Canvas_Main_Game", root, false);
        gameWindow.nightMask = nightMask;
        gameWindow.slider_net = Add<UIPanelDuiZhanTop>(Node("slider_net", gameWindow.transform));
        // Add already filled slider_net's own fields, so back_timer exists by the time a Text is
        // hung under it.
        Child<Text>(gameWindow.slider_net.back_timer.transform, "Text");
        Fill(gameWindow);
        // 4x4 in 2x2 blocks, 6x6 in blocks two rows tall and three columns wide, and 9x9 in 3x3
        // blocks; Board builds each one inactive.
        List<ChessBoard4x4> boards = new List<ChessBoard4x4> { Board(gameWindow.transform, 4, 2, 2), Board(gameWindow.transform, 6, 2, 3), Board(gameWindow.transform, 9, 3, 3) };
        UIKeyBoard keyboard = Panel<UIKeyBoard>("Panel_KeyBoard", gameWindow.transform);
        keyboard.displayMode = DisplayMode.Base;
        keyboard.keyPrefab = Key(prefabs.transform, "Key");
        keyboard.tipsKeyPrefab = Key(prefabs.transform, "TipsKey");
        keyboard.gridlayout = Add<GridLayoutGroup>(Node("keyRootContent", keyboard.transform));
        // keyRootContent is the grid object's own transform, so anything placed under it is laid
        // out by that GridLayoutGroup.
        keyboard.keyRootContent = keyboard.gridlayout.transform;
        // Nine empty sprite slots and three tip colors: light grey, dark grey and a reddish tone.
        keyboard.keySprites = new Sprite[9];
        keyboard.tipsColor = new[] { new Color(0.6f, 0.6f, 0.6f, 1), new Color(0.3f, 0.3f, 0.3f, 1), new Color(0.9f, 0.4f, 0.4f, 1) };
        keyboard.keyFlagColor_dark = Color.gray;
        keyboard.keyFlagColor_light = Color.yellow;
        Fill(keyboard);
        UIPanelGamePause pause = Panel<UIPanelGamePause>("Panel_Pause", gameWindow.transform);
        Fill(pause);
        // defaultContent only exists after Fill(pause), so the continue button is added afterwards
        // and bound to Shut, as a scene binding would be.
        Child<Button>(pause.defaultContent.transform, "btn_continue").onClick.AddListener(pause.Shut);
        UIPanelLevelFinish finish = Panel<UIPanelLevelFinish>("Panel_LevelFinish", gameWindow.transform);
        Fill(finish);
        Help(gameWindow.transform);

        // Online duel.
        UIOnlineServiceWindow online = Window<UIOnlineServiceWindow>("Canvas_Online", root, false);
        // Both services sit on the online window's own object, not on children.
        online.matchService = online.gameObject.AddComponent<OnLineGameService>();
        online.roomService = online.gameObject.AddComponent<OnLineRoomService>();
        UIPanelDuizhanRank duizhanRank = Panel<UIPanelDuizhanRank>("Panel_RankPass", online.transform);
        // The match button lives under the rank panel but fills the online window's field; it and
        // panel_finish are set before Fill(online) so they are kept.
        online.btnSearchPlayer = Child<Button>(duizhanRank.transform, "Button_Match");
        Fill(duizhanRank);
        UIPanel players = Panel<UIPanel>("Players", online.transform);
        foreach (string side in new[] { "Image_left", "Image_right" })
        {
            // Left and right player slots, each with a name text and a score text.
            Transform t = Node(side, players.transform).transform;
            Child<Text>(t, "Text_name");
            Child<Text>(t, "Text_score");
        }
        online.panel_finish = Panel<UIPanelDuizhanFinish>("Panel_DuizhanFinish", online.transform);
        Fill(online);

        // On-the-hour boards.
        HWindowBase zhengdianWindow = Window<HWindowBase>("Canvas_Main", root, false);
        // Canvas_Main is a plain HWindowBase whose list uses the Zhengdian item template.
        UIPanelZhengDian zhengdian = Panel<UIPanelZhengDian>("Panel_zhngdianlist", zhengdianWindow.transform);
        zhengdian.listview = List(zhengdian.transform, "listview", ZhengdianItem(prefabs.transform));
        // bottom is a 1080x150 child of the list's content with one Text, set before Fill so it is
        // kept.
        zhengdian.bottom = Node("bottom", zhengdian.listview.contentRect).GetComponent<RectTransform>();
        zhengdian.bottom.sizeDelta = new Vector2(1080, 150);
        Child<Text>(zhengdian.bottom, "Text");
        Fill(zhengdian);
        Help(zhengdianWindow.transform);

        // Scene objects.
        GameObject game = Root("GameMain");
        // GameMain and GameController share the GameMain root; the controller reaches the boards,
        // keyboard and windows through gm.
        GameMain gameMain = game.AddComponent<GameMain>();
        gameMain.uikeyboard = keyboard;
        gameMain.chessBoards = boards;
        gameMain.gameWindow = gameWindow;
        gameMain.levelFinish = finish;
        GameController controller = game.AddComponent<GameController>();
        controller.gm = gameMain;
        // allItem starts as an empty list; nothing is added to it here.
        controller.allItem = new List<UISelectItem>();
        // btn_undo, btn_redo and btn_clear go through Child, which gives each one an Image and a
        // Text label; btn_flag already exists from Fill(keyboard).
        controller.operationButtons = new[] { Child<Button>(gameWindow.transform, "btn_undo"), Child<Button>(gameWindow.transform, "btn_redo"), Child<Button>(gameWindow.transform, "btn_clear"), keyboard.btn_flag };
        controller.textDefaultColor = Color.black;
        controller.textBlueColor = Color.blue;
        controller.textWhiteColor = Color.white;
        controller.disableColor = Color.gray;
        // The default and empty colors are white, so Commands.Tint prints no color for a plain
        // cell; the cyan selection and red error colors do show.
        controller.defaultColor = Color.white;
        controller.emptyColor = Color.white;
        controller.selectEmptyColor = Color.cyan;
        controller.selectColor = Color.cyan;
        controller.errorColor = Color.red;
        controller.lineColor = new Color(0.9f, 0.9f, 1f, 1f);
        controller.flagColor = Color.gray;
        Root("UIController").AddComponent<UIController>().nightMask = nightMask;
        Root("NetController").AddComponent<NetController>();
        Add<ShowFPS>(Root("FPS"));
        Root("Main Camera").AddComponent<Camera>();
        // Dialogs and Activate come last, so every root of the scene, dialogs included, is
        // switched on in one pass.
        Dialogs();
        Activate();
    }

    /// <summary>
    /// Mode keys, in the order the challenge panel's texts are made from them.
    /// </summary>
    static readonly string[] GameMainModes = { "4_1", "6_1", "9_1", "9_2", "9_3", "9_4", "9_5", "9_6" };

    static void Dialogs()
    {
        UIDialog dialog = Root("UIDialog").AddComponent<UIDialog>();
        // dialogRoot, loadingRoot and the tips Image start inactive, so none of their texts show
        // until something turns them on.
        dialog.dialogRoot = Node("dialogRoot", dialog.transform, false);
        dialog.text_title = Child<Text>(dialog.dialogRoot.transform, "text_title");
        dialog.text_msg = Child<Text>(dialog.dialogRoot.transform, "text_msg");
        dialog.btn_ok = Child<Button>(dialog.dialogRoot.transform, "btn_ok");
        dialog.btn_cancel = Child<Button>(dialog.dialogRoot.transform, "btn_cancel");
        dialog.loadingRoot = Node("loadingRoot", dialog.transform, false);
        dialog.text_loading = Child<Text>(dialog.loadingRoot.transform, "text_loading");
        UIWindowTips tips = Root("UIWindowTips").AddComponent<UIWindowTips>();
        tips.Image = Node("Image", tips.transform, false);
        Child<Text>(tips.Image.transform, "Text");
    }

    static void RankPanel(Transform window, Transform prefabs)
    {
        UIPanelRankPass rank = Panel<UIPanelRankPass>("Panel_Rank", window);
        GameObject item = Node("RankItem", prefabs);
        item.AddComponent<Image>();
        // The template gets Image and Button through AddComponent, not Add, so this button gets no
        // target graphic and no Text label from Add.
        item.AddComponent<Button>();
        UIRankPassItem rankItem = Add<UIRankPassItem>(item);
        rankItem.spriteHeadBG = new Sprite[4];
        rank.listview = List(rank.transform, "listview", item);
        rank.bottom = Node("bottom", rank.listview.contentRect).GetComponent<RectTransform>();
        Child<Text>(rank.bottom, "Text");
        rank.panel_ChangeName = Node("panel_ChangeName", rank.transform, false);
        rank.input_changeName_name = Child<InputField>(rank.panel_ChangeName.transform, "input_changeName_name");
        rank.btn_changeName_submit = Child<Button>(rank.panel_ChangeName.transform, "btn_changeName_submit");
        rank.btn_bottom_setNickName = Child<Button>(rank.transform, "btn_bottom_setNickName");
        // The nickname button is bound here to show the change-name panel, which starts inactive.
        rank.btn_bottom_setNickName.onClick.AddListener(() => rank.panel_ChangeName.SetActive(true));
        // Hidden level detail: Child holds Image_back and content, and content holds ten texts,
        // one for each of the eight modes plus rank and name.
        rank.uiLevelDetail = Node("uiLevelDetail", rank.transform, false);
        Transform child = Node("Child", rank.uiLevelDetail.transform).transform;
        Node("Image_back", child);
        Transform content = Node("content", child).transform;
        foreach (string name in new[] { "Text_rank", "Text_4", "Text_6", "Text_9_1", "Text_9_2", "Text_9_3", "Text_9_4", "Text_9_5", "Text_9_6", "Text_name" })
        {
            Child<Text>(content, name);
        }
        Fill(rank);
    }

    static GameObject DontItem(Transform prefabs)
    {
        GameObject item = Node("DontItem", prefabs);
        item.AddComponent<Image>();
        Add<UIDontListItem>(item);
        return item;
    }

    static GameObject ZhengdianItem(Transform prefabs)
    {
        GameObject item = Node("ZhengdianItem", prefabs);
        // Each item is 1080x300 with four rank rows; rows 0 to 2 get an avatar image and row 3
        // does not.
        item.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 300);
        UIZhengdianItem zhengdian = item.AddComponent<UIZhengdianItem>();
        zhengdian.ranks = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            GameObject rank = Node("Rank_" + i, item.transform);
            Child<Text>(rank.transform, "Text_Name");
            Child<Text>(rank.transform, "Text_Time");
            if (i < 3)
            {
                Child<Image>(rank.transform, "Image_Avatar");
            }
            zhengdian.ranks.Add(rank);
        }
        Fill(zhengdian);
        return item;
    }

    static GameObject Key(Transform prefabs, string name)
    {
        GameObject key = Node(name, prefabs);
        key.AddComponent<Image>();
        UIKey uikey = key.AddComponent<UIKey>();
        uikey.text = Child<Text>(key.transform, "Text");
        // img_flag starts inactive and holds img_point, so while the flag is hidden the point is
        // hidden too.
        uikey.img_flag = Child<Image>(key.transform, "img_flag");
        uikey.img_flag.gameObject.SetActive(false);
        uikey.img_point = Child<Image>(uikey.img_flag.transform, "img_point");
        uikey.lockColor = Color.gray;
        uikey.normalColor = Color.white;
        return key;
    }

    /// <summary>A board of size x size cells, in blocks of rows x columns; cells in row order.</summary>
    static ChessBoard4x4 Board(Transform window, int size, int rows, int columns)
    {
        // Each board starts inactive under the game window, and mode holds its side length.
        ChessBoard4x4 board = Add<ChessBoard4x4>(Node("Board" + size, window, false));
        board.mode = size;
        for (int r = 0; r < size; r++)
        {
            for (int c = 0; c < size; c++)
            {
                GameObject cell = Node("Cell_" + r + "_" + c, board.transform);
                cell.AddComponent<Image>();
                UISelectItem item = cell.AddComponent<UISelectItem>();
                item.index = new Position2(r, c);
                // Blocks are numbered row by row from 0. For size 9 with 3x3 blocks, cell (4, 7)
                // gives 4/3 * (9/3) + 7/3 = 1*3 + 2 = 5. For size 6 with rows 2 and columns 3,
                // cell (3, 4) gives 3/2 * 2 + 4/3 = 2 + 1 = 3.
                item.group = r / rows * (size / columns) + c / columns;
                item.text_value = Child<Text>(cell.transform, "Text");
                item.flagRoot = Node("Flags", cell.transform);
                // One flag text per digit, Flag_1 to Flag_size, under the cell's Flags node.
                item.flag_texts = new Text[size];
                for (int i = 0; i < size; i++)
                {
                    item.flag_texts[i] = Child<Text>(item.flagRoot.transform, "Flag_" + (i + 1));
                }
                // Cells are appended row by row, column by column.
                board.selectitems.Add(item);
            }
        }
        return board;
    }

    static UIListView List(Transform parent, string name, GameObject itemPrefab)
    {
        GameObject go = Node(name, parent);
        // The 1080x1500 list object is its own viewport, and its Content child is the scroll
        // content for both ScrollRect and UIListView.
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1500);
        ScrollRect scroll = go.AddComponent<ScrollRect>();
        UIListView list = go.AddComponent<UIListView>();
        list.itemPrefab = itemPrefab;
        list.scrollRect = scroll;
        list.contentRect = Node("Content", go.transform).GetComponent<RectTransform>();
        scroll.viewport = go.GetComponent<RectTransform>();
        scroll.content = list.contentRect;
        return list;
    }

    static UIToggleRoot Toggles(Transform parent, string name, int count)
    {
        UIToggleRoot root = Node(name, parent).AddComponent<UIToggleRoot>();
        for (int i = 0; i < count; i++)
        {
            HUIToggle toggle = Add<HUIToggle>(Node("Toggle_" + i, root.transform));
            // This relies on Add having already given the toggle a graphic object, which is
            // renamed here.
            toggle.graphic.name = "Checkmark";
        }
        return root;
    }

    static void Help(Transform window)
    {
        UIPanelHelp help = Panel<UIPanelHelp>("Panel_Help", window);
        help.contentRoot = Node("Content", help.transform).transform;
        help.textTemplate = Child<Text>(help.transform, "TextTemplate");
        help.imageTemplate = Child<Image>(help.transform, "ImageTemplate");
        // Both templates start inactive, so only copies made from them can show.
        help.textTemplate.gameObject.SetActive(false);
        help.imageTemplate.gameObject.SetActive(false);
        Fill(help);
    }

    static Text[] Texts(Transform parent, string prefix, string[] names)
    {
        Text[] texts = new Text[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            texts[i] = Child<Text>(parent, prefix + names[i]);
        }
        return texts;
    }

    /// <summary>A label showing text table entry id in the current language.</summary>
    static void Label(Transform parent, string name, string id)
    {
        // The Text gets a UIText with the id; the text itself is left empty here.
        Child<Text>(parent, name).gameObject.AddComponent<UIText>().textId = id;
    }

    static T Window<T>(string name, Transform root, bool display) where T : HWindowBase
    {
        GameObject go = Node(name, root);
        // Node already gave the object a RectTransform, so the Canvas reuses it to size the window
        // to 1080x1920.
        go.AddComponent<Canvas>().GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        T window = go.AddComponent<T>();
        // display picks DefaultDisplay, otherwise DefaultShut.
        window.displayType = display ? PanelDisplayType.DefaultDisplay : PanelDisplayType.DefaultShut;
        return window;
    }

    static T Panel<T>(string name, Transform window, bool display = false) where T : UIPanel
    {
        T panel = Node(name, window).AddComponent<T>();
        panel.displayType = display ? PanelDisplayType.DefaultDisplay : PanelDisplayType.DefaultShut;
        return panel;
    }

    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // A root stays off and stays in building until the next Activate, even one made outside a
        // builder.
        go.SetActive(false);
        building.Add(go);
        return go;
    }

    static void Activate()
    {
        foreach (GameObject go in building)
        {
            // Prefabs stays off, so its templates never show, and Commands.Screen skips them
            // because it passes over inactive roots.
            if (go.name != "Prefabs")
            {
                go.SetActive(true);
            }
        }
        // Cleared so the next scene's Activate does not switch this scene's roots on again.
        building.Clear();
    }

    static GameObject Node(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // false keeps the new node's local position, rotation and scale.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Child<T>(Transform parent, string name) where T : Component
    {
        // Goes through Add, so the new child also gets button dressing and Fill.
        return Add<T>(Node(name, parent));
    }

    static T Add<T>(GameObject go) where T : Component
    {
        return (T)Add(go, typeof(T));
    }

    static Component Add(GameObject go, Type type)
    {
        // An existing component of the type is reused, so calling Add twice does not duplicate it.
        Component c = go.GetComponent(type) ?? go.AddComponent(type);
        if (c is Button button)
        {
            // A button gets an Image as its target graphic and, unless it already has a Text below
            // it (inactive ones count), a "Text" child showing its own name, which Commands' show
            // then prints.
            button.targetGraphic = go.GetComponent<Image>() ?? go.AddComponent<Image>();
            if (go.GetComponentInChildren<Text>(true) == null)
            {
                Child<Text>(go.transform, "Text").text = go.name;
            }
        }
        Fill(c);
        return c;
    }

    /// <summary>Gives every unset public object field a child of the field's name.</summary>
    static void Fill(Component c)
    {
        // Walks public instance fields only; private and static fields are never filled.
        foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Skipped: fields already holding a Unity object, and fields declared in the assembly
            // that defines GameObject.
            if (field.GetValue(c) is UnityEngine.Object || field.DeclaringType.Assembly == typeof(GameObject).Assembly)
            {
                continue;
            }
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(c, Node(field.Name, c.transform));
            }
            else if (field.FieldType == typeof(RectTransform) || field.FieldType == typeof(Transform))
            {
                field.SetValue(c, Node(field.Name, c.transform).transform);
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
            {
                // Goes through Add, so the new component is filled in turn, and a Button field
                // also gets its Image and label.
                field.SetValue(c, Add(Node(field.Name, c.transform), field.FieldType));
            }
        }
    }
}
