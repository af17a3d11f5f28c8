/*
 * Checks the start scene, the first-run guide, which taps can reach their target, and that data
 * resources exist. The guide test reuses the folder in a second Game to show the first run was
 * recorded. The tap test relies on Player throwing ArgumentException for unreachable targets. The
 * last test walks the Items JSON and loads every resource it names, collecting failures so one
 * assertion lists them all.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game;

public class StartTests
{
    [Fact]
    public void StartButtonLoadsMainWithTheMenuDataAndOneFigure()
    {
        using var game = new Game();
        // StartUIController is on Canvas before the click and gone after, showing the scene has
        // changed to Main.
        Assert.NotNull(At<StartUIController>("Canvas"));
        game.Play("click Canvas/StartBtn");
        Assert.Null(At<StartUIController>("Canvas"));
        Transform character = At("Character").transform;
        Assert.Equal(1, character.childCount);
        Assert.Equal("Body", character.GetChild(0).name);
        Items items = Data.Instance.DataItem;
        // The menu data loads with five top categories; one nested composition path is
        // spot-checked.
        Assert.Equal(new[] { "Faces", "Hair", "Clothes", "Ornaments", "Decorations" }, items.FirItems.Select(f => f.Sprite));
        Assert.Equal("Compositions/Eye/eye1_right", items.FirItems[0].SecItems[2].ThirItems[0].Composition1);
    }

    [Fact]
    public void GuideShowsOnTheFirstRunOnlyAndPagesAScreenWidthAtATime()
    {
        using var game = new Game();
        game.Play("click Canvas/StartBtn");
        Assert.True(At("Canvas/GuidePanel").activeSelf);
        // While the guide is open, BodyController and the camera raycaster are disabled.
        Assert.False(BodyController.Instance.enabled);
        Assert.False(At<Physics2DRaycaster>("Main Camera").enabled);
        const string right = "click Canvas/GuidePanel/RightArrow", left = "click Canvas/GuidePanel/LeftArrow";
        float Page() => At("Canvas/GuidePanel/Pages").transform.position.x;

        game.Play(right);
        // During the page tween both arrows are non-interactable, so the second right click here
        // is ignored and only one page moves.
        Assert.False(At<Button>("Canvas/GuidePanel/RightArrow").interactable);
        Assert.False(At<Button>("Canvas/GuidePanel/LeftArrow").interactable);
        game.Play(right, "wait 1");
        // Pages starts at x 360 and moves 720 per page. The later five rights net only four pages
        // in total, so paging stops at the last page.
        Assert.Equal(360 - 720, Page(), 1);
        Assert.True(At<Button>("Canvas/GuidePanel/RightArrow").interactable);
        game.Play(right, "wait 1", right, "wait 1", right, "wait 1", right, "wait 1");
        Assert.Equal(360 - 4 * 720, Page(), 1);
        game.Play(left, "wait 1");
        Assert.Equal(360 - 3 * 720, Page(), 1);

        // Ending the guide hides it, re-enables input and puts Pages back at 360.
        game.Play("click Canvas/GuidePanel/EndGuideBtn");
        Assert.False(At("Canvas/GuidePanel").activeSelf);
        Assert.True(BodyController.Instance.enabled);
        Assert.True(At<Physics2DRaycaster>("Main Camera").enabled);
        Assert.Equal(360, Page(), 1);

        // A second Game on the same folder skips the guide, so ending it was stored there. HelpBtn
        // reopens it, and while it is open a press on the figure is missed.
        using var second = new Game(folder: game.Folder);
        second.Play("click Canvas/StartBtn");
        Assert.False(At("Canvas/GuidePanel").activeSelf);
        Assert.True(BodyController.Instance.enabled);
        second.Play("click Canvas/EditBtn", "wait 0.5", "click Canvas/HelpBtn");
        Assert.True(At("Canvas/GuidePanel").activeSelf);
        Assert.False(At<Physics2DRaycaster>("Main Camera").enabled);
        Assert.False(BodyController.Instance.enabled);
        Assert.Contains("missed: Body", second.Play("down Character/Body"));
    }

    [Fact]
    public void TapsReachOnlyWhatIsOnTheScreen()
    {
        using var game = Game.Main();
        // ClearBtn before Edit slides it in, an unknown path, and AddBtn after the arrow opens the
        // menu all throw, and no figure is added.
        Assert.Throws<System.ArgumentException>(() => game.Play("click Canvas/ClearBtn"));
        Assert.Throws<System.ArgumentException>(() => game.Play("click Canvas/NoSuchBtn"));
        game.Play("click Canvas/Arrow", "wait 0.5");
        Assert.Throws<System.ArgumentException>(() => game.Play("click Canvas/DownBtns/AddBtn"));
        Assert.Equal(1, At("Character").transform.childCount);
    }

    [Fact]
    public void EveryPathTheDataAndScriptsNameLoads()
    {
        using var game = new Game();
        Items items = LitJson.JsonMapper.ToObject<Items>(Resources.Load<TextAsset>("Data/Items").text);
        var missing = new System.Collections.Generic.List<string>();
        var poses = new System.Collections.Generic.List<string> { "Pose/Normal" };
        // Records the type and path of each failed load instead of stopping at the first.
        void Need<T>(string path) where T : Object
        {
            if (Resources.Load<T>(path) == null) missing.Add(typeof(T).Name + " " + path);
        }
        foreach (SecItem sec in items.FirItems.SelectMany(f => f.SecItems))
        {
            // Eye sections load EyeColorLump and use the eye icon folder; the icon name is the
            // last segment of the lump or color path.
            bool eye = sec.NormalSprite.Contains("eye");
            string icons = eye ? "ColorLumps/Eye/Icons/" : "ColorLumps/Hair&Clothes/Icons/";
            Need<Sprite>(sec.NormalSprite);
            Need<Sprite>(sec.PressSprite);
            foreach (string lump in sec.ColorLump ?? new string[0])
            {
                if (eye) Need<EyeColorLump>(lump);
                else Need<ColorLump>(lump);
                Need<Sprite>(icons + lump.Split('/').Last());
            }
            foreach (ThirItem item in sec.ThirItems)
            {
                Need<Sprite>(item.IconSprite);
                if (item.PropsSprite != null) Need<Sprite>(item.PropsSprite);
                if (item.LumpPath != null) Need<ColorLump>(item.LumpPath);
                foreach (string path in item.ColorPath ?? new string[0])
                {
                    Need<Sprite>(path);
                    Need<Sprite>(icons + path.Split('/').Last());
                }
                foreach (string path in new[] { item.Composition, item.Composition1 }.Where(p => p != null))
                {
                    Need<Composition>(path);
                    // A composition with any null sprite also counts. The ?. call skips a
                    // composition that failed to load, since Need already recorded it.
                    if (Resources.Load<Composition>(path)?.Sprites.Any(s => s == null) == true) missing.Add("a sprite of " + path);
                }
                if (item.PosePath != null) poses.Add(item.PosePath);
            }
        }
        foreach (Pose pose in poses.Select(Resources.Load<Pose>))
        {
            // Every collected pose, plus the default Pose/Normal, needs Base, Line and Subline.
            if (pose == null || pose.Base == null || pose.Line == null || pose.Subline == null) missing.Add("a pose");
        }
        Need<ColorLump>("ColorLumps/Skin/a");
        // All six effect sounds the tests listen for must load.
        foreach (string effect in new[] { "button", "choose", "add", "trash", "delete", "kaca" }) Need<AudioClip>("Audio/effect_" + effect);
        Assert.Empty(missing);
    }
}
