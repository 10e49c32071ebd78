using UnityEngine;

/// <summary>
/// The tutorial scenes FtueFlow adds over the menu: each holds its controller and the hints it
/// shows; a tap on a hint hides it.
/// </summary>
public static class TutorialScenes
{
    const int CARD_UPGRADE_HINTS = 9;

    public static void Layout(string sceneName)
    {
        switch (sceneName)
        {
            case "ftue_intro":
                // The intro's cutscene shows over the menu until the player closes it.
                var cutscenes = GameObject.Find("Windows").transform.Find("Cutscenes").gameObject;
                Scenes.Button(cutscenes, "CloseButton", () => cutscenes.SetActive(false));
                cutscenes.SetActive(true);
                Controller<FtueIntro>(sceneName);
                break;
            case "ftue_card_upgrade":
                var ftueCanvas = Scenes.Root("FtueCanvas");
                for (int i = 0; i < CARD_UPGRADE_HINTS; i++)
                {
                    var hint = Scenes.Child(ftueCanvas, "FtuePopup" + i, false);
                    hint.AddComponent<FtuePopup>().popupId = i;
                    Scenes.Button(hint, "TapArea", () => hint.SetActive(false));
                }
                ftueCanvas.SetActive(true);
                Controller<FtueCardUpgrade>(sceneName);
                break;
            case "ftue_slots":
                Controller<FtueSlots>(sceneName);
                break;
            case "ftue_godfather":
                Controller<FtueGodfather>(sceneName).AddComponent<GlowAnimatorCreator>().mat = new Material();
                break;
        }
    }

    static GameObject Controller<T>(string sceneName) where T : FtueController
    {
        var controller = Scenes.Root(sceneName);
        controller.AddComponent<T>();
        controller.SetActive(true);
        return controller;
    }
}
