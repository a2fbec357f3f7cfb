using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    private static void EnemiesScene(int index)
    {
        LevelRig(index, 60);
    }

    private static void DisableInvulScene(int index)
    {
        Add<DisableInvul>(Obj("DisableInvul"));
    }
}
