// The start's scene list (as Build Settings): 0 and 1 the main menu, 2–21 the levels (in each stage
// of five: enemies, town, traps, enemies again, boss), 22 the credits.
using System;
using UnityEngine;

public static partial class Scenes
{
    public const int Count = 23;
    public const int Credits = 22;

    public static void Register()
    {
        // Project settings (Physics 2D): shots pass trigger zones and each other.
        Physics2D.IgnoreLayerCollision(ZoneLayer, ShotLayer);
        Physics2D.IgnoreLayerCollision(ShotLayer, ShotLayer);
        Host.Scenes.Clear();
        for (int i = 0; i < Count; i++)
        {
            int index = i;
            Host.Scenes.Add(() => Build(index));
        }
    }

    private static void Build(int index)
    {
        if (index <= 1) MainMenu();
        else if (index == Credits) CreditsScene();
        else
        {
            switch ((index - 2) % 5)
            {
                case 0: EnemiesScene(index); break;
                case 1: TownScene(index); break;
                case 2: TrapsScene(index); break;
                case 3: EnemiesScene(index); DisableInvulScene(index); break;
                case 4: BossScene(index); break;
            }
        }
    }
}
