/*
 * Build is the callback Engine.Load calls with the scene index after the previous scene's objects
 * are cleared. It recreates by code what the game's scripts would get from the editor: named
 * GameObjects with their components, and the fields and events that link them. Scene 0 wires the
 * splash, main menu, settings and ten locked level buttons. Every other index builds one shared
 * level with the game manager, UI, player, shop and interactables. Scene 1 adds a cutscene, and
 * all later scenes add a 60 s timer, with scene 2 also starting Thunder. Names matter because the
 * host finds objects by name. Printing is suppressed while building, so nothing set up here is
 * echoed.
 */
using System;
using System.Collections.Generic;
using Invector;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes that Unity would load: scene 0 is the splash and main menu, 1 to 10 the levels.
/// </summary>
public static class Scenes
{
    public static void Build(int scene)
    {
        if (scene == 0)
            Menu();
        else
            Level(scene);
    }

    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        // Components are added in the listed order, and GetComponent returns the first of a type.
        var made = new GameObject(name, components);
        // A null parent leaves the object at the root.
        made.transform.parent = parent?.transform;
        return made;
    }

    static GameObject Hidden(GameObject made)
    {
        // GameObject.Find skips objects that are not active in the hierarchy. A hidden object and
        // all its children therefore can't be clicked or addressed by the host until something
        // shows them.
        made.SetActive(false);
        return made;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component =>
        Make(name, parent, typeof(T)).GetComponent<T>();

    static Button MakeButton(string name, GameObject parent, UnityAction onClick)
    {
        var button = Add<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    static GameObject[] Items(string name, GameObject parent, int count, params Type[] components)
    {
        var items = new GameObject[count];
        for (int i = 0; i < count; i++)
            items[i] = Make(name + " " + i, parent, components);
        return items;
    }

    static void Menu()
    {
        var load = Make("Loading", null, typeof(loading), typeof(Image)).GetComponent<loading>();
        load.disclaimer = Make("Disclaimer", load.gameObject);
        Make("Text", load.disclaimer);
        load.fadePanel = Make("SplashFade", load.gameObject, typeof(PlayUIAnim), typeof(Animation));

        var menu = Make("MainMenu", null, typeof(MainMenuController), typeof(AudioSource)).GetComponent<MainMenuController>();
        load.Mainmenu = menu.gameObject;
        menu.Button_Sound = new AudioClip { name = "Button_Sound" };
        // Both panels start hidden, so the menu items and level buttons under them are unreachable
        // until a panel is shown.
        menu.MMPanel = Hidden(Make("MMPanel", null));
        menu.LSPanel = Hidden(Make("LSPanel", null));
        menu.MMItems = Items("MMItems", menu.MMPanel, 2, typeof(PlayUIAnim), typeof(Animation));
        menu.LSItems = Items("LSItems", menu.LSPanel, 2, typeof(PlayUIAnim), typeof(Animation));
        // Item i of both lists gets delay 0.2·(i+1): 0.2 s for the first and 0.4 s for the second.
        for (int i = 0; i < 2; i++)
            menu.MMItems[i].GetComponent<PlayUIAnim>().delay = menu.LSItems[i].GetComponent<PlayUIAnim>().delay = 0.2f * (i + 1);
        menu.FadePanel = Make("FadePanel", null, typeof(EasyTween));
        menu.loading = Hidden(Make("LoadingPanel", null));
        menu.SettingsPanel = Hidden(Make("SettingsPanel", null, typeof(EasyTween)));
        menu.lowQ = MakeButton("LowQ", menu.SettingsPanel, menu.LowQ);
        menu.highQ = MakeButton("HighQ", menu.SettingsPanel, menu.HighQ);
        menu.allLevels = new GameObject[10];
        for (int n = 1; n <= 10; n++)
        {
            // The loop variable is shared by all lambdas and ends at 11. The copy gives each
            // button its own level, so "Level 3" loads level 3.
            int level = n;
            var button = MakeButton("Level " + n, menu.LSPanel, () => menu.LoadLevel(level));
            // Level buttons start locked, so Click reports "can't be clicked" until the menu
            // enables them. allLevels[n - 1] holds level n's button.
            button.interactable = false;
            menu.allLevels[n - 1] = button.gameObject;
        }
        // A root object the host can target as "Exit.ExitFunc" to quit.
        Make("Exit", null, typeof(Exit));
    }

    static void Level(int scene)
    {
        var ui = Make("UIController", null, typeof(UIController), typeof(AudioSource)).GetComponent<UIController>();
        // GameManager and the cutscene manager share one object, so cuts is fetched from it.
        var gm = Make("GameManager", null, typeof(GameManager), typeof(CutSceneManager_New)).GetComponent<GameManager>();
        var cuts = gm.GetComponent<CutSceneManager_New>();
        gm.uicontroller = ui;
        RenderSettings.fog = true;

        // The player carries a plain Collider, which Host passes as the other collider for enter
        // and exit commands.
        gm.player = Make("Player", null, typeof(vCharacter), typeof(vThirdPersonMotor), typeof(vThirdPersonInput),
            typeof(vTopDownController), typeof(PlayerScript), typeof(Animator), typeof(Collider));
        var character = gm.player.GetComponent<vCharacter>();
        // The player starts at half health, 50 of 100.
        character.currentHealth = 50;
        character.maxHealth = 100;
        var weapons = gm.player.GetComponent<PlayerScript>();
        weapons.MeleeWeaponMeshes = Weapons();
        weapons.ThrowWeaponPrefabs = Weapons();
        weapons.RangedWeaponMeshes = Weapons();
        gm.player_Cam = Make("PlayerCamera", null, typeof(Camera), typeof(v3rdPersonCamera));
        gm.player_Cam.GetComponent<Camera>().enabled = false;
        gm.minimapCam = Make("MinimapCamera", null);
        gm.audioManager = new[] { Add<AudioSource>("audioManager 0"), Add<AudioSource>("audioManager 1") };
        gm.levelEnemies = 3;
        gm.allKilledComplete = true;
        // This list must exist before any interactable's trigger adds to it.
        gm.InteractableObjectsInRange = new List<InteractableObjectScript>();
        gm.timerCompleteEvent = new CustomEvents();
        gm.GameStartEvent = new CustomEvents();

        ui.controls = Make("controls", null);
        ui.InGameUI = Make("InGameUI", null);
        ui.vehicleControls = Make("vehicleControls", null);
        ui.steerUI_Car = Make("steerUI_Car", ui.vehicleControls);
        ui.buttonUI_Car = Hidden(Make("buttonUI_Car", ui.vehicleControls));
        ui.SummaryPoint = Make("SummaryPoint", null);
        ui.FadePanel = Make("FadePanel", null, typeof(EasyTween));
        ui.LevelCompletePanel = Panel("LevelCompletePanel");
        ui.LevelFailedPanel = Panel("LevelFailedPanel");
        ui.PausePanel = Panel("PausePanel");
        ui.InventoryPanel = Panel("InventoryPanel");
        ui.Tutorial_Intro_Panel = Panel("Tutorial_Intro_Panel");
        var tutorial = ui.Tutorial_Intro_Panel.GetComponent<EasyTween>();
        // Start lives under the hidden tutorial panel, so it can be clicked only once that panel
        // is shown. With the EasyTween stub, pressing it toggles the panel hidden again, then
        // calls gm.PauseGame(1).
        MakeButton("Start", ui.Tutorial_Intro_Panel, () => { tutorial.OpenCloseObjectAnimation(); gm.PauseGame(1); });
        ui.loadingPanel = Hidden(Make("loadingPanel", null));
        ui.cash_text_UI = Make("Cash", null, typeof(Text));
        ui.people_text_UI = Make("People", null, typeof(Text));
        ui.lockPick_Count_UI = Make("LockPicks", null, typeof(Text));
        ui.timer = Hidden(Make("Timer", null, typeof(Text)));
        // The timer label and GameManager's timertext are the same Text component.
        gm.timertext = ui.timer.GetComponent<Text>();
        ui.zoomIn = Make("ZoomIn", null, typeof(Button), typeof(Image));
        ui.zoomOut = Make("ZoomOut", null, typeof(Button), typeof(Image));
        ui.Detail_Section = new[] { Add<Image>("Detail_Section 0"), Add<Image>("Detail_Section 1") };
        ui.buttonPress = new AudioClip { name = "buttonPress" };
        ui.InteractionButton = Hidden(Make("InteractionButton", null));
        ui.LB_LoadingBarBG = Hidden(Make("LB_LoadingBarBG", null));
        // The fill image is a child of the hidden bar background, so it appears only with the bar.
        ui.LB_LoadingBarImage = Add<Image>("LB_LoadingBarImage", ui.LB_LoadingBarBG);

        ShopItems(gm);
        var table = Interactable("Table", InteractableObjectScript.ActionType.WorkingOnTable, new Vector3(2, 0, 0));
        // Completing the table's loading bar invokes workDone, which adds 100 cash.
        table.workDone.AddListener(() => gm.AddCash(100));
        gm.piano = Interactable("Piano", InteractableObjectScript.ActionType.Piano, new Vector3(0, 0, 4)).gameObject;
        gm.guitar = Interactable("Guitar", InteractableObjectScript.ActionType.Guitar, new Vector3(-5, 0, 0)).gameObject;
        gm.pianoPlay = Hidden(Make("PianoPlay", null));
        gm.guitarPlay = Hidden(Make("GuitarPlay", null));
        // The break area has no collider. It is entered only through the host's enter command,
        // which sends OnTriggerEnter directly.
        var breakArea = Add<TriggerActionScript_Old>("BreakArea");
        breakArea.pointText = Add<Text>("pointText");
        breakArea.conversationCompleted = new CustomEvents();
        // Finishing the break-area conversation calls LevelComplete_Direct(1).
        breakArea.conversationCompleted.AddListener(() => gm.LevelComplete_Direct(1));
        // Car is a child of CarBody, which holds the Rigidbody.
        gm.currentCar = Make("Car", Make("CarBody", null, typeof(Rigidbody)));
        Add<SC_Manager>("SC_Manager").RateUsPanel = Hidden(Make("RateUsPanel", null));

        var props = Make("CutScenes_Samaan", null);
        // Empty arrays, not null, leave levels other than 1 with no cutscene objects.
        cuts.Intro_CutScenes = new GameObject[0];
        cuts.cutscenes_Texts_Black = new GameObject[0];
        cuts.cutscenes_Texts_Cam = new GameObject[0];
        cuts.thirdPersonCamera = gm.player_Cam;
        // Scene 1 gets two of each cutscene object, all hidden, and a start event that calls
        // PauseGame(1). Every other scene takes the else branch.
        if (scene == 1)
        {
            cuts.hasCutscene = true;
            cuts.Intro_CutScenes = Items("CutScene", props, 2, typeof(AudioSource));
            cuts.cutscenes_Texts_Cam = Items("Caption", null, 2, typeof(EasyTween));
            cuts.cutscenes_Texts_Black = Items("BlackText", null, 2);
            // All cutscene objects, captions and black texts are hidden after creation.
            foreach (var hidden in new[] { cuts.Intro_CutScenes, cuts.cutscenes_Texts_Cam, cuts.cutscenes_Texts_Black })
                Array.ForEach(hidden, o => o.SetActive(false));
            gm.GameStartEvent.AddListener(() => gm.PauseGame(1));
        }
        else
        {
            gm.useTimer = true;
            gm.Level_clockTime = 60;
            gm.GameStartEvent.AddListener(gm.StartTimer);
        }
        // Scene 2 also went through the else branch, so it runs the 60 s timer and additionally
        // starts the Thunder coroutine by name. Scenes 3 to 10 get the timer only.
        if (scene == 2)
            gm.GameStartEvent.AddListener(() => gm.StartCoroutine("Thunder"));
    }

    /// <summary>
    /// Panels are root objects with an EasyTween and start hidden.
    /// </summary>
    static GameObject Panel(string name) => Hidden(Make(name, null, typeof(EasyTween)));

    /// <summary>
    /// A fresh array on each call keeps the melee, throw and ranged lists from sharing Weapon
    /// objects.
    /// </summary>
    static PlayerScript.Weapon[] Weapons() => new[]
    {
        new PlayerScript.Weapon { maxRounds = 5 },
        new PlayerScript.Weapon { maxRounds = 10 }
    };

    static void ShopItems(GameManager gm)
    {
        var hud = Make("hud", null, typeof(vHUDController));
        var buyButton = Hidden(Make("buyButton", null));
        var buyText = Add<Text>("buyText");
        // Columns are name, type, value, cost and buyid. For example, "health" has value 25 and
        // cost 50, so entering its trigger shows "50$".
        var shop = new (string name, vHealthItem.ItemType type, float value, float cost, int buyid)[]
        {
            ("health", vHealthItem.ItemType.Health, 25, 50, 0),
            ("lockpick", vHealthItem.ItemType.LockPick, 5, 20, 0),
            ("melee knife", vHealthItem.ItemType.MeleeWeapon, 0, 100, 0),
            ("throwable grenade", vHealthItem.ItemType.ThrowWeapon, 0, 100, 1),
            ("ranged pistol", vHealthItem.ItemType.RangedWeapon, 0, 200, 1)
        };
        // Every item shares the same hud, buy button and buy text. Names with spaces still work
        // for enter and exit, because Host keeps the whole rest of the line as the object name.
        foreach (var (name, type, value, cost, buyid) in shop)
        {
            var item = Make(name, null, typeof(vHealthItem), typeof(AudioSource), typeof(Collider)).GetComponent<vHealthItem>();
            item.Item_Type = type;
            item.value = value;
            item.item_cost = cost;
            item.buyid = buyid;
            item.noOfBought = 2;
            item.hud = hud;
            item.buyButton = buyButton;
            item.buyText = buyText;
            item.NoOfBought = new UnityEvent();
            item.ThisBought = new UnityEvent();
        }
    }

    /// <summary>
    /// Each interactable is a root object at the given position, and its audioS is wired to its own
    /// AudioSource.
    /// </summary>
    static InteractableObjectScript Interactable(string name, InteractableObjectScript.ActionType type, Vector3 position)
    {
        var interactable = Make(name, null, typeof(InteractableObjectScript), typeof(AudioSource)).GetComponent<InteractableObjectScript>();
        interactable.transform.position = position;
        interactable.A_Type = type;
        interactable.audioS = interactable.GetComponent<AudioSource>();
        interactable.workDone = new CustomEvents();
        return interactable;
    }
}
