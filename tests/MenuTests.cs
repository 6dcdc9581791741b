/*
 * Drives the main menu through typed host commands and checks the highlight colour, which inputs
 * confirm a choice, the camera turn between states, the saved best score and the screen shake.
 * Every test starts from the fresh Arena and temporary prefs file that ArenaTest sets up. The
 * commands in a test run in order, and each "run" advances frames on whatever state the earlier
 * commands left.
 */
using UnityEngine;
using Xunit;

public class MenuTests : ArenaTest
{
    private TextMesh Entry(int id) => arena.menuButtons[id].GetComponent<TextMesh>();

    [Fact]
    public void MenuChoiceMovesTheHighlightOnceTheStickRests()
    {
        Type("axis Move Vertical -1", "run 3");
        Assert.Equal(Highlight, Entry(0).color);

        // Letting the stick rest at 0 for one frame re-arms it, so the next push to -1 moves the
        // highlight from entry 0 down to entry 1.
        Type("axis Move Vertical 0", "run 1", "axis Move Vertical -1", "run 2");
        Assert.Equal(Highlight, Entry(1).color);
        Assert.Equal(Color.white, Entry(0).color);

        // Key W moves the highlight up while the stick rests.
        Type("axis Move Vertical 0", "key W", "run 2");
        Assert.Equal(Highlight, Entry(0).color);
        Assert.Equal(Color.white, Entry(1).color);

        // A held stick moves once, so a key can move back past it.
        Type("axis Move Vertical -1", "run 2", "key W", "run 2");
        Assert.Equal(Highlight, Entry(0).color);
        Assert.Equal(Color.white, Entry(1).color);
    }

    [Fact]
    public void PlayStartsAGameAndQuitEndsTheProgram()
    {
        StartGame();
        Assert.False(Application.quitCalled);

        // A new Arena restores the menu. Key S moves down to entry 1, and Space confirms it, which
        // sets Application.quitCalled.
        arena = new Arena();
        Type("key S", "run 2", "key Space", "run 1");
        Assert.True(Application.quitCalled);
    }

    [Fact]
    public void ConfirmTakesFire1OnlyWithoutTheMouseAndIgnoresOtherIds()
    {
        // With a button ID the menu does not act on, Space must neither leave the menu nor quit.
        arena.menuButtons[0].buttonID = 2;
        Type("key Space", "run 1");
        Assert.True(MenuRoot.activeSelf);
        Assert.False(Application.quitCalled);

        arena.menuButtons[0].buttonID = 0;
        // "mouse 1" holds mouse button 0, and while it is held Fire1 does not confirm.
        Type("mouse 1", "key Fire1", "run 1");
        Assert.True(MenuRoot.activeSelf);

        Type("mouse 0", "key Fire1", "run 1");
        Assert.False(MenuRoot.activeSelf);
    }

    [Fact]
    public void StateChangeTurnsTheCameraThenShowsTheStateAndResetsTheGame()
    {
        // After 30 frames neither root is shown and the camera is partway round, with forward x
        // between 0.6 and 0.8. After 33 more frames the camera faces +z.
        Type("key Space", "run 30");
        Assert.False(MenuRoot.activeSelf || GameRoot.activeSelf);
        Assert.InRange(arena.cameraRot.forward.x, 0.6f, 0.8f);
        Type("run 33");
        Assert.True(GameRoot.activeSelf);
        Assert.Equal(1, arena.cameraRot.forward.z, 3);

        // This leftover enemy, score and life are what the next entry into GAME must reset.
        Spawn(0.2f, 0.2f, Enemy.EnemyType.MEDIUM);
        Player.globalScore = 7;
        Player.globalLifeAmount = 40;
        GameManager.inst.GoToState(GameManager.GameState.MENU);
        Assert.False(GameRoot.activeSelf);
        Type("run 63");
        Assert.True(MenuRoot.activeSelf);
        Assert.Equal(1, arena.cameraRot.forward.x, 3);

        GameManager.inst.GoToState(GameManager.GameState.GAME);
        Type("run 63");
        Assert.Equal((100, 0, 0), (Player.globalLifeAmount, Player.globalScore, Player.globalCombo));
        Assert.Empty(Active<Enemy>());
        Assert.Empty(Active<Bullet>());
    }

    [Fact]
    public void BestScoreIsKeptWhenNotBeatenAndSurvivesARestart()
    {
        PlayerPrefs.SetInt("Best", 120);
        StartGame();
        Player.globalScore = 50;
        arena.player.Damage(100);
        Assert.Equal(120, PlayerPrefs.GetInt("Best"));

        arena = new Arena();
        // One frame lets the new game manager read the prefs file into the BEST text.
        Type("run 1");
        Assert.Equal("BEST 120", arena.gameManager.bestScore.text);
    }

    [Fact]
    public void ScreenShakeEasesTowardsTheForceAndBackToRest()
    {
        var camera = arena.screenShake.transform;
        Type("run 10");
        arena.screenShake.ShakeScreen(new Vector3(0.1f, 0, 0));
        Type("run 2");
        Assert.True(camera.localPosition.x > 0.005f);
        Type("run 90");
        Assert.True(camera.localPosition.magnitude < 0.001f);

        // A random shake pushes one way, or about once in a hundred not at all.
        var moved = false;
        // Up to five tries keep a single near-still random shake from failing the test.
        for(int i = 0; i < 5 && !moved; i++)
        {
            arena.screenShake.ShakeScreenRandom(0.1f);
            Type("run 1");
            moved = camera.localPosition.magnitude > 0.005f;
        }
        Assert.True(moved);
    }
}
