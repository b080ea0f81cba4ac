// The PlayerShip, Descent and Garage scenes of the scene table (see SceneTable.cs).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static partial class SceneTable
{
    static void RegisterShipPrefabs()
    {
        Resources.Register("Loot Chest", LootChest);
    }

    static void BuildPlayerShip()
    {
        SceneTouchHand(Camera());
        SceneDialog();
        var ship = Root<PlayerShipEvents>();
        // Stands for the scene's platform objects: Awake switches on the second of two.
        ship.platformGameCenterObjects = new[] { Node(ship.gameObject, "GameCenter"), Node(ship.gameObject, "GooglePlay") };
        // Stands for the scene's planet materials: one per TrackEnvironment, as the lookup needs.
        ship.planetMaterials = Enum.GetValues(typeof(TrackEnvironment)).Cast<TrackEnvironment>()
            .ToDictionary(e => e, e => new Material { name = e.ToString() });
        ship.clockPanel = ShipClock(ship);
        ship.piggyPanel = ship.Child<PiggyBankUI>().OwnTweens();
        ship.calendarPanel = SceneCalendar(ship, false);
        // Stands for the scene's limited offer: HideModal waits for its first item's tween and
        // disables the panel when the others end, so it holds two, the second its buy button (the
        // offer's product, bought through the store while the scene's loading modal shows).
        var offer = ship.specialOfferUI = ship.Child<SpecialOfferUI>("Special Offer");
        var buy = offer.Child<MenuScaleTween>("Buy");
        buy.gameObject.AddComponent<IAPButton>().iap = InAppPurchase.FreeCheckpoints24Offer;
        offer.menuItems = new[] { offer.Child<MenuScaleTween>("Panel"), buy };
        LoadingModal();
        // Stands for the scene's buttons and the handlers they call.
        ship.garageButton = UiButton(ship, "Garage", ship.startGarage);
        ship.playButton = UiButton(ship, "Play", ship.startRace);
        ship.calendarButton = UiButton(ship, "Calendar", ship.ShowCalendar);
        ship.calendarBackButton = UiButton(ship, "Calendar Back", ship.HideCalendar);
    }

    static void BuildDescent()
    {
        SceneTouchHand(Camera());
        SceneDialog();
        var descent = Root<Descent>().OwnTweens();
        descent.transitionPanel = SceneTransition(descent);
        // Stands for the scene's calendar: the one where a day is picked.
        descent.calendarPanel = SceneCalendar(descent, true);
        // Stands for the scene's leaderboard panel: HideLeaderboard disables it when its second item's tween ends.
        descent.leaderboardPanel = descent.Child<MiniLeaderboardsUI>().OwnTweens();
        descent.leaderboardPanel.menuItems = new[] { descent.leaderboardPanel.Child<MenuTween>("Title"), descent.leaderboardPanel.Child<MenuTween>("Board") };
        // Stands for the scene's buttons and the handlers they call.
        descent.nextButton = UiButton(descent, "Next", descent.GoToGame);
        descent.nextAdButton = UiButton(descent, "Next Ad", descent.GoToDate).gameObject;
        // The scene opens on today: the ad-gated button for past days starts hidden.
        descent.nextAdButton.SetActive(false);
        UiButton(descent, "Today", descent.BackToToday);
    }

    static void BuildGarage()
    {
        SceneTouchHand(Camera());
        SceneDialog();
        var garage = Root<GarageEvents>().OwnTweens();
        garage.transitionPanel = SceneTransition(garage);
        // Stands for the scene's car: the player's car, which PlayerControl builds from the saved
        // setup, with the player's input switched off (updateDisabled).
        garage.car = Root<Garage>().car = Car(new GameObject("Car"), true);
        garage.car.GetComponent<PlayerControl>().updateDisabled = true;
        garage.piggyBankUI = garage.Child<PiggyBankUI>().OwnTweens();
        // Stands for the scene's three stat bars, one per stat.
        garage.speedStatBar = garage.Child<StatBar>("Speed");
        garage.flipStatBar = garage.Child<StatBar>("Flip");
        garage.armorStatBar = garage.Child<StatBar>("Armor");
        // Stands for the scene's five tabs (front, middle, back, wheels, paint) and the new-part
        // badges of the four part tabs, in PartType order from Back.
        garage.tabs = new[] { "Front", "Middle", "Back", "Wheels", "Paint" }.Select(n => garage.Child<MenuTween>(n + " Tab")).ToArray();
        garage.notificationIconsPartTypeOrder = new[] { PartType.Back, PartType.Middle, PartType.Front, PartType.Wheel }
            .Select(t => garage.Child<Image>(t + " Badge")).ToArray();
        garage.equipButton = garage.Child<GarageEquipButton>().OwnTweens();
        // Stands for the scene's carousel: its pages are the content panel's children, and a page
        // change calls the garage's handler.
        var carousel = garage.horizontalScrollSnap = garage.Child<HorizontalScrollSnap>("Carousel");
        carousel.ScreensContainer = garage.carouselContentPanel = Node(carousel.gameObject, "Content").transform;
        carousel.OnSelectionPageChangedEvent.AddListener(garage.PageChanged);
        garage.upgradeModalUI = UpgradeModal(garage);
    }

    /// <summary>
    /// The loot crate's prefab, as ResourceSystem.lootChest holds it: the crate on a child of the
    /// prefab's root, which it destroys when done, with tweens, a junk bank, a tap hand and a camera
    /// wiggle of its own (a prefab holds no scene objects). The rest is left to the placeholders.
    /// </summary>
    static void LootChest(GameObject root)
    {
        var crate = Node(root, "Chest").AddComponent<LootCrate>();
        crate.parentPrefab = root;
        // Stands for the crate's interface, hidden until it opens: the equip button and the scrap
        // button (shown for a duplicate), each calling its handler.
        crate.LootUICanvas = Node(root, "Loot UI");
        crate.equipButton = UiButton(crate.LootUICanvas.transform, "Equip", crate.EquipNow);
        crate.scrapButton = UiButton(crate.LootUICanvas.transform, "Scrap", crate.ScrapThisPart).gameObject.AddComponent<MenuScaleTween>();
        crate.OwnTweens();
        crate.junkBank = Node(root, "Junk Bank").AddComponent<JunkBankUI>();
        crate.touchHand = Node(root, "Touch Hand").AddComponent<TouchIcons>();
        crate.wiggleCam = Node(root, "Loot Camera").AddComponent<WiggleMotion>();
        crate.LootCamera = crate.wiggleCam.gameObject;
    }

    /// <summary>
    /// Stands for the garage's upgrade dialog: the three stat labels before and after, three stars
    /// each, and the panel whose tween HideUpgradeModal waits for.
    /// </summary>
    static UpgradeModalUI UpgradeModal(Component parent)
    {
        var modal = parent.Child<UpgradeModalUI>("Upgrade Modal");
        modal.menuItems = new[] { modal.Child<MenuScaleTween>("Panel") };
        modal.beforeStatLabels = Enumerable.Range(0, 3).Select(i => modal.Child<TMPro.TextMeshProUGUI>("Before " + i)).ToArray();
        modal.afterStatLabels = Enumerable.Range(0, 3).Select(i => modal.Child<TMPro.TextMeshProUGUI>("After " + i)).ToArray();
        modal.beforeStars = Enumerable.Range(0, 3).Select(i => modal.Child<Image>("Star Before " + i)).ToArray();
        modal.afterStars = Enumerable.Range(0, 3).Select(i => modal.Child<Image>("Star After " + i)).ToArray();
        modal.partImages = new[] { modal.Child<Image>("Part") };
        return modal;
    }

    /// <summary>
    /// Stands for the scene's dialog: an object that starts (and hides itself) before the scene's
    /// events start, so the first tutorial line they show stays up.
    /// </summary>
    static Dialog SceneDialog() => Root<Dialog>().OwnTweens();

    /// <summary>
    /// Stands for the scene's tutorial hand (the scene's panels take it as their placeholder): it
    /// sits on the UI canvas, whose camera it measures the buttons it points at with.
    /// </summary>
    static void SceneTouchHand(Camera camera)
    {
        var canvas = Root<Canvas>();
        canvas.worldCamera = camera;
        canvas.rectTransform().sizeDelta = new Vector2(Screen.width, Screen.height);
        canvas.Child<TouchIcons>("Touch Hand");
    }

    /// <summary>Stands for the scene's transition panel, which slides on a tween of its own.</summary>
    static TransitionPanel SceneTransition(Component parent) => parent.Child<TransitionPanel>().OwnTweens();

    /// <summary>Stands for a scene's calendar, its month buttons and the tween that closes it.</summary>
    static CalendarUI SceneCalendar(Component parent, bool interactive)
    {
        var calendar = parent.Child<CalendarUI>().OwnTweens();
        calendar.interactiveContext = interactive;
        calendar.previousButton = UiButton(calendar, "Previous Month", calendar.PreviousMonth);
        calendar.nextButton = UiButton(calendar, "Next Month", calendar.NextMonth);
        return calendar;
    }

    /// <summary>The ship's clock: stands for its six digit images and the ten digit sprites 0 to 9.</summary>
    static ClockUI ShipClock(Component parent)
    {
        var clock = parent.Child<ClockUI>("Clock");
        clock.times = Enumerable.Range(0, 6).Select(i => clock.Child<Image>("Digit " + i)).ToArray();
        clock.numbers = Blank<Sprite>(10);
        return clock;
    }

    static Button UiButton(Component parent, string name, UnityAction onClick)
    {
        var button = parent.Child<Button>(name + " Button");
        UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, onClick);
        return button;
    }

    /// <summary>
    /// In the scenes each of a panel's tween fields holds a tween on an object of its own (a blank
    /// placeholder would share one scene tween, and one tween's cancel would stop another's).
    /// </summary>
    static T OwnTweens<T>(this T component) where T : Component
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if ((field.FieldType == typeof(MenuTween) || field.FieldType == typeof(MenuScaleTween)) && field.GetValue(component) == null)
            {
                field.SetValue(component, Node(component.gameObject, field.Name).AddComponent(field.FieldType));
            }
        }
        return component;
    }
}
