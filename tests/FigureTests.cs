/*
 * Drives the Main scene through Game's typed commands to check how figures and stickers behave.
 * Each test starts a fresh Game, plays clicks, presses, drags and trash enter/exit events, and
 * then reads the scene back. It reads objects by path, UIController.Instance.BodyList,
 * BodyController.Instance.Body and the printed sound lines. Game redirects Console output for each
 * instance and reads the scene through static finders, so tests depend on the assembly-wide
 * setting that turns off parallel runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;
using static Game;

public class FigureTests
{
    /// <summary>
    /// Path of the delete target; tests read its local y to see it slide into view and back.
    /// </summary>
    private const string Trash = "Canvas/DeleteTrigger";

    /// <summary>
    /// Sorting orders in BodyList order, so an ascending 0, 1, 2… result shows that list position
    /// and draw order agree.
    /// </summary>
    private static int[] Orders() => UIController.Instance.BodyList.Select(b => b.GetComponent<SortingGroup>().sortingOrder).ToArray();

    [Fact]
    public void StickerButtonsSpawnStickersThatTheTrashDestroys()
    {
        using var game = Game.Main();
        // Opening Decorations and clicking its first item twice, with a pause between clicks,
        // spawns two stickers under Stickers.
        game.Play("click " + Fir + "Decorations", "wait 0.5", "click " + Item + "0", "wait 0.2", "click " + Item + "0");
        Transform stickers = At("Stickers").transform;
        Assert.Equal(2, stickers.childCount);
        Assert.Equal("star", stickers.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        // Resting height of the trash, the baseline for its slide.
        float hidden = Y(Trash);

        // Pressing a sticker plays one trash sound, lifts it to sorting order 3 and slides the
        // trash down 250 within half a second.
        string printed = game.Play("down Stickers/#0", "wait 0.5");
        Assert.Equal(1, Sounds(printed, "effect_trash"));
        Assert.Equal(3, stickers.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(hidden - 250, Y(Trash), 1);
        // A 128-pixel drag to the right puts the sticker at world x 1.
        game.Play("drag Stickers/#0 128 0");
        Assert.Equal(1, stickers.GetChild(0).position.x, 2);
        // Passing over the trash without releasing deletes nothing; only a release while inside
        // it, as in the next step, removes the sticker.
        game.Play("enter " + Trash, "exit " + Trash, "wait 0.5");
        Assert.Equal(2, stickers.childCount);
        game.Play("enter " + Trash, "up Stickers/#0", "exit " + Trash, "wait 0.5");
        Assert.Equal(1, stickers.childCount);

        // Pressing and releasing away from the trash drops the sticker back to order 0 and returns
        // the trash to its resting height.
        game.Play("down Stickers/#0", "wait 0.5", "up Stickers/#0", "wait 0.5");
        Assert.Equal(0, stickers.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(hidden, Y(Trash), 1);
    }

    [Fact]
    public void FiguresAreAddedPressedToTheFrontDraggedAndDroppedOnTheTrash()
    {
        using var game = Game.Main();
        // Starting from the one figure, five AddBtn clicks give four add sounds and five figures
        // in all, so the fifth click adds nothing.
        string printed = game.Play(Enumerable.Repeat("click Canvas/DownBtns/AddBtn", 5).ToArray());
        Assert.Equal(4, Sounds(printed, "effect_add"));
        Transform character = At("Character").transform;
        // Each added figure sits 0.3 further right: 0, 0.3, 0.6, 0.9, 1.2.
        Assert.Equal(new[] { 0, 0.3f, 0.6f, 0.9f, 1.2f }, Enumerable.Range(0, 5).Select(i => (float)System.Math.Round(character.GetChild(i).localPosition.x, 2)));
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Orders());
        Assert.Same(character.GetChild(4), BodyController.Instance.Body);

        Transform pressed = character.GetChild(1);
        // Pressing figure 1 shows its SelectedBox, moves it to the end of BodyList and makes it
        // current. Orders are renumbered, so it draws on top at 4 while the list still reads 0 to
        // 4.
        game.Play("down Character/#1", "wait 0.5");
        Assert.True(pressed.Find("SelectedBox").gameObject.activeSelf);
        Assert.Same(pressed, UIController.Instance.BodyList.Last());
        Assert.Same(pressed, BodyController.Instance.Body);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Orders());
        Assert.Equal(4, pressed.GetComponent<SortingGroup>().sortingOrder);
        // A 128-pixel drag upward puts it at world y 1.
        game.Play("drag Character/#1 0 128");
        Assert.Equal(1, pressed.position.y, 2);
        // Releasing inside the trash plays one delete sound and leaves four figures renumbered 0
        // to 3. The current Body falls back to the last figure in the list.
        printed = game.Play("enter " + Trash, "up Character/#1", "exit " + Trash);
        Assert.Equal(1, Sounds(printed, "effect_delete"));
        Assert.Equal(4, character.childCount);
        Assert.Equal(new[] { 0, 1, 2, 3 }, Orders());
        Assert.Same(UIController.Instance.BodyList.Last(), BodyController.Instance.Body);
    }

    [Fact]
    public void ALoneFigureOpensNoTrashAndStays()
    {
        using var game = Game.Main();
        float hidden = Y(Trash);
        // With only one figure, pressing it leaves the trash hidden, and releasing over the trash
        // prints "missed" and keeps the figure.
        game.Play("down Character/Body", "wait 0.5");
        Assert.Equal(hidden, Y(Trash));
        Assert.Contains("missed", game.Play("enter " + Trash, "up Character/Body", "exit " + Trash));
        Assert.Equal(1, At("Character").transform.childCount);
    }

    [Fact]
    public void ClearSwapsTheCurrentFigureInPlaceAndUpDownMoveEveryFigure()
    {
        using var game = Game.Main();
        // Two adds make three figures; pressing and releasing figure 1 makes it current.
        game.Play("click Canvas/DownBtns/AddBtn", "click Canvas/DownBtns/AddBtn", "down Character/#1", "up Character/#1");
        Transform old = BodyController.Instance.Body;
        int order = old.GetComponent<SortingGroup>().sortingOrder;
        // ClearBtn can only be clicked after EditBtn slides it onto the screen.
        game.Play("click Canvas/EditBtn", "wait 0.5", "click Canvas/ClearBtn");
        Transform fresh = BodyController.Instance.Body;
        // Unity's overloaded == reports a destroyed object as null, so this confirms the old
        // figure was destroyed.
        Assert.True(old == null);
        // The replacement keeps the old figure's x of 0.3, its sorting order and its place at the
        // end of BodyList.
        Assert.Equal(0.3f, fresh.localPosition.x, 2);
        Assert.Equal(order, fresh.GetComponent<SortingGroup>().sortingOrder);
        Assert.Equal(3, UIController.Instance.BodyList.Count);
        Assert.Same(fresh, UIController.Instance.BodyList.Last());

        // UpBtn moves every figure to y 1.3, and two DownBtn clicks bring them to -1.3, so each
        // step is 1.3.
        game.Play("click Canvas/DownBtns/UpBtn");
        Assert.All(UIController.Instance.BodyList, b => Assert.Equal(1.3f, b.localPosition.y, 3));
        game.Play("click Canvas/DownBtns/DownBtn", "click Canvas/DownBtns/DownBtn");
        Assert.All(UIController.Instance.BodyList, b => Assert.Equal(-1.3f, b.localPosition.y, 3));
    }

    [Fact]
    public void PinchScalesWithinBoundsAndTwistTurnsUnlessAPanelIsOpen()
    {
        // Uses new Game rather than Main, so the guide is still open and the first pinch and twist
        // leave the scale at 1.
        using var game = new Game();
        game.Play("click Canvas/StartBtn", "pinch -300", "twist 30");
        Transform body = BodyController.Instance.Body;
        Assert.Equal(1, body.localScale.x);
        // Once the guide is closed, pinch -300 scales the figure to 0.8.
        game.Play("click Canvas/GuidePanel/EndGuideBtn", "pinch -300");
        Assert.Equal(0.8f, body.localScale.x, 3);
        game.Play("pinch 600");
        Assert.InRange(body.localScale.x, 0.95f, 0.999f);
        // A large inward pinch stops between 0.3 and 0.4 instead of shrinking further.
        game.Play("pinch -3000");
        Assert.InRange(body.localScale.x, 0.3f, 0.4f);
        game.Play("twist 45");
        Assert.Equal(45, body.localEulerAngles.z, 2);
        // While the share panel from the screenshot is open, twist and pinch leave angle and scale
        // unchanged.
        game.Play("click Canvas/DownBtns/ScreenshotBtn", "twist 45", "pinch 600");
        Assert.Equal(45, body.localEulerAngles.z, 2);
        Assert.InRange(body.localScale.x, 0.3f, 0.4f);
    }

    [Fact]
    public void EditButtonShowsAndHidesClearAndHelp()
    {
        using var game = Game.Main();
        float clear = X("Canvas/ClearBtn"), help = X("Canvas/HelpBtn");
        // Each EditBtn click plays one button sound and slides ClearBtn and HelpBtn 120 to the
        // right, then back on the second click.
        Assert.Equal(1, Sounds(game.Play("click Canvas/EditBtn", "wait 0.5"), "effect_button"));
        Assert.Equal(clear + 120, X("Canvas/ClearBtn"), 1);
        Assert.Equal(help + 120, X("Canvas/HelpBtn"), 1);
        game.Play("click Canvas/EditBtn", "wait 0.5");
        Assert.Equal(clear, X("Canvas/ClearBtn"), 1);
        Assert.Equal(help, X("Canvas/HelpBtn"), 1);
    }

    private static float X(string path) => At(path).transform.localPosition.x;
}
