// Scenes 0 and 1 (the main menu) and 22 (the credits).
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class Scenes
{
    private static void MainMenu()
    {
        Add<SoundManager>(Obj("SoundManager"), s => s.buttonSound = Clip("Button"));
        GameObject root = Obj("MainMenu");
        // The menu receives the Inventory that sits on its own root.
        Inventory inventory = Add<Inventory>(root);
        Add<AudioSource>(root, a => { a.clip = Clip("MainMenuTheme", 60); a.loop = true; });
        MainMenu menu = Add<MainMenu>(root, m => m.inventory = inventory);
        Transform canvas = Obj("Canvas", root.transform).transform;
        Transform main = Obj("MainMenu", canvas).transform;
        Button("Continue", main, menu.OnContinue);
        Button("Exit", main, menu.OnExit);
        Text("GameName", canvas, "Wizard");
        // These two sprites are shared by every stage and level button.
        Sprite opened = UnityEngine.Sprite.Create("Opened", 1, 1), closed = UnityEngine.Sprite.Create("Closed", 1, 1);
        Transform stages = Panel("StageSelect", canvas, menu);
        for (int s = 1; s <= 4; s++)
        {
            // A C# for loop keeps one variable across all iterations, so the lambdas capture the
            // per-iteration copies stage and part instead of s and i.
            int stage = s;
            Button button = Button("Stage" + s, stages);
            Image("Cup", button.transform);
            Add<StageSelect>(button.gameObject, x =>
            {
                x.Stage = stage; x.OpenedImg = opened; x.ClosedImg = closed;
                x.BronzeCup = UnityEngine.Sprite.Create("BronzeCup", 1, 1);
                x.SilverCup = UnityEngine.Sprite.Create("SilverCup", 1, 1);
                x.GoldCup = UnityEngine.Sprite.Create("GoldCup", 1, 1);
            });
            Transform levels = Panel("LevelSelect_" + s, canvas, menu);
            for (int i = 1; i <= 5; i++)
            {
                GameObject level = Button("Level" + i, levels).gameObject;
                // For example, stage 2, level 3 gives (2-1)*5 + 1 + 3 = 9. Stage 1, level 1 gives
                // 2, and each stage's fifth level gives 6, 11, 16 or 21, the boss levels that get
                // MainMenuBossDoor.
                Add<LevelSelect>(level, x => { x.Level = (stage - 1) * 5 + 1 + i; x.OpenedImg = opened; x.ClosedImg = closed; });
                // Levels 1 to 3 each carry one boss-key part, numbered like the level.
                if (i <= 3)
                {
                    int part = i;
                    Add<MainMenuKeyPart>(Image("BossKey", level.transform).gameObject, k => k.Part = part);
                    Image("KeyBlack", level.transform);
                }
                if (i == 5)
                {
                    Add<Animator>(level);
                    Add<MainMenuBossDoor>(level, d => d.Stage = stage);
                }
            }
        }
        Add<ParticleSystem>(Obj("Particle System"));
        Sprite(Obj("Staff"));
        Sprite(Obj("WizardsHat"));
        GameObject map = Obj("Map");
        Sprite(map, 20, 12);
        // The map's animation loops; FadeMap fades it at each restart.
        Add<Animator>(map).AddClipEvent(null, 0, 10, "AnimationRestart", 10);
        Add<FadeMap>(map);
        Add<ImageFader>(Image("MapFade", canvas).gameObject);
    }

    private static Transform Panel(string name, Transform canvas, MainMenu menu)
    {
        // Every panel starts hidden, and its own Back button calls menu.OnBack.
        GameObject panel = Obj(name, canvas);
        Button("Back", panel.transform, menu.OnBack);
        panel.SetActive(false);
        return panel.transform;
    }

    private static void CreditsScene()
    {
        GameObject root = Obj("Final");
        Add<AudioSource>(root, a => { a.clip = Clip("FinalTheme", 80); a.loop = true; });
        Add<SoundFade>(root);
        // Five fading images are built first, then the fading skip hint, then the hidden Screen1
        // to Screen5, and Final last.
        foreach (string name in new[] { "TheEnd", "Graphics", "Programming", "MainMenuTheme", "LogoFinal" })
            Add<ImageFader>(Image(name, root.transform).gameObject);
        Add<TextFader>(Text("SkipScene", root.transform, "Press Escape again to skip").gameObject);
        for (int i = 1; i <= 5; i++) Image("Screen" + i, root.transform).gameObject.SetActive(false);
        Add<Final>(root);
    }
}
