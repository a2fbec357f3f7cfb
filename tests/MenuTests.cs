// Jobs 1 (main menu), 19 (credits) and 20 (save and continue), through the start's scenes and commands.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Prefix for finding menu objects; the click commands use the shorter Canvas/ paths.
    /// </summary>
    private const string Menu = "MainMenu/Canvas/";

    [Fact]
    public void MainMenuWalksToALevelAndBack()
    {
        Begin();
        Run("frames 1", "click Canvas/MainMenu/Continue", "click Canvas/StageSelect/Stage2", "frames 1");
        // Stage 2 is closed with default progress, so clicking it leaves the stage list open and
        // the Staff hidden.
        Assert.False(Get<StageSelect>(Menu + "StageSelect/Stage2").Opened);
        Assert.Equal("Closed", Get<Image>(Menu + "StageSelect/Stage2").sprite.name);
        Assert.True(Find(Menu + "StageSelect").activeSelf);
        Assert.False(Find("Staff").activeSelf);

        Run("click Canvas/StageSelect/Stage1", "frames 1", "click Canvas/LevelSelect_1/Level2", "frames 1");
        // Clicking Level2 in stage 1 loads nothing, so scene 0 is still loaded.
        Assert.Equal(0, Application.loadedLevel);
        Assert.True(Find(Menu + "LevelSelect_1/Level1/KeyBlack").activeSelf);
        Assert.False(Find(Menu + "LevelSelect_1/Level1/BossKey").activeSelf);
        Assert.False(Find(Menu + "LevelSelect_1/Level2/KeyBlack").activeSelf);
        // In LevelSelect_1, Level1 shows KeyBlack but not BossKey, Level2 shows no KeyBlack, and
        // Level5's animator state is 0.
        Assert.Equal(0, Get<Animator>(Menu + "LevelSelect_1/Level5").GetInteger("State"));

        Run("click Canvas/LevelSelect_1/Back", "click Canvas/StageSelect/Back");
        // Two Backs return to the main menu with Staff shown, and both select screens are hidden.
        Assert.True(Find(Menu + "MainMenu").activeSelf && Find("Staff").activeSelf);
        Assert.False(Find(Menu + "StageSelect").activeSelf || Find(Menu + "LevelSelect_1").activeSelf);

        Run("click Canvas/MainMenu/Continue", "click Canvas/StageSelect/Stage1", "click Canvas/LevelSelect_1/Level1", "frames 1");
        Assert.Contains("scene 2 loaded", Output.ToString());

        // After 1320 frames on the menu, MapFade has some alpha.
        Run("load 0", "frames 1320");
        Assert.True(Get<Image>("MapFade").color.a > 0);
        Run("click Canvas/MainMenu/Exit");
        // Exit only asks the host to quit, and QuitRequested records that.
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void CreditsRunInOrderAndEscapeTwiceSkips()
    {
        Begin();
        Run("load 22", "frames 250");
        // At 250 frames only the first screen is shown, with TheEnd opaque and Graphics
        // transparent.
        Assert.True(Find("Final/Screen1").activeSelf);
        Assert.False(Find("Final/Screen2").activeSelf);
        Assert.Equal(1, Get<Image>("Final/TheEnd").color.a);
        Assert.Equal(0, Get<Image>("Final/Graphics").color.a);

        Run("tap escape", "frames 120");
        // One escape only shows the skip hint, which fades to 0 within 300 frames while scene 22
        // stays loaded.
        Assert.True(Get<Text>("Final/SkipScene").color.a > 0.5f);
        Run("frames 300");
        Assert.Equal(0, Get<Text>("Final/SkipScene").color.a);
        Assert.Equal(22, Application.loadedLevel);

        Run("tap escape", "frames 10", "tap escape", "frames 1");
        // A second escape 10 frames later goes back to scene 0.
        Assert.Equal(0, Application.loadedLevel);

        Run("load 22", "frames 4100");
        Assert.Equal(22, Application.loadedLevel);
        // Left alone, the credits reach Screen5 by 4100 frames and return to the menu within 200
        // more.
        Assert.True(Find("Final/Screen5").activeSelf);
        Run("frames 200");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void SavedProgressShowsInTheMenuOfTheNextRun()
    {
        // Progress and 700 money set in a level must survive Quit and a fresh Start on the same
        // prefs file.
        Begin(("doors", 0b110111), ("Keys", 0b1010));
        Run("load 2", "frames 1", "set Character Inventory.Money 700");
        Host.Quit();
        Host.Reset();
        Program.Start(Output);
        Run("frames 1", "click Canvas/MainMenu/Continue", "click Canvas/StageSelect/Stage2", "frames 1");
        Assert.True(Find(Menu + "LevelSelect_2").activeSelf);
        // On stage 2, Level1 is open with its BossKey shown and no KeyBlack; Level2 stays closed.
        Assert.True(Get<LevelSelect>(Menu + "LevelSelect_2/Level1").Opened);
        Assert.False(Get<LevelSelect>(Menu + "LevelSelect_2/Level2").Opened);
        Assert.True(Find(Menu + "LevelSelect_2/Level1/BossKey").activeSelf);
        Assert.False(Find(Menu + "LevelSelect_2/Level1/KeyBlack").activeSelf);

        Run("click Canvas/LevelSelect_2/Back", "click Canvas/StageSelect/Stage1", "frames 1");
        Assert.True(Find(Menu + "LevelSelect_1/Level2/BossKey").activeSelf);
        Assert.True(Find(Menu + "LevelSelect_1/Level3/KeyBlack").activeSelf);
        // On stage 1, Level5's animator is now in state 1 where the first run showed 0.
        Assert.Equal(1, Get<Animator>(Menu + "LevelSelect_1/Level5").GetInteger("State"));
        // The menu's Inventory reads 3 phoenixes with none stored, and the 700 money from the
        // earlier run.
        Assert.Equal(3, Get<Inventory>("MainMenu").GetItemCount(Inventory.E_ITEM.PHOENIX));
        Assert.Equal(700, Get<Inventory>("MainMenu").Money);
    }
}
