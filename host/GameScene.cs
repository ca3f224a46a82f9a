using UnityEngine;

public static partial class Scenes
{
    // Scene 1, "game": the world, then GameUI and the tutorial.
    public static void BuildGame()
    {
    }
}
