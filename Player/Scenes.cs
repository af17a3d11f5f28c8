/*
 * Builds each scene's objects by calling down a chain of helpers. Node makes an object with
 * components and parents it, keeping its local values. Ui adds a RectTransform and sets the
 * position and size, and Btn, Tab, Canvas and ColorBox build on Ui. BuildMain makes the prefabs
 * and managers first, then the canvas UI. It wires each inspector field after the object it points
 * to exists, and hides panels only once their children and references are set.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the game's scenes in code, as the engine would load them: the objects, names, components
/// and inspector values the scripts look up, the buttons wired as a scene wires them, and the
/// prefabs kept outside the scene. UI positions are pixels from the parent's centre.
/// </summary>
public static class Scenes
{
    public static void BuildStart()
    {
        // Canvas adds the StartUIController, so GetComponent on the next line finds it and the
        // StartBtn listener is bound to that same instance.
        Transform canvas = Canvas(typeof(StartUIController));
        Btn("StartBtn", canvas, 0, 0, canvas.GetComponent<StartUIController>().OnStartBtnClick);
    }

    public static void BuildMain()
    {
        // Player sets Screen before loading a scene, so every layout number follows the --screen
        // setting; at 720x1280, w/2 = 360 and h/2 = 640.
        int w = Screen.width, h = Screen.height;
        Node("EventSystem", null, typeof(EventSystem));
        GameObject camera = Node("Main Camera", null, typeof(Camera), typeof(Physics2DRaycaster));
        camera.transform.localPosition = new Vector3(0, 0, -10);
        // The same raycaster is handed to HelpInfo and UIController below. While it is disabled,
        // Player's "down" command only logs a miss, so figures and stickers cannot be pressed
        // until something enables it.
        var raycaster = camera.GetComponent<Physics2DRaycaster>();
        // Off until the guide ends.
        raycaster.enabled = false;
        Transform background = Node("Background", null, typeof(SpriteRenderer)).transform;
        background.GetComponent<SpriteRenderer>().sprite = Art("Decorations/background1");
        background.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
        Transform character = Node("Character", null).transform;
        Transform stickers = Node("Stickers", null).transform;
        // The figure is built without a parent and kept as the prefab, which UIController also
        // receives as BodyPrefab; the visible figure is an instance of it.
        GameObject bodyPrefab = Engine.Prefab(Body(null));
        GameObject body = Object.Instantiate(bodyPrefab, character, false);
        // Naming the instance "Body" makes "Character/Body" the path that Player commands and
        // lookups by name use.
        body.name = "Body";
        // DecorationController gets this as its only prefab and Stickers as its only parent.
        GameObject stickerPrefab = Engine.Prefab(Node("Sticker", null, typeof(SpriteRenderer), typeof(DecorationInteractionController)));
        stickerPrefab.GetComponent<SpriteRenderer>().sortingLayerName = "Decoration";
        GameObject itemToggle = Engine.Prefab(Tab("ItemToggle", null, 0, 0));
        GameObject itemButton = Engine.Prefab(Ui("ItemButton", null, 0, 0, 100, 100, typeof(Image), typeof(Button)));
        GameObject lump = Engine.Prefab(Tab("Lump", null, 0, 0));

        // All manager scripts share one object, and AudioManager plays through the AudioSource on
        // that same object.
        GameObject managers = Node("GameManager", null, typeof(Data), typeof(AudioSource), typeof(AudioManager), typeof(UIController),
            typeof(BodyController), typeof(DecorationController), typeof(EasyTouch));
        managers.GetComponent<AudioManager>().EffectSource = managers.GetComponent<AudioSource>();
        var ui = managers.GetComponent<UIController>();
        var bodies = managers.GetComponent<BodyController>();
        bodies.Body = body.transform;
        bodies.InitalUpper = Art("Clothes/upper0");
        bodies.InitalLower = Art("Clothes/lower0");
        // The order base, line, subline matches the children of the figure's Skin slot, which Fill
        // sets by index.
        bodies.InitalSkin = new[] { Art("Faces/skin/base"), Art("Faces/skin/line"), Art("Faces/skin/subline") };
        var decorations = managers.GetComponent<DecorationController>();
        decorations.DecorationPrefabs = new[] { stickerPrefab };
        decorations.ParentTrans = new[] { stickers };

        Transform canvas = Canvas(typeof(CheckUIObject));
        var check = canvas.GetComponent<CheckUIObject>();
        check.CanvasUI = canvas.GetComponent<GraphicRaycaster>();
        // CheckUIObject gets the canvas's GraphicRaycaster and starts disabled.
        check.enabled = false;

        // Contracted, only the first-level tabs show; extended, the frames slide up.
        Transform menuFrame = Ui("MenuFrame", canvas, 0, -h / 2f + 120, w, 200, typeof(DOTweenAnimation)).transform;
        // Ui already added a DOTweenAnimation here, so Tween reuses it and only sets its offset;
        // GoodsFrame gets the same 360-pixel offset.
        Tween(menuFrame, 0, 360);
        var firMenu = Ui("FirMenu", menuFrame, 0, 50, w, 100, typeof(ToggleGroup), typeof(FirMenu)).GetComponent<FirMenu>();
        var secMenu = Ui("SecMenu", menuFrame, 0, -50, w, 100, typeof(ToggleGroup), typeof(SecMenu)).GetComponent<SecMenu>();
        firMenu.ChildMenu = secMenu.transform;
        // The x positions step by 140 from -280, giving -280, -140, 0, 140 and 280. The first four
        // names are also the first four children of the figure in the same order.
        firMenu.Toggles = new[] { "Faces", "Hair", "Clothes", "Ornaments", "Decorations" }
            .Select((name, i) => Tab(name, firMenu.transform, -280 + 140 * i, 0).GetComponent<Toggle>()).ToArray();
        secMenu.Toggles = Enumerable.Range(0, 5).Select(i => Tab("Tab" + i, secMenu.transform, -280 + 140 * i, 0).GetComponent<Toggle>()).ToArray();
        // Joining each toggle to its menu's ToggleGroup lets the group keep at most one tab of
        // that menu on.
        foreach (Toggle t in firMenu.Toggles) t.group = firMenu.GetComponent<ToggleGroup>();
        foreach (Toggle t in secMenu.Toggles) t.group = secMenu.GetComponent<ToggleGroup>();

        // At height 1280 its centre is at -760 and its top edge at -640, the screen's bottom edge,
        // so it starts just out of view.
        Transform goodsFrame = Ui("GoodsFrame", canvas, 0, -h / 2f - 120, w, 240, typeof(DOTweenAnimation)).transform;
        Tween(goodsFrame, 0, 360);
        GameObject scrollView = Ui("Scroll View", goodsFrame, 0, 0, w, 240, typeof(ScrollRect), typeof(UIScroll));
        Transform viewport = Ui("Viewport", scrollView.transform, 0, 0, w, 240).transform;
        GameObject thirMenuObj = Ui("ThirMenu", viewport, 0, 0, w, 240, typeof(ToggleGroup), typeof(GridLayoutGroup), typeof(ThirMenu));
        var scroll = scrollView.GetComponent<ScrollRect>();
        var uiScroll = scrollView.GetComponent<UIScroll>();
        // ScrollRect and UIScroll share one content rect. Player's scroll command moves it and
        // raises onValueChanged, which the next line routes to UIScroll.
        scroll.content = uiScroll.Content = (RectTransform)thirMenuObj.transform;
        scroll.onValueChanged.AddListener(uiScroll.OnScrollThirContent);
        uiScroll.ScrollRect = scroll;
        // A same-sized sibling of ThirMenu inside the viewport.
        uiScroll.ThirContentDup = (RectTransform)Ui("ThirMenuDup", viewport, 0, 0, w, 240).transform;
        uiScroll.Grid = thirMenuObj.GetComponent<GridLayoutGroup>();
        uiScroll.Grid.padding.top = 10;
        secMenu.ChildMenu = thirMenuObj.transform;
        secMenu.ThirItemBtn = itemButton;
        // These are the parentless item prefabs made near the top.
        secMenu.ThirItemToggle = itemToggle;

        var thirMenu = thirMenuObj.GetComponent<ThirMenu>();
        thirMenu.BackgroundTran = background;
        // The clothes and hair boxes get both sets, so their ColorBox sits on the box itself. The
        // eye box gets only boxParts; its ColorBox components sit on two rows made below, and the
        // loop reaches the eye box as index 2.
        Type[] boxParts = { typeof(Image), typeof(ColorboxTrigger) }, swatchParts = { typeof(ToggleGroup), typeof(ColorBox) };
        thirMenu.ColorBoxes = new[]
        {
            ColorBox(Ui("ClothesColorBox", canvas, 0, 0, 400, 300, boxParts.Concat(swatchParts).ToArray()), lump),
            ColorBox(Ui("HairColorBox", canvas, 0, 0, 400, 300, boxParts.Concat(swatchParts).ToArray()), lump),
            Ui("EyeColorBox", canvas, 0, 0, 400, 300, boxParts),
        };
        foreach (string side in new[] { "LeftEye", "RightEye" })
        {
            // The rows sit 60 pixels above and below the eye box's centre, and each row's dir is
            // its own name.
            ColorBox(Ui(side, thirMenu.ColorBoxes[2].transform, 0, side == "LeftEye" ? 60 : -60, 400, 100, swatchParts), lump).GetComponent<ColorBox>().dir = side;
        }
        // Hiding the eye box also hides its two rows, since they are its children.
        foreach (GameObject box in thirMenu.ColorBoxes) box.SetActive(false);

        // At height 1280 it sits at 740, with its bottom edge at 640, just above the screen; its
        // tween offset is 250 pixels downward.
        GameObject trash = Ui("DeleteTrigger", canvas, 0, h / 2f + 100, 200, 200, typeof(Image), typeof(DeleteTrigger), typeof(DOTweenAnimation));
        Tween(trash.transform, 0, -250);
        Ui("TrashImage", trash.transform, 0, 0, 100, 100, typeof(Image));
        trash.GetComponent<DeleteTrigger>().CanvasUI = canvas.GetComponent<GraphicRaycaster>();

        GameObject arrow = Btn("Arrow", canvas, w / 2f - 60, -h / 2f + 270, ui.OnArrowBtnClick).gameObject;
        UIArrow uiArrow = arrow.AddComponent<UIArrow>();
        // The chained assignment shows the up arrow at start and stores the same sprite as
        // ArrowUp.
        uiArrow.ArrowUp = arrow.GetComponent<Image>().sprite = Art("UI/arrow_up");
        uiArrow.ArrowUpPressed = Art("UI/arrow_up_pressed");
        uiArrow.ArrowDown = Art("UI/arrow_down");
        uiArrow.ArrowDownPressed = Art("UI/arrow_down_pressed");

        GameObject guide = Ui("GuidePanel", canvas, 0, 0, w, h, typeof(Image));
        Btn("EditBtn", canvas, -w / 2f + 60, h / 2f - 60, ui.OnEditBtnClick);
        // These two sit at -w/2 - 60, which is -420 at width 720, left of the screen. Their tween
        // offsets of 120 set below lead to -300, EditBtn's x.
        Button clear = Btn("ClearBtn", canvas, -w / 2f - 60, h / 2f - 180, ui.OnClearBodyBtnClick);
        Button help = Btn("HelpBtn", canvas, -w / 2f - 60, h / 2f - 300, ui.OnHelpBtnClick);
        // Listeners run in the order they were added, so OnHelpBtnClick runs before the guide
        // panel is shown.
        help.onClick.AddListener(() => guide.SetActive(true));
        Transform downBtns = Ui("DownBtns", canvas, 0, -h / 2f + 60, w, 120, typeof(DOTweenAnimation)).transform;
        // Its buttons below are spaced 120 pixels apart around the frame's centre.
        Tween(downBtns, 0, -200);
        Btn("AddBtn", downBtns, -240, 0, ui.OnAddBtnClick);
        Btn("CollectBtn", downBtns, -120, 0, ui.OnCollectBtnClick);
        Btn("ScreenshotBtn", downBtns, 0, 0, ui.OnScreenshotBtnClick);
        Btn("UpBtn", downBtns, 120, 0, () => bodies.MoveBody(1));
        Btn("DownBtn", downBtns, 240, 0, () => bodies.MoveBody(-1));

        GameObject share = Ui("SharePanel", canvas, 0, 0, w, h, typeof(Image));
        Transform shareFrame = Ui("ShareFrame", share.transform, 0, 100, w - 100, h - 400, typeof(Image)).transform;
        Ui("AvatarImage", shareFrame, 0, 0, w - 200, h - 500, typeof(Image));
        ui.ShareBtnObj = Btn("ShareBtn", share.transform, -150, -h / 2f + 150, ui.OnShareBtnClick).gameObject;
        ui.CancelBtnObj = Btn("CancelBtn", share.transform, 150, -h / 2f + 150, ui.OnCancelBtnClick).gameObject;
        // A 10x10 marker at the buttons' height, midway between ShareBtn at -150 and CancelBtn at
        // 150.
        ui.CenterTran = Ui("Center", share.transform, 0, -h / 2f + 150, 10, 10).transform;
        ui.SharePanel = share;
        // Hidden only after its children and UIController's references to them exist.
        share.SetActive(false);

        // The guide's carousel: five pages a screen width apart; the right arrow shows the next.
        var helpInfo = Ui("Pages", guide.transform, 0, 0, w, h, typeof(HelpInfo)).GetComponent<HelpInfo>();
        // Page i sits at i * w, so at width 720 the pages are at 0, 720, 1440, 2160 and 2880.
        for (int i = 0; i < 5; i++) Ui("Page" + i, helpInfo.transform, i * w, 0, w, h, typeof(Image));
        helpInfo.GuidePanel = guide;
        helpInfo.Raycaster = raycaster;
        helpInfo.LeftArrowBtn = Btn("LeftArrow", guide.transform, -w / 2f + 60, 0, () => helpInfo.OnDirArrowBtnClick(1));
        // The arrows pass opposite signs: 1 from the left arrow and -1 from the right.
        helpInfo.RightArrowBtn = Btn("RightArrow", guide.transform, w / 2f - 60, 0, () => helpInfo.OnDirArrowBtnClick(-1));
        helpInfo.EndGuideBtn = Btn("EndGuideBtn", guide.transform, 0, -h / 2f + 150, helpInfo.OnEndGuideBtnClick);

        ui.Raycaster = raycaster;
        ui.MenuFrameTween = menuFrame.GetComponent<DOTweenAnimation>();
        ui.GoodsFrameTween = goodsFrame.GetComponent<DOTweenAnimation>();
        ui.DownBtnsTween = downBtns.GetComponent<DOTweenAnimation>();
        // The buttons have no DOTweenAnimation yet, so Tween adds one and returns it for
        // UIController.
        ui.ClearBtnTween = Tween(clear.transform, 120, 0);
        ui.HelpBtnTween = Tween(help.transform, 120, 0);
        ui.FirMenu = firMenu;
        ui.SecMenu = secMenu;
        ui.BodyPrefab = bodyPrefab;
        ui.Character = character;
    }

    /// <summary>
    /// A figure: its children in menu order, so that Body.GetChild(FirIndex).GetChild(SecIndex) is
    /// the slot of that sub-category; every slot node has a SpriteRenderer. It starts with the
    /// first brow, eye, mouth and bangs, the initial skin and clothes, and the Normal pose.
    /// </summary>
    private static GameObject Body(Transform parent)
    {
        // Player's "down" command reaches the figure only if it has this BoxCollider2D.
        GameObject body = Node("Body", parent, typeof(SortingGroup), typeof(Recorder), typeof(InteractionController), typeof(BoxCollider2D));
        Transform faces = Node("Faces", body.transform).transform;
        Transform hair = Node("Hair", body.transform).transform;
        Transform clothes = Node("Clothes", body.transform).transform;
        Transform ornaments = Node("Ornaments", body.transform).transform;
        // SelectedBox comes after the four category nodes, so child indices 0 to 3 stay the
        // categories.
        Node("SelectedBox", body.transform, typeof(SpriteRenderer)).SetActive(false);
        Slot(faces, "Skin", "Base", "Line", "Subline");
        Slot(faces, "Brow");
        // The Eye slot's children are Part1, Part2, then the LeftEye and RightEye slots at indices
        // 2 and 3.
        Transform eye = Slot(faces, "Eye", "Part1", "Part2");
        Slot(eye, "LeftEye", "Base1", "Base2", "Line", "Subline1", "Subline2");
        Slot(eye, "RightEye", "Base1", "Base2", "Line", "Subline1", "Subline2");
        Slot(faces, "Mouth");
        Slot(hair, "Bangs", "Base", "Line", "Subline");
        Slot(hair, "Other", "Base", "Line", "Subline");
        foreach (string slot in new[] { "Dress", "Upper", "Lower", "Pants" }) Slot(clothes, slot);
        // Slot returns the node it made, so Outer gets a nested Pose slot with three parts.
        Slot(Slot(clothes, "Outer"), "Pose", "Base", "Line", "Subline");
        Slot(ornaments, "Necklace");

        // Loaded from Pose/Normal.json. The load gives null if the file is missing or names a
        // field Pose lacks, and the next lines read its fields.
        Pose pose = Resources.Load<Pose>("Pose/Normal");
        Fill(faces.Find("Skin"), Art("Faces/skin/base"), Art("Faces/skin/line"), Art("Faces/skin/subline"));
        Fill(clothes.Find("Outer/Pose"), pose.Base, pose.Line, pose.Subline);
        // Fill sets children by index, so each eye composition may hold at most five sprites, one
        // per part of the eye slot.
        Fill(eye.Find("LeftEye"), Resources.Load<Composition>("Compositions/Eye/eye1_left").Sprites);
        Fill(eye.Find("RightEye"), Resources.Load<Composition>("Compositions/Eye/eye1_right").Sprites);
        Fill(hair.Find("Bangs"), Resources.Load<Composition>("Compositions/Hair/bangs1").Sprites);
        faces.Find("Brow").GetComponent<SpriteRenderer>().sprite = Art("Faces/brow/brow1");
        faces.Find("Mouth").GetComponent<SpriteRenderer>().sprite = Art("Faces/mouth/mouth1");
        clothes.Find("Upper").GetComponent<SpriteRenderer>().sprite = Art("Clothes/upper0");
        clothes.Find("Lower").GetComponent<SpriteRenderer>().sprite = Art("Clothes/lower0");
        return body;
    }

    /// <summary>
    /// The slot and each part get their own SpriteRenderer, so a slot can show one sprite or a
    /// stack of parts.
    /// </summary>
    private static Transform Slot(Transform parent, string name, params string[] parts)
    {
        Transform slot = Node(name, parent, typeof(SpriteRenderer)).transform;
        foreach (string part in parts) Node(part, slot, typeof(SpriteRenderer));
        return slot;
    }

    /// <summary>
    /// Sprite i goes to child i; children past the array's length keep their sprites.
    /// </summary>
    private static void Fill(Transform slot, params Sprite[] sprites)
    {
        for (int i = 0; i < sprites.Length; i++) slot.GetChild(i).GetComponent<SpriteRenderer>().sprite = sprites[i];
    }

    /// <summary>
    /// A screen-space canvas: its children are placed from the screen's centre.
    /// </summary>
    private static Transform Canvas(Type script)
    {
        // The canvas is screen-sized and carries the GraphicRaycaster that CheckUIObject and
        // DeleteTrigger are given.
        var canvas = (RectTransform)Ui("Canvas", null, 0, 0, Screen.width, Screen.height, typeof(GraphicRaycaster), script).transform;
        canvas.pivot = new Vector2(0, 0);
        return canvas;
    }

    /// <summary>
    /// A colour box, or one row of the eye box: swatches go under "Scroll View/Viewport/Content".
    /// </summary>
    private static GameObject ColorBox(GameObject box, GameObject lump)
    {
        // The swatches' parent chain is Scroll View, then Viewport, then Content, each 400x100.
        box.GetComponent<ColorBox>().LumpPrefab = lump;
        Transform view = Ui("Scroll View", box.transform, 0, 0, 400, 100).transform;
        Ui("Content", Ui("Viewport", view, 0, 0, 400, 100).transform, 0, 0, 400, 100);
        return box;
    }

    /// <summary>
    /// A toggle with Background and Background/Checkmark images.
    /// </summary>
    private static GameObject Tab(string name, Transform parent, float x, float y)
    {
        GameObject tab = Ui(name, parent, x, y, 100, 100, typeof(Image), typeof(Toggle));
        Ui("Checkmark", Ui("Background", tab.transform, 0, 0, 100, 100, typeof(Image)).transform, 0, 0, 100, 100, typeof(Image));
        return tab;
    }

    private static DOTweenAnimation Tween(Transform t, float x, float y)
    {
        // It reuses a DOTweenAnimation that Ui added and adds one otherwise, so a node gets at
        // most one from here.
        var tween = t.GetComponent<DOTweenAnimation>() ?? t.gameObject.AddComponent<DOTweenAnimation>();
        tween.Offset = new Vector3(x, y, 0);
        return tween;
    }

    private static Button Btn(string name, Transform parent, float x, float y, UnityAction onClick)
    {
        var button = Ui(name, parent, x, y, 100, 100, typeof(Image), typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    private static GameObject Ui(string name, Transform parent, float x, float y, float width, float height, params Type[] components)
    {
        // RectTransform goes first in the component list, and the cast below needs the transform
        // to be a RectTransform.
        GameObject g = Node(name, parent, components.Prepend(typeof(RectTransform)).ToArray());
        var rt = (RectTransform)g.transform;
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(width, height);
        return g;
    }

    private static GameObject Node(string name, Transform parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        // With worldPositionStays false the node keeps its local values, and Ui sets its position
        // after parenting.
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Gives null where no PNG exists at that path under Resources.
    /// </summary>
    private static Sprite Art(string path) => Resources.Load<Sprite>(path);
}
