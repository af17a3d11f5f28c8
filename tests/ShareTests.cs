/*
 * Covers the screenshot and share flow and the public reset and template calls. Screenshot tests
 * check the PNG written to the Game's data folder, its copy under Album, and the share panel and
 * input state. The API level passed to Game decides whether ShareBtn is shown.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game;

public class ShareTests
{
    [Fact]
    public void ScreenshotIsSavedCopiedToTheAlbumAndShownWithShareHiddenAboveApi25()
    {
        using var game = Game.Main();
        string printed = game.Play("click Canvas/DownBtns/ScreenshotBtn");
        // Single also asserts that exactly one PNG was written.
        string file = Directory.GetFiles(Path.Combine(game.Folder, "data"), "*.png").Single();
        string name = Path.GetFileName(file);
        // The name is CuteGirl, then four digits and five groups of one or two digits.
        Assert.Matches(new Regex(@"^CuteGirl\d{4}\d{1,2}\d{1,2}\d{1,2}\d{1,2}\d{1,2}\.png$"), name);
        byte[] png = File.ReadAllBytes(file);
        Assert.Equal(new byte[] { 0, 0, 2, 208, 0, 0, 5, 0 }, png.Skip(16).Take(8));
        // The Album copy has identical bytes and is announced by an "album:" line.
        Assert.Equal(png, File.ReadAllBytes(Path.Combine(game.Folder, "Album", name)));
        Assert.Contains("album: " + name, printed);
        Assert.Equal(1, Sounds(printed, "effect_kaca"));
        Assert.Equal(1280, At<Image>("Canvas/SharePanel/ShareFrame/AvatarImage").sprite.rect.height);
        // While the panel is up, the camera raycaster and BodyController are disabled so figures
        // can't be touched. Above API 25, ShareBtn is hidden and CancelBtn sits at Center.
        Assert.False(At<Physics2DRaycaster>("Main Camera").enabled);
        Assert.False(BodyController.Instance.enabled);
        Assert.False(At("Canvas/SharePanel/ShareBtn").activeSelf);
        Assert.Equal(At("Canvas/SharePanel/Center").transform.position, At("Canvas/SharePanel/CancelBtn").transform.position);

        // Cancel hides the panel and restores both kinds of input.
        game.Play("click Canvas/SharePanel/CancelBtn");
        Assert.False(At("Canvas/SharePanel").activeSelf);
        Assert.True(At<Physics2DRaycaster>("Main Camera").enabled);
        Assert.True(BodyController.Instance.enabled);
    }

    [Fact]
    public void AtApi25ShareHandsTheFileOnAfterTheFrameAndAPause()
    {
        using var game = Game.Main(api: 25);
        game.Play("click Canvas/DownBtns/ScreenshotBtn");
        Assert.True(At("Canvas/SharePanel/ShareBtn").activeSelf);
        string file = Directory.GetFiles(Path.Combine(game.Folder, "data"), "*.png").Single();
        // The click prints no "shared:" line; it appears after a 0.3 s wait, naming the file
        // inside Application.persistentDataPath.
        Assert.DoesNotContain("shared:", game.Play("click Canvas/SharePanel/ShareBtn"));
        Assert.Contains("shared: " + Path.Combine(Application.persistentDataPath, Path.GetFileName(file)), game.Play("wait 0.3"));
    }

    [Fact]
    public void PublicCallsResetEyesAndPoseAndApplyTemplates()
    {
        using var game = Game.Main();
        // Picks an eye item and a left-eye color. ResetEye then puts eye1_base1 and the brown base
        // color back on both eyes.
        game.Play("click " + Fir + "Faces", "wait 0.5", "click " + Sec + "2", "click " + Item + "1",
            "click Canvas/EyeColorBox/LeftEye/Scroll View/Viewport/Content/#1");
        BodyController.Instance.ResetEye();
        Color32 brown = Resources.Load<EyeColorLump>("ColorLumps/Eye/brown").Base1;
        foreach (string side in new[] { "LeftEye", "RightEye" })
        {
            Assert.Equal("eye1_base1", Sprite("Faces/Eye/" + side + "/Base1"));
            Assert.Equal(brown, (Color32)Slot("Faces/Eye/" + side + "/Base1").color);
        }

        game.Play("click " + Fir + "Clothes", "click " + Sec + "4", "click " + Item + "0");
        // After an outer item is chosen, ResetInitalPose restores normal_base on the Arm sorting
        // layer.
        BodyController.Instance.ResetInitalPose();
        Assert.Equal("normal_base", Sprite("Clothes/Outer/Pose/Base"));
        Assert.Equal("Arm", Slot("Clothes/Outer/Pose/Base").sortingLayerName);

        // A template with one unit each of the Sprite, Pose and Color kinds. The pose base takes
        // skin color b even though the skin unit comes after the pose unit.
        var template = new Template();
        template.UnitList.Add(new Unit("top", "Clothes/Upper", "Clothes/upper2", "Sprite"));
        template.UnitList.Add(new Unit("arm", "Clothes/Outer", "Pose/Outer2", "Pose"));
        template.UnitList.Add(new Unit("skin", "Faces/Skin", "ColorLumps/Skin/b", "Color"));
        new Decorator(BodyController.Instance.Body).LoadTemplate(template);
        Assert.Equal("upper2", Sprite("Clothes/Upper"));
        Assert.Equal(Resources.Load<ColorLump>("ColorLumps/Skin/b").Basic, (Color32)Slot("Faces/Skin/Base").color);
        Assert.Equal("outer2_base", Sprite("Clothes/Outer/Pose/Base"));
        Assert.Equal(Resources.Load<ColorLump>("ColorLumps/Skin/b").Basic, (Color32)Slot("Clothes/Outer/Pose/Base").color);
    }
}
