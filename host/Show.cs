using System.Text;

public static partial class GameHost
{
    // What the screen shows: the active screens and their texts, the surfer's state.
    private static void ShowScene(StringBuilder text)
    {
    }
}
