/*
 * Drives the menu UI components through the Scene helpers and the Engine clock: dot page
 * indicators, the EventSystem player swapper, hold-to-fill buttons with their FMOD charge sound,
 * fade-in panels and selection helpers. Each test builds its own scene and activates it with
 * Scene.Run. It then calls public methods, presses Rewired controllers or changes the EventSystem
 * selection, and checks the visible result. Scene.Controllers gives player 0 a joystick and player
 * 1 a keyboard, which the swapper and prompt tests depend on.
 */
using System;
using System.Linq;
using FMODUnity;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UIDotNavigationTests
{
    UIDotNavigation nav;

    void NewDots()
    {
        Scene.New();
        nav = Scene.Make<UIDotNavigation>();
        // Seven dot images; in the expected alpha tables the middle one, index 3, marks the
        // current page.
        nav.dots = Enumerable.Range(0, 7).Select(i => Scene.Make<Image>(nav.transform)).ToArray();
        nav.cross = Scene.Make<Image>(nav.transform);
        nav.dot = new Sprite();
        nav.empty = new Sprite();
        Scene.Run(0.02f);
    }

    /// <summary>
    /// Rounding to two places lets the alpha tables compare exactly.
    /// </summary>
    float[] Alphas() => nav.dots.Select(d => MathF.Round(d.color.a, 2)).ToArray();

    [Fact]
    public void PagesSlideAndJumpAndTheCrossFlashes()
    {
        NewDots();
        nav.Show(5, 2);
        // Five pages at index 2: full alpha in the centre, 0.4 and 0.2 for one and two pages away,
        // 0 in the outer slots.
        Assert.Equal(new[] { 0, 0.2f, 0.4f, 1, 0.4f, 0.2f, 0 }, Alphas());
        nav.MoveRight();
        // 0.2 s lets the slide finish. The current dot, index 4, is then at x = 0 with dots 30
        // apart, while dots 0 and 1 share -90.
        Engine.Run(0.2f);
        Assert.Equal(new[] { 0, 0, 0.2f, 0.4f, 1, 0.4f, 0 }, Alphas());
        Assert.Equal(new[] { -90f, -90, -60, -30, 0, 30, 60 }, nav.dots.Select(d => MathF.Round(d.rectTransform.localPosition.x)));

        nav.MoveLeft();
        // MoveLeft goes back to page 2, then JumpToEnd(4) is expected to leave nothing showing
        // right of the centre.
        nav.JumpToEnd(4);
        Assert.Equal(new[] { 0, 0.2f, 0.4f, 1, 0, 0, 0 }, Alphas());
        nav.JumpToStart();
        // On the first page nothing shows to the left, and the centre dot is expected to take the
        // empty sprite.
        Assert.Equal(new[] { 0, 0, 0, 1, 0.4f, 0.2f, 0 }, Alphas());
        Assert.Same(nav.empty, nav.dots[3].sprite);

        nav.FlashCross();
        // The cross is expected fully visible 0.1 s after the flash and gone by 0.22 s.
        Engine.Run(0.1f);
        Assert.Equal(1f, nav.cross.color.a, 2);
        Engine.Run(0.12f);
        Assert.Equal(0f, nav.cross.color.a, 2);
        nav.Hide();
        Assert.False(nav.gameObject.activeSelf);
    }

    [Fact]
    public void OnePageHidesEveryDot()
    {
        NewDots();
        // With a single page every dot, the centre one included, is expected at alpha 0.
        nav.Show(1, 0);
        Assert.All(Alphas(), a => Assert.Equal(0f, a));
    }
}

public class UIEventSystemPlayerSwapperTests
{
    Controller[] controllers;
    UIEventSystemPlayerSwapper swapper;
    UIMenuBase menu;
    UIFillButton button;

    void NewMenus()
    {
        Scene.New();
        Scene.Managers();
        controllers = Scene.Controllers();
        menu = Scene.Make<UIMenuBase>(Scene.Make<UIManager>().transform);
        button = Scene.FillButton(menu.transform);
        swapper = Scene.Make<EventSystem>().gameObject.AddComponent<UIEventSystemPlayerSwapper>();
        // After 0.3 s of play, player 0 is expected to be the starting master.
        Scene.Run(0.3f);
    }

