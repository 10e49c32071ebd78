public static class TutorialScenes
{
    public static void Layout(string sceneName)
    {
    }
}
