using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle HUD's replay controls (ReplayController: pause, speed, back to the return-to-menu
/// popup) and the popup MatchCanvas shows.
/// </summary>
public static class ReplayHud
{
    public static void Layout(GameObject canvas)
    {
        canvas.AddComponent<MatchCanvas>();
        Scenes.Child(canvas, "ReturnToMainMenuPopup", false).AddComponent<ReturnToMainMenuPopup>();

        var hud = Scenes.Child(canvas, "ReplayHud");
        var replay = hud.AddComponent<ReplayController>();
        var pause = Scenes.Button(hud, "PauseButton", replay.OnPauseButton).gameObject;
        Scenes.Child(pause, "IconPause");
        Scenes.Child(pause, "IconPlay", false);
        Scenes.Text(Scenes.Button(hud, "ChangeSpeedButton", replay.OnChangeSpeedButton).gameObject, "Text");
    }
}