    bool Playing(int player) => ReInput.players.Players[player].isPlaying;

    [Fact]
    public void WhoeverLastUsedTheirControllerGetsTheMenus()
    {
        NewMenus();
        Assert.True(Playing(0) && !Playing(1));
        // Button 18 on player 1's keyboard takes the menus within one frame. The fill button's
        // prompt follows the new master and switches to its keyboard images.
        controllers[1].PressButton(18);
        Engine.RunFrame(0.02f);
        Assert.True(Playing(1) && !Playing(0));
        Assert.Equal(1, swapper.GetCurrentMasterPlayer().id);
        Assert.Same(ReInput.players.Players[1], button.buttonPrompt.player);
        Assert.True(button.fillKey.gameObject.activeSelf);
    }

    [Fact]
    public void DebounceAndPauseMenuKeepTheMaster()
    {
        NewMenus();
        // Player 1 presses in the frame right after player 0's own input on axis 16, and the
        // master is expected to stay.
        controllers[0].SetAxis(16, 1);
        Engine.RunFrame(0.02f);
        controllers[0].SetAxis(16, 0);
        controllers[1].PressButton(19);
        Engine.RunFrame(0.02f);
        Assert.True(Playing(0));

        // With the game paused in the pause menu, a press 0.3 s later still leaves player 0 as
        // master. Switching the menu to Main lets the same press take over.
        Singleton<GameManager>.Instance.gameState = GameManager.GameState.Paused;
        menu.MenuID = UIMenuBase.MenuType.Pause;
        Engine.Run(0.3f);
        controllers[1].PressButton(19);
        Engine.RunFrame(0.02f);
        Assert.True(Playing(0));

        menu.MenuID = UIMenuBase.MenuType.Main;
        controllers[1].PressButton(19);
        Engine.RunFrame(0.02f);
        Assert.True(Playing(1));
    }

    [Fact]
    public void AssignRemoveClearAndFirstPressing()
    {
        NewMenus();
        // A removed player cannot take over by pressing. After assigning, button 5 does not swap
        // within a frame, but SwapFirstPlayerPressingAnyButtonToEventSystem picks player 1, who
        // pressed it.
        swapper.RemoveSpecificPlayerFromEventSystem(ReInput.players.Players[1]);
        controllers[1].PressButton(18);
        Engine.RunFrame(0.02f);
        Assert.False(Playing(1));

        swapper.AssignSpecificPlayerToEventSystem(ReInput.players.Players[1]);
        controllers[1].PressButton(5);
        Engine.RunFrame(0.02f);
        Assert.False(Playing(1));
        swapper.SwapFirstPlayerPressingAnyButtonToEventSystem();
        Assert.True(Playing(1));

        // With navigation events off, clearing leaves no player playing; once they are back on,
        // one frame restores player 0.
        EventSystem.current.sendNavigationEvents = false;
        swapper.ClearAllPlayersFromEventSystem();
        Engine.RunFrame(0.02f);
        Assert.False(Playing(0) || Playing(1));
        EventSystem.current.sendNavigationEvents = true;
        Engine.RunFrame(0.02f);
        Assert.True(Playing(0));
    }
}

public class UIFillButtonTests
{
    UIFillButton button;

    void NewButton()
    {
        Scene.New();
        Scene.Managers();
        button = Scene.FillButton();
        button.fillColor = new Color(0, 1, 0);
        button.flashColor = Color.white;
        button.fillPFX = Scene.Make<ParticleSystem>(button.transform);
        button.onFlashSFX = "event:/ui/confirm";
        Scene.Run(0.02f);
    }

