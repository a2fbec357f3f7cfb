// Placeholders until each scene's own file exists; each owner deletes its line here.
public static partial class Scenes
{
    private static void MainMenu() { }
    private static void CreditsScene() { }
    private static void TrapsScene(int index) { }
    private static void BossScene(int index) { }
}
