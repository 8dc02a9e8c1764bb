// The scenes, built as Unity would load them from the scene files (which are not here): each
// object with the values the inspector would give it. Missing art is blank.
using System;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Host.Start sets this as SceneManager's builder. A name not listed in the switch adds no
    /// objects.
    /// </summary>
    public static void Build(string name)
    {
        switch (name)
        {
            case "Loading":
                Loading();
                break;
            case "HomeScene":
                Home();
                break;
            case "GameScene":
                Game();
                break;
        }
    }

    static void Loading()
    {
        GameConfig config = Add<GameConfig>("GameConfig", tag: "GameConfig");
        // PopupControl.RateClick adds Application.identifier to this base to make the store link.
        config.LINK_BASE_GOOGLE_PLAY = "https://play.google.com/store/apps/details?id=";
        // 24 levels: rows 4 to 6, columns 4 to 18 (always even), the nine TypeMove values in turn.
        config.levels = Enumerable.Range(0, 24).Select(i => new LevelData
        {
            level = "Level " + (i + 1),
            typeMove = (TypeMove)(i % 9),
            time = 60 + 10 * i,
            totalRow = 4 + i / 8,
            totalColumn = 4 + 2 * (i / 3),
            maxItem = 8 + i,
        }).ToArray();
        Add<Database>("Database", tag: "Database");
        GameObject sound = New("EffectsSound", tag: "EffectsSound");
        // The sources are added in this order: effects, alertTime, music. The music clip is
        // therefore index 2 below.
        foreach (string clip in new[] { "effects", "alertTime", "music" }) sound.AddComponent<AudioSource>().clip = new AudioClip { name = clip };
        sound.GetComponents<AudioSource>()[2].Play();
        // Fill gives EffectsSound's unset engine-type fields new child objects. It does not
        // connect them to the three AudioSources on this object.
        Fill(sound.AddComponent<EffectsSound>());
        Add<Utillib>("Utillib", tag: "Utillib");
        GameObject ads = New("Ads", tag: "Ads");
        ads.AddComponent<UnityAds>();
        ads.AddComponent<AdMobAds>();
        Add<PurchaserManager>("PurchaserManager");
        // The Loading scene's LoadScene goes on to HomeScene.
        Add<LoadScene>("LoadScene", tag: "CanvasLoading").nameSceneDefault = "HomeScene";
        New("Camera", tag: "MainCamera").AddComponent<Camera>();
    }

    static void Home()
    {
        // Add has already run Fill, so btnPlay holds a child object here. Otherwise the chained
        // call would throw on null.
        Add<HomeControl>("HomeControl").btnPlay.gameObject.AddComponent<DOTweenAnimation>();
        Add<MediaControl>("MediaControl");
        Add<LeaderboardManager>("LeaderboardManager");
        PopupControl popups = New("PopupControl").AddComponent<PopupControl>();
        // The popup is parented under PopupControl, so the HidePopups loop gives it a title and
        // hides it.
        popups.popupShop = Add<Popup.ShopManager>("popupShop", popups.transform);
        popups.popupShop.txtTitleItemSearch.text = "+{0}";
        // buySuccess has no parent, so HidePopups neither hides it nor titles it, and it stays
        // active.
        popups.buySuccess = Add<Popup.BuySuccess>("buySuccess");
        popups.buySuccess.txtMessageBuySuccess.text = "Bought {0}";
        // Must run after every popup is parented, because it walks PopupControl's children as they
        // are at this moment.
        HidePopups(popups);
    }

    static void Game()
    {
        GameControl game = Add<GameControl>("GameControl");
        game.pair = game.gameObject.AddComponent<Pair>();
        GameUIControl ui = Add<GameUIControl>("GameUIControl");
        ui.starOnProgressBar = Stars(ui.transform);
        ui.animVibratoTextCountTime = ui.txtCountTime.gameObject.AddComponent<DOTweenAnimation>();
        ui.colorDefault = new Color(1, 1, 1, 1);
        ui.colorAlert = new Color(1, 0, 0, 1);
        ui.colorDefaultNightMode = new Color(0.8f, 0.8f, 0.8f, 1);
        ui.background.color = new Color(0, 0, 0, 0);

        // Built with New and AddComponent rather than Add, so the fields below are set first. Fill
        // then skips them because it touches only null fields.
        MatrixItemControl matrix = New("MatrixItemControl").AddComponent<MatrixItemControl>();
        matrix.gridLayoutGroup = New("rootView", matrix.transform).AddComponent<GridLayoutGroup>();
        matrix.gridLayoutGroup.spacing = new Vector2(10, 10);
        matrix.rootView = matrix.gridLayoutGroup.gameObject;
        // A prefab is not in the scene: it sits under an inactive object, so only its clones run.
        GameObject prefabs = New("prefabs");
        prefabs.SetActive(false);
        Item item = Add<Item>("item", prefabs.transform);
        ((RectTransform)item.transform).sizeDelta = new Vector2(100, 100);
        matrix.itemPrefab = item.gameObject;
        matrix.durationMove = 0.3f;
        Fill(matrix);

        Effects effects = New("Effects").AddComponent<Effects>();
        effects.particleMovePrefabs = New("particleMove", effects.transform);
        effects.particleMovePrefabs.AddComponent<ParticleSystem>();
        Fill(effects);
        // There is one sprite for each item the largest level uses: maxItem 8 + 23 = 31, so tile0
        // to tile30. It reads the levels that the Loading scene gave GameConfig.
        Add<Theme>("Theme").sprites = Enumerable.Range(0, GameConfig.Instance.levels.Max(l => l.maxItem))
            .Select(i => new Sprite { name = "tile" + i }).ToArray();
        Add<AdsGameManager>("AdsGameManager");

        PopupControl popups = New("PopupControl").AddComponent<PopupControl>();
        Popup.Win win = popups.popupWin = Add<Popup.Win>("popupWin", popups.transform);
        win.star = Stars(win.transform);
        win.btnX2SearchWin.AddComponent<DOTweenAnimation>();
        win.btnX2SwapWin.AddComponent<DOTweenAnimation>();
        win.txtBtnSearch.text = "x2 +{0}";
        HidePopups(popups);
    }

    /// <summary>
    /// Three Images, star0 to star2, under the parent, each with its own DOTweenAnimation.
    /// </summary>
    static Image[] Stars(Transform parent) => Enumerable.Range(0, 3).Select(i =>
    {
        Image star = New("star" + i, parent).AddComponent<Image>();
        star.gameObject.AddComponent<DOTweenAnimation>();
        return star;
    }).ToArray();

    // Each popup gets a title and is hidden until shown.
    static void HidePopups(PopupControl popups)
    {
        // Fill makes every unset GameObject or Text field of PopupControl a direct child of it.
        // Those children are what the loop below treats as popups.
        Fill(popups);
        // Moving the two texts under popupTarget makes them show and hide with it, and keeps them
        // out of the loop below.
        popups.txtTargetLevel.transform.parent = popups.popupTarget.transform;
        popups.txtTargetScore.transform.parent = popups.popupTarget.transform;
        // For example, in the game scene popupWin and the GameObjects Fill made, such as
        // popupFailed and popupPause, each get a "title" Text and are deactivated.
        foreach (Transform popup in popups.transform)
        {
            New("title", popup).AddComponent<Text>().text = popup.gameObject.name;
            popup.gameObject.SetActive(false);
        }
    }

    static GameObject New(string name, Transform parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// The component is filled before it is returned. Callers that must set fields first use New,
    /// AddComponent and a later Fill instead.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, string tag = "Untagged") where T : Component =>
        Fill(New(name, parent, tag).AddComponent<T>());

    // Gives each inspector field of the engine's types that is still unset an object of its own,
    // a child of the behaviour's object named after the field.
    static T Fill<T>(T behaviour) where T : Component
    {
        // GetFields on the runtime type does not return private fields declared in base classes,
        // so those are never filled.
        foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            Type type = field.FieldType;
            // Fields are skipped if already set, if neither public nor [SerializeField], or if
            // their type lies outside UnityEngine's namespaces. So a string or Popup.Win field is
            // skipped, and so is a Color field, whose boxed value is never null.
            if (field.GetValue(behaviour) != null || !(field.IsPublic || field.IsDefined(typeof(SerializeField))) || type.Namespace?.StartsWith("UnityEngine") != true) continue;
            // A GameObject field gets a new child object, and a Component field gets a new child
            // carrying that component. Any other UnityEngine.Object, such as an AudioClip, is
            // created without a scene object. Anything else gives null: a Sprite[] passes the
            // namespace test, since an array takes its element's namespace, but is an Object
            // subclass neither.
            Object value = type == typeof(GameObject) ? New(field.Name, behaviour.transform)
                : type.IsSubclassOf(typeof(Component)) ? New(field.Name, behaviour.transform).AddComponent(type)
                : type.IsSubclassOf(typeof(Object)) ? (Object)Activator.CreateInstance(type) : null;
            if (value is null) continue;
            // The field's name is used only where the new object has none yet.
            value.name ??= field.Name;
            field.SetValue(behaviour, value);
        }
        return behaviour;
    }
}