    [Fact]
    public void HoldingFillsBothImagesThenTheButtonFlashes()
    {
        NewButton();
        // Ten steps from 0.1 to 1, one frame each. When full, both the gamepad and the keyboard
        // images carry fillColor and the scale ends at one.
        for (int i = 1; i <= 10; i++)
        {
            button.SetFill(i / 10f);
            Engine.RunFrame(0.02f);
        }
        Assert.Equal(1f, button.fillKey.fillAmount);
        Assert.Equal(new Color(0, 1, 0), button.fillButton.color);
        Assert.Equal(new Color(0, 1, 0), button.borderKey.color);
        Assert.Equal(Vector3.one, button.transform.localScale);

        // Flash turns the key image to flashColor at once. After 0.3 s the fill colour returns,
        // the particles play and exactly one one-shot, onFlashSFX, has fired.
        button.Flash();
        Assert.Equal(Color.white, button.fillKey.color);
        Engine.Run(0.3f);
        Assert.Equal(new Color(0, 1, 0), button.fillKey.color);
        Assert.Equal(new Color(0, 1, 0), button.borderButton.color);
        Assert.True(button.fillPFX.isPlaying);
        Assert.Equal("event:/ui/confirm", Assert.Single(RuntimeManager.oneShots));
    }

    [Fact]
    public void ChargeLoopStartsOnceFromEmptyAndIsReleasedWhenFull()
    {
        NewButton();
        // The first fill above 0 starts one looping instance, and later fills only set its
        // retrieveCharge parameter; a full fill releases it.
        button.SetFill(0.2f);
        button.SetFill(0.5f);
        FMOD.Studio.EventInstance.Event loop = Assert.Single(RuntimeManager.instances).state;
        Assert.True(loop.playing);
        Assert.Equal(0.5f, loop.parameters["retrieveCharge"]);
        button.SetFill(1f);
        Assert.True(loop.released);
        // Dropping to 0 and filling again starts a second instance, and disabling the button
        // releases that one.
        button.SetFill(0f);
        button.SetFill(0.3f);
        Assert.Equal(2, RuntimeManager.instances.Count);
        button.gameObject.SetActive(false);
        Assert.True(RuntimeManager.instances[1].state.released);
    }

    [Fact]
    public void PromptShowsGamepadOrKeyboardImages()
    {
        NewButton();
        Scene.Controllers();
        // Player 0 uses the joystick, so the gamepad images show and the key images hide; player 1
        // flips that. The second call passes no action, yet the prompt keeps Confirm.
        button.InitButtonPrompt(ReInput.players.Players[0], "Confirm");
        Assert.True(button.fillButton.gameObject.activeSelf && button.borderButton.gameObject.activeSelf);
        Assert.False(button.fillKey.gameObject.activeSelf || button.borderKey.gameObject.activeSelf);
        button.InitButtonPrompt(ReInput.players.Players[1]);
        Assert.True(button.fillKey.gameObject.activeSelf && !button.fillButton.gameObject.activeSelf);
        Assert.Equal("Confirm", button.buttonPrompt.action);
    }
}

public class UIFadeAndHelperTests
{
    [Fact]
    public void FadesInEachTimeItIsEnabled()
    {
        Scene.New();
        UIFadeInOnEnable panel = Scene.Make<UIFadeInOnEnable>();
        panel.fadeInDuration = 0.5f;
        CanvasGroup group = panel.GetComponent<CanvasGroup>();
        // Scene.Run activates the panel, and 0.5 s completes the fade. Each re-enable restarts
        // from 0, and 0.2 s into the 0.5 s fade the alpha is expected between 0.3 and 0.9.
        Scene.Run(0.5f);
        Assert.Equal(1f, group.alpha);
        panel.gameObject.SetActive(false);
        panel.gameObject.SetActive(true);
        Assert.Equal(0f, group.alpha);
        Engine.Run(0.2f);
        Assert.InRange(group.alpha, 0.3f, 0.9f);
    }

    [Fact]
    public void HelperShowsOnlyWhileItsButtonIsSelected()
    {
        Scene.New();
        Scene.Make<EventSystem>();
        UIHelper helper = Scene.Make<UIHelper>();
        // The target starts hidden, then shows when the helper's own object is selected in the
        // EventSystem and hides again when it is deselected.
        helper.helperTarget = Scene.Make<Transform>(helper.transform).gameObject;
        Scene.Run(0.02f);
        Assert.False(helper.helperTarget.activeSelf);
        EventSystem.current.SetSelectedGameObject(helper.gameObject);
        Assert.True(helper.helperTarget.activeSelf);
        EventSystem.current.SetSelectedGameObject(null);
        Assert.False(helper.helperTarget.activeSelf);
    }
}
