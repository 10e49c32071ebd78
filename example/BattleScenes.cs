public static class BattleScenes
{
    public static void Layout(string sceneName)
    {
    }
}
