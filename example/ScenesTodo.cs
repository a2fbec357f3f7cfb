// Placeholders until each scene's own file exists; each owner deletes its line here.
public static partial class Scenes
{
    private static void TownScene(int index) { }
}
