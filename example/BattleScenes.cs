using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle scenes (game, coop, deathmatch and the tutorial battles): the camera, the map with
/// each player's crown buildings, the hand panels, the info canvases and the Simulator object that
/// holds MatchController with its players as the inspector sets them.
/// </summary>
public static class BattleScenes
{
    static readonly FieldInfo matchControllerField = typeof(MatchProcessor).GetField("matchController", BindingFlags.Instance | BindingFlags.NonPublic);

    public static void Layout(string sceneName)
    {
        bool fourPlayers = sceneName == "coop" || sceneName == "deathmatch";
        if (sceneName.StartsWith("ftue_battle"))
        {
            // The tutorial battle is added over the menu, which stays loaded under it.
            GameObject.Find("Canvas").SetActive(false);
        }

        var camera = Scenes.Root("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -30f);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraManager>();
        camera.AddComponent<CameraShake>();

        var mapObject = Scenes.Root("Map");
        var map = mapObject.AddComponent<Map>();
        Scenes.Child(mapObject, "BG");
        var mapObjects = Scenes.Root("MapObjects");
        for (int team = 0; team < (fourPlayers ? 4 : 2); team++)
        {
            // Versus: team 0 at the bottom, team 1 at the top, a headquarters and two towers each.
            // Four players, on a square map: a corner each, the coop teams (0 and 3, 1 and 2) on
            // one side, four crowns each as coop's skulls count them. At the start no tower
            // reaches another player's crowns nor the crate in the middle.
            float sy = team == 0 || team == 3 ? -1f : 1f;
            if (fourPlayers)
            {
                map.width = map.height;
                float sx = team < 2 ? -1f : 1f;
                AddCrown(mapObjects, "CrownBuilding", team, sx * 10f, sy * 12f);
                AddCrown(mapObjects, "SideCrownBuilding", team, sx * 7f, sy * 9f);
                AddCrown(mapObjects, "SideCrownBuilding", team, sx * 13f, sy * 9f);
                AddCrown(mapObjects, "SideCrownBuilding", team, sx * 10f, sy * 6f);
            }
            else
            {
                AddCrown(mapObjects, "CrownBuilding", team, 0f, sy * 12f);
                AddCrown(mapObjects, "SideCrownBuilding", team, -6f, sy * 9f);
                AddCrown(mapObjects, "SideCrownBuilding", team, 6f, sy * 9f);
            }
        }

        HandPanel("Panel_Player_1");
        HandPanel("Panel_Player_2");
        Scenes.Root("InfoCanvas").SetActive(true);

        var canvas = Scenes.Root("Canvas");
        Scenes.Child(canvas, "Menu");
        Scenes.Child(canvas, "MenuShadow");
        Scenes.Child(canvas, "DesyncPopup", false);
        var info1v1 = Scenes.Child(canvas, "1V1Info", false);
        var opponent = Scenes.Child(info1v1, "OpponentInfo");
        opponent.AddComponent<EnemyInfo>();
        Scenes.Text(opponent, "NameText");
        Scenes.Text(opponent, "LevelText");
        Scenes.Text(opponent, "RepText");
        var info2v2 = Scenes.Child(canvas, "2V2Info", false);
        info2v2.AddComponent<CoopEnemyInfo>();
        var intro = Scenes.Child(canvas, "GameIntroPanel", false);
        intro.AddComponent<GameIntroPanel>();
        for (int i = 0; i < 4; i++)
        {
            var plate = Scenes.Child(info2v2, "Player" + i);
            plate.AddComponent<Image>();
            Scenes.Text(plate, "NameText");
            Scenes.Text(plate, "LevelText");
            Scenes.Text(Scenes.Child(intro, "Player" + i), "NameText");
        }
        var score = Scenes.Child(canvas, "Score");
        Scenes.Text(score, "Player_1");
        Scenes.Text(score, "Player_2");
        score.AddComponent<Score>();
        ReplayHud.Layout(canvas);

        var debugKeys = Scenes.Root("DebugKeys");
        debugKeys.AddComponent<DebugKeys>();

        var simulator = Scenes.Root("Simulator");
        simulator.AddComponent<SimStepManager>();
        var mc = simulator.AddComponent<MatchController>();
        mc.map = map;
        mc.players = new MatchProcessor[fourPlayers ? 4 : 2];
        for (int i = 0; i < mc.players.Length; i++)
        {
            mc.players[i] = new MatchProcessor();
            matchControllerField.SetValue(mc.players[i], mc);
        }

        foreach (GameObject root in new[] { camera, mapObject, mapObjects, canvas, debugKeys, simulator })
        {
            root.SetActive(true);
        }
    }

    static void AddCrown(GameObject mapObjects, string prefab, int team, float x, float y)
    {
        var crown = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Units/" + prefab), mapObjects.transform);
        crown.transform.position = new Vector3(x, y, 0f);
        crown.GetComponent<CrownBuilding>().team = team;
    }

    static void HandPanel(string name)
    {
        var panel = Scenes.Root(name);
        panel.AddComponent<HandController>();
        Scenes.Child(panel, "ManaBar").AddComponent<Image>().gameObject.AddComponent<Mana>();
        Scenes.Text(panel, "ManaCount");
        panel.SetActive(true);
    }
}
