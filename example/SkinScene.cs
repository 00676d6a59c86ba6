/*
 * Builds the game's object graph in code. Load creates two inactive roots, one for prefab
 * templates and one for the scene. Build fills them and hands each component its serialized fields
 * through Host.Set, and only then is the scene root activated. Seven skins in three groups back
 * the skin data manager, each with one blank car per colour. The public fields expose the built
 * components so Program can tap, drag and print them, and StartGame must run after Load because it
 * prepares the showroom and skin list from the current skin.
 */
using System;
using System.Collections.Generic;
using Dralavel;
using HyperCasual.Consent;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Loads the scene as the engine would: objects are made inactive, their serialized fields are set,
    /// then the scene is activated. The art is blank: every car is an empty GameObject with CarSkin.
    /// </summary>
    public class SkinScene
    {
        /// <summary>
        /// Colour names by index; Table reads one name per colour, so a skin may list at most three
        /// colours.
        /// </summary>
        public static readonly string[] Colors = { "Red", "Blue", "Green" };
        /// <summary>
        /// Given to ScrollSnap as its pageWidth and used by Program's swipe arithmetic; the two
        /// must stay equal for a swipe to land on the requested page.
        /// </summary>
        public const float PageWidth = 1080f;

        public SkinList SkinList;
        public ScrollSnap ScrollSnap;
        public Transform Pages;
        public ShowRoom ShowRoom;
        public Transform Model;
        public ColorButtonSpawner ColorButtons;
        public NewColorButton NewColorButton;
        public UnlockRandomButton RandomButton;
        public Transform TabDot;
        public ImageParts TapGuard;
        public ImageParts ShowRoomGuard;
        public BannerArea BannerArea;
        public ConsentManager Consent;
        public GameObject ConsentDialog;
        public GameObject Player;

        /// <summary>
        /// Stays inactive, so the templates under it never run; Spawner copies them into active
        /// parents.
        /// </summary>
        readonly Transform prefabs;
        /// <summary>
        /// Inactive until Build has set every field; activating it at the end lets components wake
        /// with their references already in place.
        /// </summary>
        readonly Transform root;

        SkinScene()
        {
            this.prefabs = new GameObject("Prefabs").transform;
            this.prefabs.gameObject.SetActive(false);
            this.root = new GameObject("Scene").transform;
            this.root.gameObject.SetActive(false);
        }

        public static SkinScene Load()
        {
            var scene = new SkinScene();
            scene.Build();
            scene.root.gameObject.SetActive(true);
            return scene;
        }

        /// <summary>
        /// Parents the object before setting its active flag; extra component types such as
        /// RectTransform are added at creation.
        /// </summary>
        GameObject Node(string name, Transform parent, bool active = true, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// fields holds name/value pairs, e.g. ("prefab", carItem); an odd count would read past
        /// the end on the last pair.
        /// </summary>
        T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            var component = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2)
            {
                Host.Set(component, (string)fields[i], fields[i + 1]);
            }
            return component;
        }

        SkinTable Table(GroupType type, params (int id, string name, int colors)[] skins)
        {
            var table = ScriptableObject.CreateInstance<SkinTable>();
            table.groupType = type;
            table.skinList = new List<SkinInfo>();
            foreach (var skin in skins)
            {
                // One template car per colour, named by skin plus colour; e.g. (1, "Coupe", 2)
                // gives "Coupe Red" and "Coupe Blue".
                var info = new SkinInfo { id = skin.id, name = skin.name, skins = new List<GameObject>() };
                for (int c = 0; c < skin.colors; c++)
                {
                    var car = Node(skin.name + " " + Colors[c], this.prefabs);
                    Add<CarSkin>(car);
                    info.skins.Add(car);
                }
                table.skinList.Add(info);
            }
            return table;
        }

        void Build()
        {
            // Skin ids run from 0 to 6 across all three groups, with no repeats.
            var tables = new List<SkinTable>
            {
                Table(GroupType.Skin, (0, "DefaultCar", 3), (1, "Coupe", 2), (2, "Cabrio", 3)),
                Table(GroupType.Sports, (3, "Racer", 3), (4, "Roadster", 2)),
                Table(GroupType.Truck, (5, "Pickup", 2), (6, "Hauler", 3)),
            };
            Add<SkinDataManager>(Node("SkinDataManager", this.root), "skinTableList", tables);

            // Starts hidden and is handed to ConsentManager as its dialog field.
            this.ConsentDialog = Node("ConsentDialog", this.root, false);
            this.Consent = Add<ConsentManager>(Node("ConsentManager", this.root), "dialog", this.ConsentDialog);
            this.Player = Node("Player", this.root);
            Add<PlayerModel>(this.Player);
            Add<ThisGameManager>(Node("GameManager", this.root), "player", this.Player);

            var carItem = Node("CarItem", this.prefabs);
            // Lock is created before Frame, which makes Frame child 1; Program's printout reads
            // that child as the selected mark.
            Add<CarItem>(carItem, "lockMark", Node("Lock", carItem.transform), "selectFrame", Node("Frame", carItem.transform));
            var page = Node("Page", this.prefabs, true, typeof(RectTransform));
            // Cars is the page's first child, which is why CarsOfPage reads child 0 of each page.
            var cars = Add<Spawner>(Node("Cars", page.transform), "prefab", carItem);
            Add<SkinGroup>(page, "spawner", cars);
            var dot = Node("Dot", this.prefabs);
            Node("Mark", dot.transform, false);
            var colorButton = Node("ColorButton", this.prefabs);
            Add<Button>(colorButton);

            var screen = Node("SkinScreen", this.root).transform;
            this.Pages = Node("Pages", screen).transform;
            var pages = Add<Spawner>(this.Pages.gameObject, "prefab", page);
            this.ScrollSnap = Add<ScrollSnap>(Node("ScrollSnap", screen), "pageWidth", PageWidth);
            var showRoom = Node("ShowRoom", screen);
            this.Model = Node("Model", showRoom.transform).transform;
            // Both guard windows start inactive, so Program's tap check passes right after
            // loading.
            this.ShowRoomGuard = Add<ImageParts>(Node("GuardWindow", screen, false));
            this.ShowRoom = Add<ShowRoom>(showRoom,
                "model", Add<MapObject>(this.Model.gameObject),
                "praiseEffect", Add<BaseEffect>(Node("PraiseEffect", showRoom.transform, false)),
                "guardWindow", this.ShowRoomGuard,
                "newColorCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
            this.TapGuard = Add<ImageParts>(Node("TapGuard", screen, false));
            this.TabDot = Node("TabDot", screen).transform;
            this.ColorButtons = Add<ColorButtonSpawner>(Node("ColorButtons", screen), "prefab", colorButton);
            var skinList = Node("SkinList", screen);
            this.RandomButton = Add<UnlockRandomButton>(Node("UnlockRandomButton", screen));
            this.NewColorButton = Add<NewColorButton>(Node("NewColorButton", screen));
            this.SkinList = Add<SkinList>(skinList,
                "spawner", pages,
                "scrollSnap", this.ScrollSnap,
                "showRoom", this.ShowRoom,
                "tapGuardWindow", this.TapGuard,
                "unlockRandomButton", this.RandomButton,
                "tabDot", Add<TabDot>(this.TabDot.gameObject, "prefab", dot),
                "colorButtonSpawner", this.ColorButtons,
                "newColorButton", this.NewColorButton);
            // Set after SkinList exists, because the two buttons and SkinList refer to each other.
            Host.Set(this.RandomButton, "skinList", this.SkinList);
            Host.Set(this.NewColorButton, "skinList", this.SkinList);

            // Starts 1080 wide and 0 high; the printed banner area height comes from this size.
            var banner = Node("BannerArea", screen, true, typeof(RectTransform));
            ((RectTransform)banner.transform).sizeDelta = new Vector2(1080f, 0f);
            this.BannerArea = Add<BannerArea>(banner);
        }

        /// <summary>
        /// What the game's own start code calls once the scene is loaded.
        /// </summary>
        public void StartGame()
        {
            // Ad setup runs in this order before the screens. The showroom and skin list are both
            // prepared with the same current skin before the showroom is shown.
            var ads = HyperCasual.Ads.AdManager.Instance;
            ads.Init();
            ads.InitAdMediation();
            ads.InitAdUnits();
            var current = SkinDataManager.Instance.GetCurrentSkinInfo();
            this.ShowRoom.Prepare(current);
            this.SkinList.Prepare(current);
            this.ShowRoom.Show();
        }

        /// <summary>
        /// The cars of the current page.
        /// </summary>
        public List<CarItem> CarsOfPage()
        {
            var cars = new List<CarItem>();
            // Page transforms are indexed by ScrollSnap's current page; child 0 is each page's
            // Cars spawner, whose children are the car items in spawn order.
            var carsRoot = this.Pages.GetChild(this.ScrollSnap.CurrentPage).GetChild(0);
            for (int i = 0; i < carsRoot.childCount; i++)
            {
                cars.Add(carsRoot.GetChild(i).GetComponent<CarItem>());
            }
            return cars;
        }

        public List<Button> ColorButtonList()
        {
            var buttons = new List<Button>();
            // Buttons are listed in child order, which is their spawn order and matches colour
            // indices.
            for (int i = 0; i < this.ColorButtons.transform.childCount; i++)
            {
                buttons.Add(this.ColorButtons.transform.GetChild(i).GetComponent<Button>());
            }
            return buttons;
        }

        /// <summary>
        /// The name of the car shown under a parent (the showroom's model, the player), without "(Clone)".
        /// </summary>
        public static string CarUnder(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                // The first child carrying CarSkin wins; e.g. "Racer Red(Clone)" prints as "Racer
                // Red", and a parent with no such child gives "none".
                if (parent.GetChild(i).GetComponent<CarSkin>() != null)
                {
                    return parent.GetChild(i).name.Replace("(Clone)", "");
                }
            }
            return "none";
        }
    }
}
