/*
 * Plays the example's Scene through its text commands and checks the menu, settings, level
 * unlocking and board play against PlayerPrefs and the scene's objects. The constructor clears
 * PlayerPrefs and builds a fresh scene, so each test starts with nothing saved. A test that needs
 * saved values stores them, then calls Reload to build a new scene on top of them. Output captures
 * what the stubs print during one command, such as the ad and sound lines.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays through the scene that the example builds, with the example's commands.
public class GameTests
{
    Scene scene;

    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        scene = new Scene();
    }

    Scene Reload() => scene = new Scene();

    // A cell's centre in screen pixels.
    static string At(int cell) => $"{540 + (cell % 3 - 1) * 150} {960 + (1 - cell / 3) * 150}";

    /// <summary>
    /// At gives a cell's pixel centre: cell 2 is 690 1110, which ScreenToWorldPoint maps to that
    /// cell's world position (1.5, 1.5). Each tap runs as its own command.
    /// </summary>
    void Tap(params int[] cells) => Array.ForEach(cells, cell => scene.Run("tap " + At(cell)));

    string Output(string command)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        scene.Run(command);
        Console.SetOut(console);
        return output.ToString();
    }

    LineRenderer Line => scene.board.GetComponent<LineRenderer>();

    [Fact]
    public void StartShowsTheMenu()
    {
        // With nothing saved, the menu shows three keys, the scroll at 1 and only the first level
        // open.
        Assert.StartsWith("menu shown, keys 3, scroll 1" + Environment.NewLine + "open levels: 1, locked: 49", scene.Show());
        Assert.Same(scene.menu, MenuControl.Instance);
    }

    /// <summary>
    /// Sixty won is more than the fifty levels, so every button opens and the scroll is 0.
    /// </summary>
    [Theory]
    [InlineData(16, 0.8f)]
    [InlineData(0, 1f)]
    [InlineData(60, 0f)]
    public void LevelMenuOpensWonLevelsAndScrolls(int won, float scroll)
    {
        PlayerPrefs.SetInt(KeySave.levelWin, won);
        Reload();
        Transform levels = scene.menu.parentLevel.transform;
        Assert.Equal(50, levels.childCount);
        for (int i = 0; i < 50; i++)
        {
            btLevel item = levels.GetChild(i).GetComponent<btLevel>();
            Assert.Equal("Level" + i, item.gameObject.name);
            Assert.Equal("" + (i + 1), item.txtLevel.text);
            // A level opens when its index is at most the saved win, so a win of 0 still opens
            // level 1.
            Assert.Equal(i <= won, item.bt.interactable);
        }
        Assert.Equal(scroll, scene.menu.scrollVertical.value, 0.001f);
    }

    [Fact]
    public void KeysShowTheSavedCount()
    {
        PlayerPrefs.SetInt(KeySave.KeyHelp, 7);
        Assert.Equal("7", Reload().menu.txtKey.text);
    }

    [Theory]
    [InlineData(false, 6)]
    [InlineData(true, 3)]
    public void WatchedRewardedAdGivesThreeKeys(bool closedEarly, int keys)
    {
        // A watched ad adds three to the default of three; an ad closed early leaves the count
        // unchanged, and GetInt's default of 3 covers a count that was never saved.
        SDKManager.Instance.closedEarly = closedEarly;
        Assert.Contains("ad: Reward", Output("click ButtonKey"));
        Assert.Equal("" + keys, scene.menu.txtKey.text);
        Assert.Equal(keys, PlayerPrefs.GetInt(KeySave.KeyHelp, 3));
    }

    [Fact]
    public void SettingsButtonAsksForAnInterstitial()
    {
        Assert.Contains("ad: ChaPing", Output("click ButtonSetting"));
    }

    [Fact]
    public void SettingsPanelOpensAndClosesWithAClick()
    {
        Assert.Contains("sound: click", Output("click ButtonSetting"));
        Assert.True(scene.menu.panelSettings.activeSelf);
        Assert.Contains("sound: click", Output("click ButtonClose"));
        Assert.False(scene.menu.panelSettings.activeSelf);
    }

    [Fact]
    public void MusicAndSoundMuteAndMoveTheirMarkers()
    {
        MenuControl menu = scene.menu;
        scene.Run("click MusicOff");
        Assert.True(scene.sound.musicSource.mute);
        Assert.Equal(menu.btOffMusic.transform.position, menu.imChoiceMusic.transform.position);
        scene.Run("click MusicOn");
        Assert.False(scene.sound.musicSource.mute);
        Assert.Equal(menu.btOnMusic.transform.position, menu.imChoiceMusic.transform.position);

        scene.Run("click SoundOff");
        Assert.Equal(menu.btOffSound.transform.position, menu.imChoiceSound.transform.position);
        Assert.DoesNotContain("sound:", Output("click ButtonSetting"));
        Assert.Contains("sound: click", Output("click SoundOn"));
    }

    [Fact]
    public void OnlyAnOpenLevelStarts()
    {
        // Level1 is locked when nothing has been won, so the menu stays shown.
        scene.Run("click Level1");
        Assert.True(scene.menu.Bg.activeSelf);
        scene.Run("click Level0");
        Assert.False(scene.menu.Bg.activeSelf);
    }

    [Fact]
    public void TapPlacesOAndTheComputerAnswersInTheFirstEmptyCell()
    {
        // O goes into cell 2 and the X reply into cell 0, the first empty cell; a taken cell or a
        // tap off the board changes nothing.
        Tap(2);
        Assert.Equal("X.O.X....", scene.Cells());
        Tap(2);
        scene.Run("tap 100 100");
        Assert.Equal("X.O.X....", scene.Cells());
    }

    [Fact]
    public void WonLineIsCyanBlocksTapsAndOpensTheNextLevel()
    {
        scene.Run("click Level0");
        // O fills the right column, cells 2, 5 and 8, so the line runs from cell 2's centre to
        // cell 8's.
        Tap(2, 8, 5);
        Assert.True(Line.enabled);
        Assert.Equal(new Color(0.21176471f, 0.8784314f, 1f, 1f), Line.material.color);
        Assert.Equal(new Vector3(1.5f, 1.5f, 0), Line.GetPosition(0));
        Assert.Equal(new Vector3(1.5f, -1.5f, 0), Line.GetPosition(1));
        Assert.True(scene.game.effectRight.activeSelf);
        string cells = scene.Cells();
        Tap(6);
        Assert.Equal(cells, scene.Cells());
        // Winning level index 0 stores 0 + 1, which opens the second button after a reload.
        Assert.Equal(1, PlayerPrefs.GetInt(KeySave.levelWin));
        Assert.True(Reload().menu.parentLevel.transform.GetChild(1).GetComponent<Button>().interactable);
    }

    [Fact]
    public void WinningAnEarlierLevelKeepsTheHighestWon()
    {
        PlayerPrefs.SetInt(KeySave.levelWin, 5);
        Reload().Run("click Level2");
        // Winning level index 2 would store 3, but only a value above the saved 5 replaces it, so
        // 5 stays.
        Tap(2, 8, 5);
        Assert.Equal(5, PlayerPrefs.GetInt(KeySave.levelWin));
    }

    [Fact]
    public void LostLineIsRedAndTheBoardStartsAgain()
    {
        // X completes the top row, cells 0 to 2, after O takes cells 8, 7 and 3.
        Tap(8, 7, 3);
        Assert.Equal("XXXOX..OO", scene.Cells());
        Assert.Equal(Color.red, Line.material.color);
        Assert.True(Line.enabled);
        Assert.True(scene.game.effectWrong.activeSelf);
        scene.Run("tap 100 100");
        Assert.Equal(Scene.Layout, scene.Cells());
        Assert.False(Line.enabled);
        Tap(2);
        Assert.Equal("X.O.X....", scene.Cells());
    }

    [Fact]
    public void TwoFingersOnAPairPlaceTwoOWithNoReply()
    {
        scene.Run($"touch {At(7)} {At(6)}");
        Assert.Equal("....X.OO.", scene.Cells());
        Tap(7);
        Assert.Equal("....X.OO.", scene.Cells());
    }

    [Fact]
    public void TwoFingersOnAPairThenCheckTheLine()
    {
        Tap(8);
        scene.Run($"touch {At(2)} {At(5)}");
        // Cells 2 and 5 join the O already on cell 8 to fill the right column.
        Assert.Equal("X.O.XO..O", scene.Cells());
        Assert.True(scene.game.effectRight.activeSelf);
    }

    [Fact]
    public void MarksStandRightOfTheirLabels()
    {
        // The You label stands at (100, 1700) and the Zoe label at (100, 1600) on the screen.
        Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(250, 1700, 10)), scene.board.Ttt_O.transform.position);
        // With the camera at (0, 0, -10), (250, 1600, 10) maps to (-2.9, 6.4, 0), which is 150
        // pixels right of the label.
        Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(250, 1600, 10)), scene.board.Ttt_X.transform.position);
    }
}
