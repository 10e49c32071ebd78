/*
 * Runs one battle scene from setup to the results screen. Awake sorts the scene's map objects into
 * crown buildings and plain colliders. Start wires the simulator, command manager and step
 * manager, and registers this object's CheckGameEnd as the simulator's onLastCheck hook. GameStart
 * seeds randomness, picks the game type from the scene, and spawns towers, the crate, AI and UI.
 * CheckGameEnd recounts headquarters and towers and asks GetGameResultFromMatch for a verdict; on
 * any result, FinishGame builds skulls, ratings and match JSON, emits it for online modes and
 * starts the results coroutine. The per-team arrays, the placement lists, result and matchData are
 * shared state that these steps fill in this order.
 */
using Lockstep;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LocalizedString;

/// <summary>
/// Expects the scene to contain GameObjects named "MapObjects", "Panel_Player_1", "Panel_Player_2"
/// and "Canvas", and expects a SimStepManager on the same GameObject; Awake and Start look these up
/// by name and would throw if any is missing.
/// </summary>
public class MatchController : MonoBehaviour {
    /// <summary>
    /// Indicates the version of the Backend logic. Normally when a bit of the backend changes, the APP
    /// should also change to accomodate. This is a way to indicate that when the minor version of the APP
    /// has been increased, change it here to match also the generated builds with Intercom...
    /// </summary>
    public static readonly int BALANCE_VERSION = 4;

    public delegate void UnitSpawnedDelegate(Unit unit);
    /// <summary>
    /// Raised by SpawnCardUnit only after the unit has been registered with the simulator and set
    /// up, so listeners see a placed unit; the null check makes having no subscribers harmless.
    /// </summary>
    public event UnitSpawnedDelegate onUnitSpawned;

    public delegate void BuildingSpawnedDelegate(Building building);
    public event MatchController.BuildingSpawnedDelegate onBuildingSpawned;

    public delegate void SpellSpawnedDelegate(Spell spell);
    public event MatchController.SpellSpawnedDelegate onSpellSpawned;

    /// <summary>
    /// Both are created with the component and passed to stepManager in Start; the command
    /// collection is later written into the replay by FinishGame.
    /// </summary>
    public Simulator simulator = new Simulator();
    public CommandManager commandManager = new CommandManager();

    public enum MatchType {
        None,
        Online,
        Ftue,
        Training,
        FakeOnline,
        Offline
    }

    public enum GameType {
        None,
        Versus,
        Coop,
        Deathmatch
    }

    public const int OFFLINE_PLAYER_ID = 0;

    /// <summary>
    /// Indexed by finishing place, with 0 as first. GetNewRating sums the entries of every place a
    /// tied group occupies and averages them, e.g. two players sharing first get (20 + 10) / 2 =
    /// 15. With four entries, placements beyond fourth are not covered.
    /// </summary>
    public static readonly int[] POINTS_FOR_DEATHMATCH = { 20, 10, -10, -20 };
    /// <summary>
    /// Averaged over tied places the same way in GetSkullsFromMatch, e.g. two players sharing first
    /// get (3 + 2) / 2 = 2.5, which is rounded up to 3 when more than one placement group exists.
    /// </summary>
    public static readonly int[] SKULLS_FOR_DEATHMATCH = { 3, 2, 1, 0 };
    /// <summary>
    /// Coop winners gain this, losers lose it, and a Draw2v2 gives 0.
    /// </summary>
    public static readonly int POINTS_FOR_COOP_WIN = 15;

    public static readonly int SECONDS_BEFORE_OVERTIME = 180;
    /// <summary>
    /// 180 + 60 = 240 seconds; past this a Versus match is a draw and Coop and Deathmatch fall back
    /// to tower counts.
    /// </summary>
    public static readonly int SECONDS_BEFORE_MATCH_OVER = SECONDS_BEFORE_OVERTIME + 60;
    /// <summary>
    /// Only the Versus branch of GetGameResultFromMatch sets this, once 180 seconds pass undecided;
    /// nothing here clears it again.
    /// </summary>
    private bool isOvertime = false;
    public bool IsOvertime { get { return isOvertime; } private set{ isOvertime = value; } }

    /// <summary>
    /// Honoured only in debug builds, where it makes GameStart create an AIController for the local
    /// player too.
    /// </summary>
    public bool AI_CONTROLS_MY_PLAYER;
    public bool AI_IN_OFFLINE;
    /// <summary>
    /// Filled in Awake with every active MapObjects child that has a CrownBuilding; these are
    /// spawned in GameStart and scanned on each end-of-game check.
    /// </summary>
    public List<GameObject> defaultBuildings = new List<GameObject>();
    private List<GameObject> colliders = new List<GameObject>();
    [ReadOnly]
    public int myPlayer;
    public HandController player1Controller, player2Controller;
    /// <summary>
    /// The array index is the player id: GameStart passes it to SetPlayerId, crown buildings look
    /// up players[crown.team], and result bits use 1 &lt;&lt; index.
    /// </summary>
    public MatchProcessor[] players;
    // keep as array to preserve order!

    public SimStepManager stepManager;
    /// <summary>
    /// Created only for Online matches, so paths that call into it (OnPlayerAuthenticated, the
    /// reconnect command, cleanup in CancelMatch) apply to Online only.
    /// </summary>
    public MatchNetwork matchNetwork;
    public Replay replay = new Replay();
    /// <summary>
    /// Checked on every CheckGameEnd; when true the desync popup is shown through HandleDesync, and
    /// the check still goes on to evaluate a result.
    /// </summary>
    public bool desynced;

    public Map map;
    public GameType gameType;
    /// <summary>
    /// Index into ArenaUtil.Arenas that selects the background prefab for Versus matches.
    /// </summary>
    public int city;
    /// <summary>
    /// Starts with a generic localized text and is overwritten by GetGameResultFromMatch with won,
    /// lost, tied or placement text before FinishGame shows it.
    /// </summary>
    public string gameNotificationResult = "Fight is over!".T("MATCH_FIGHT_IS_OVER");
    /// <summary>
    /// Indexed by player id and allocated in GameStart with one slot per player; CheckGameEnd
    /// refreshes the headquarters entries on each call.
    /// </summary>
    public bool[] hqsAlive;
    /// <summary>
    /// Number of living crown buildings per team, headquarters included, recounted from zero on
    /// each CheckGameEnd.
    /// </summary>
    public int[] crownTowersAlive;
    GameResult result;
    /// <summary>
    /// Built in FinishGame; GetNewRating reads its "players" list, so that field must be added
    /// before ratings are computed.
    /// </summary>
    JSONObject matchData;
    /// <summary>
    /// Set only for Online matches; ShowMatchResults executes it in place of opening the game over
    /// panel.
    /// </summary>
    PendingMatchResults pendingResults;

    [Flags]
    public enum GameResult {
        None = 0,
        Player0Won = 1,
        Player1Won = 2,
        Player2Won = 4,
        Player3Won = 8,
        Draw1v1 = Player0Won | Player1Won,
        Draw2v2 = Player0Won | Player1Won | Player2Won | Player3Won
    }


    // using a list to account for ties
    List<HashSet<int>> playersDestroyed = new List<HashSet<int>>();
    /// <summary>
    /// Surviving Deathmatch players grouped by crown tower count, the group with the most towers
    /// first.
    /// </summary>
    List<HashSet<int>> playersSurvived = new List<HashSet<int>>();
    /// <summary>
    /// Final Deathmatch standings, first place first: survivor groups followed by the eliminated
    /// groups in reverse order of elimination.
    /// </summary>
    List<HashSet<int>> deathmatchPlacement = new List<HashSet<int>>();


    /// <summary>
    /// Runs before Start, so defaultBuildings and colliders are ready when Start registers
    /// colliders and GameStart spawns the crowns; inactive children are ignored entirely.
    /// </summary>
    void Awake() {
        var objects = GameObject.Find("MapObjects");

        foreach (Transform child in objects.transform) {
            if (child.gameObject.activeSelf) {
                if (child.GetComponent<CrownBuilding>() != null) {
                    defaultBuildings.Add(child.gameObject);
                } else {
                    colliders.Add(child.gameObject);
                }
            }
        }
        // Panel_Player_1 becomes the local player's hand and Panel_Player_2 serves every other
        // player.
        player1Controller = GameObject.Find("Panel_Player_1").GetComponent<HandController>();
        player2Controller = GameObject.Find("Panel_Player_2").GetComponent<HandController>();
    }
    // Use this for initialization
    void Start() {
        stepManager = GetComponent<SimStepManager>();
        // Publishes this controller and the step manager through GameContext before the network
        // object is created, so later code can reach them from there.
        GameContext.Instance.mc = this;
        GameContext.Instance.ssm = stepManager;

        if ( GameContext.Instance.matchType == MatchType.Online ) {
            matchNetwork = new MatchNetwork( this );
            GameContext.Instance.Network.SetMatchNetwork( matchNetwork );
        }
        // matchNetwork is still null here for every mode except Online.
        stepManager.Setup( simulator, commandManager, matchNetwork );


        // Static colliders are registered with the simulator here, before GameStart creates the
        // crown buildings, the crate or any cards.
        foreach (GameObject collider in colliders) {
            SimCollider simCollider = collider.GetComponent<SimCollider>();
            simulator.CreateObject(simCollider);
            simCollider.Setup(new Vector2d(collider.transform.position), map);
        }


        simulator.onLastCheck = CheckGameEnd;

        // Online matches do not call GameStart here; matchNetwork.OnStart receives the match data
        // instead. FakeOnline takes the local player id from the match data, and all other modes
        // play as player 0.
        if (GameContext.Instance.matchType == MatchType.Online) {
            matchNetwork.OnStart(GameContext.Instance.Match);
        } else if (GameContext.Instance.matchType == MatchType.FakeOnline) {
            int playerId = (int)GameContext.Instance.Match["playerId"].n;
            GameStart(playerId);
        } else {
            GameStart(0);
        }
    }

    public void GameStart(int playerId) {

        uint time;
        // Online and FakeOnline derive the seed from the match's created_ts string, so every
        // client reading the same match data gets the same seed; local modes use the current
        // rendered frame count.
        if (GameContext.Instance.matchType == MatchType.Online || GameContext.Instance.matchType == MatchType.FakeOnline) {
            time = (uint)int.Parse(GameContext.Instance.Match["created_ts"].str);
        } else {
            time = (uint)Time.renderedFrameCount;
        }
        // A playback deals from the seed of the battle it recorded.
        ReplayPlayback playback = stepManager.GetReplayMode() as ReplayPlayback;
        if (playback != null) {
            time = playback.GetSeed();
        }
        // The same seed is stored in the replay and fed to Rand, so a playback reproduces the
        // recorded random sequence.
        replay.SetSeed(time);
        Rand.Seed(time);

        var scene = SceneManager.GetActiveScene();
        // The scene name picks the game type; "game" is Versus, and any unlisted scene counts as
        // None unless the match is a tutorial.
        switch (scene.name) {
            case "game":
                gameType = GameType.Versus;
                break;
            case "deathmatch":
                gameType = GameType.Deathmatch;
                break;
            case "coop":
                gameType = GameType.Coop;
                break;
            default:
                // The tutorial battles load additively over the menu and play as a versus game.
                gameType = GameContext.Instance.matchType == MatchType.Ftue ? GameType.Versus : GameType.None;
                break;
        }
     	// Must be set before the camera rotation, the hand assignment and the AI loop below, which
     	// all compare against it.
     	myPlayer = playerId;

		Camera.main.GetComponent<CameraManager>().RotateCameraForPlayer(myPlayer, gameType);

	    Camera.main.GetComponent<CameraShake>().initialCameraPosition = Camera.main.transform.position;

        // Every player is registered as a command processor under its index; the local player's
        // cards go to the first hand panel and everyone else's go to the second.
        for (int i = 0; i < players.Length; i++) {
            simulator.AddCommandProcessor(i, players[i]);
            HandController controller;
            if (i == myPlayer) {
                controller = player1Controller;
            }else {
                controller = player2Controller;
            }
			players[i].SetPlayerId(i);
            players[i].UpdateAvailableCards(controller,i);
        }
        // Versus picks an arena: online modes derive it from the rating of the first listed player
        // in the match data, Training always uses 0, and other modes use the player's current
        // city.
        if (gameType == GameType.Versus) {
            city = 0;
            if (GameContext.Instance.matchType == MatchType.Online || GameContext.Instance.matchType == MatchType.FakeOnline) {
                var myUserid = GameContext.Instance.Match["players"][0].str;
                var myRating = (int)GameContext.Instance.Match["initdata"][myUserid]["rating"].n;
                city = GameContext.Instance.Player.GetCityFromReputation(myRating);
            }
            else if(GameContext.Instance.matchType == MatchType.Training){
                city = 0;
            }
            else{
                city = GameContext.Instance.Player.GetCurrentCity();
            }
            // All existing BG children are destroyed before the chosen arena prefab is
            // instantiated under the same parent.
            Transform background = map.transform.Find("BG");
            for(int i = background.childCount - 1; i >= 0; i--){
                Destroy(background.GetChild(i).gameObject);
            }

            Instantiate(GSResources.Load<GameObject>(ArenaUtil.Arenas[city].prefabPath), map.transform.Find("BG"));
        }

        // The intro panel is shown for every mode except Ftue and Training; Training only gets the
        // camera zoom.
        if (GameContext.Instance.matchType != MatchType.Ftue) {
            if( GameContext.Instance.matchType != MatchType.Training )
                ShowIntroPanel();
            else {
                var cameraManager = Camera.main.GetComponent<CameraManager>();
                cameraManager.ZoomCamera(cameraManager.targetFOV, 2.5f, DG.Tweening.Ease.OutQuad);
            }
        }
        // The second hand panel stays visible only in Offline matches.
        player2Controller.gameObject.SetActive(GameContext.Instance.matchType == MatchType.Offline);

        // Each crown building takes its stats from the level and boost of the player that owns its
        // team, then is registered, placed and deployed.
        foreach (GameObject building in defaultBuildings) {
            CrownBuilding crown = building.GetComponent<CrownBuilding>();
            crown.InitStats(players[crown.team].level, players[crown.team].GetGodfatherBoost());

            simulator.CreateObject(crown);
            crown.Setup(new Vector2d(building.transform.position), map, crown.team,false);
            crown.Deploy();
        }
        // Only Versus matches spawn a crate.
        if (gameType == GameType.Versus) {
            GameObject go = Instantiate(GSResources.Load<GameObject>("Prefabs/Objects/Crate"));
            Crate crate = go.GetComponent<Crate>();
            simulator.CreateObject(crate);
            crate.Setup(map);
        }
        // check for win conditions
        hqsAlive = new bool[players.Length];
        crownTowersAlive = new int[players.Length];


        // Online matches wait for StartSimulator; every other mode starts simulating at once.
        if (GameContext.Instance.matchType != MatchType.Online) {
            simulator.Started = true;
        }
        // Only Online matches run the step manager in non-offline mode.
        stepManager.SetOffline( GameContext.Instance.matchType != MatchType.Online );
        map.GeneratePlacementZones(myPlayer, gameType);

        // AI opponents are created for FakeOnline and Training, and for Offline only in debug
        // builds with AI_IN_OFFLINE set. UnityEngine.Random is seeded separately from the
        // simulation's Rand.
        if (GameContext.Instance.matchType == MatchType.FakeOnline ||
            GameContext.Instance.matchType == MatchType.Training ||
            (AI_IN_OFFLINE && Debug.isDebugBuild && GameContext.Instance.matchType == MatchType.Offline)) {
            UnityEngine.Random.InitState(Time.renderedFrameCount);
            for (int player = 0; player < players.Length; player++) {
                // create AI for the other player, or for self if auto battle is on (only in debug)
                if (player != myPlayer || (AI_CONTROLS_MY_PLAYER && Debug.isDebugBuild)) {
                    GameObject AIObj = new GameObject();
					AIObj.name = "AI " + player;
                    AIController aiController = AIObj.AddComponent<AIController>();
                    aiController.difficulty = AIController.Difficulty.FakePlayer;
                    aiController.teamId = player;
                    aiController.actionFrequency = 1;
					aiController.skill = GameContext.Instance.Player.GetFakeMatchWinRatio();	

                    if (GameContext.Instance.matchType == MatchType.Training) {
                        aiController.difficulty = AIController.Difficulty.Normal;
                        aiController.actionFrequency = 3;
                    }
                }
            }
        }

        AudioManager.Instance.PlayMusic(AudioManager.MusicTrack.Battle);
        string infoName = "";
        // Coop and Deathmatch share the "2V2Info" panel; Versus and None use "1V1Info".
        switch (gameType)
        {
            case GameType.Versus:
                infoName = "1V1Info";
                break;
            case GameType.Coop:
                infoName = "2V2Info";
                break;
            case GameType.Deathmatch:
                infoName = "2V2Info";
                break;
            default:
                infoName = "1V1Info";
                break;
        }
        var canvasTransform = GameObject.Find("Canvas").transform;
        var infoPanel = canvasTransform.FindDeepChild(infoName).gameObject;
        infoPanel.SetActive(true);
        // Versus fills the single opponent view; Coop and every remaining type use the
        // multi-player view of CoopEnemyInfo.
        if (gameType == GameType.Versus){
            infoPanel.transform.FindChild("OpponentInfo").GetComponent<EnemyInfo>().UpdateEnemy();
        }else if (gameType == GameType.Coop)
        {
            infoPanel.GetComponent<CoopEnemyInfo>().UpdatePlayerInfoCoop(players);
        }
        else
        {
            infoPanel.GetComponent<CoopEnemyInfo>().UpdatePlayerInfoDM(players);
        }

        // In release builds the in-battle menu is hidden except in Training.
        if (GameContext.Instance.matchType != MatchType.Training && !Debug.isDebugBuild){
            canvasTransform.Find("Menu").gameObject.SetActive(false);
            canvasTransform.Find("MenuShadow").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the value from the latest end-of-game check, which stays None until a check decides
    /// the match.
    /// </summary>
    public GameResult GetResult( ) {
        return result;
    }


    public void OnPlayerAuthenticated() {
        // A reconnecting client sends the reconnect command instead of starting the simulator
        // here.
        if (GameContext.Instance.Match["isReconnecting"].b) {
            matchNetwork.SendReconnectCommand();
        }else {
            StartSimulator();
        }
    }

    /// <summary>
    /// Starts an Online match's simulation, which GameStart leaves stopped for that mode.
    /// </summary>
    public void StartSimulator() {
        simulator.Started = true;
    }

    /// <summary>
    /// Leaves the match for the menu; only Online matches have network state to clean up first.
    /// </summary>
    public void CancelMatch() {
        if (GameContext.Instance.matchType == MatchType.Online) {
            matchNetwork.Cleanup();
        }
        GameContext.Instance.Startup.LoadMenuScene();
        GameContext.Instance.GameLoader.loadingMatchScreen.SetActive(false);
        GameContext.Instance.GameLoader.loadingGameScreen.SetActive(true);
    }

    /// <summary>
    /// The object must carry a Unit component; it is registered with the simulator before Setup
    /// places it for the given player, and listeners are told afterwards. The building and spell
    /// methods below follow the same order.
    /// </summary>
    public void SpawnCardUnit(int playerId, GameObject obj, Vector2d pos) {
        Unit unit = obj.GetComponent<Unit>();
        simulator.CreateObject(unit);
        unit.Setup(pos, map, playerId,false);
        if (onUnitSpawned != null) {
            onUnitSpawned(unit);
        }
    }
    public void SpawnCardBuilding(int playerId, GameObject obj, Vector2d pos) {
        Building building = obj.GetComponent<Building>();
        simulator.CreateObject(building);
        building.Setup(pos, map, playerId,false);
        if (onBuildingSpawned != null) {
            onBuildingSpawned(building);
        }
    }
    public void SpawnCardSpell(int playerId, GameObject obj, Vector2d pos) {
        Spell spell = obj.GetComponent<Spell>();
        simulator.CreateObject(spell);
        spell.Setup(pos, map, playerId);
        if (onSpellSpawned != null) {
            onSpellSpawned(spell);
        }
    }

    /// <summary>
    /// Installed as the simulator's onLastCheck hook and given the simulator's objects, though it
    /// reads the crown buildings from defaultBuildings instead.
    /// </summary>
    public void CheckGameEnd(SortedDictionary<int, SimObject> simObjects) {
        if (simulator.Started) {
            GameContext.Instance.GameLoader.loadingMatchScreen.SetActive(false);
        }

        if (desynced) {
            Debug.Log("Desynced!");
            HandleDesync();
        }

        // Elapsed time is the step count times the step time in fixed point, converted to float
        // and rounded down to whole seconds.
        int secondsPassed = Mathf.FloorToInt(FixedMath.ToFloat((stepManager.SimStep *stepManager.GetStepTime())));

        // Cleared first so the counts reflect only the buildings alive at this check.
        Array.Clear(crownTowersAlive, 0, crownTowersAlive.Length);

        foreach (GameObject building in defaultBuildings) {
            SimObject simObj = building.GetComponent<SimObject>();
            CrownBuilding crownBuilding = simObj as CrownBuilding;
            // The Unity bool check skips objects that are not crown buildings or have been
            // destroyed; only headquarters update hqsAlive, while every living crown building
            // counts as a tower.
            if (crownBuilding && crownBuilding.headquarters) {
                hqsAlive[crownBuilding.team] = crownBuilding.alive;
            }
            if (crownBuilding && crownBuilding.alive) {
                crownTowersAlive[crownBuilding.team]++;
            }
        }

        // FinishGame runs whenever this check produces any non-None result.
        result = GetGameResultFromMatch(gameType, secondsPassed);

        if (result != GameResult.None) {
            FinishGame(result, secondsPassed);
        }
    }

    /// <summary>
    /// Order matters: the game is stopped, skulls are read from the last check's state, matchData
    /// gets its "players" list before GetNewRating reads it, and the results coroutine starts last.
    /// </summary>
    public void FinishGame(GameResult result, int secondsPassed) {
        stepManager.FinishGame();
        
        int[] skulls;
        GetSkullsFromMatch(out skulls, players.Length, gameType);
 
        matchData = new JSONObject();
        matchData.AddField("result", (int)result);
        matchData.AddField("type", (int)gameType);
        matchData.AddField("duration", secondsPassed);
        JSONObject skullsJson = new JSONObject(JSONObject.Type.ARRAY);
        for (int i = 0; i < skulls.Length; i++) {
            skullsJson.list.Add(new JSONObject((float)skulls[i]));
        }
        matchData.AddField("skulls", skullsJson);
        // Online and FakeOnline copy the user ids from the match data; local modes list the local
        // user id once per player.
        if (GameContext.Instance.matchType == MatchType.Online || GameContext.Instance.matchType == MatchType.FakeOnline) {
            matchData.AddField("players", GameContext.Instance.Match["players"]);
        } else {
            JSONObject playerIds = new JSONObject(JSONObject.Type.ARRAY);
            for (int i = 0; i < players.Length; i++) {
                playerIds.Add(GameContext.Instance.Network.GetCredentials().userid);
            }
			matchData.AddField("players", playerIds);
        }

        JSONObject playerNamesJson = new JSONObject(JSONObject.Type.ARRAY);
        for (int i = 0; i < players.Length; i++) {
            playerNamesJson.list.Add(JSONObject.CreateStringObject(players[i].name));
        }

        matchData.AddField("player_names", playerNamesJson);

        // processorsdata is used when saving replays
        JSONObject processorsData = new JSONObject();
        for (int i = 0; i < players.Length; i++) {
            // Each processor's JSON is keyed by the user id at the same index in the "players"
            // list.
            processorsData.AddField(matchData["players"].list[i].str, players[i].GenerateJson());
        }
        matchData.AddField("processorsData", processorsData);
        replay.SaveRound(commandManager.collection);
        if (Debug.isDebugBuild) {
            Replay.DebugSaveReplay(replay);
        }


        JSONObject saveMatchData = new JSONObject();

        // Ratings are computed only for online modes; each player's new rating uses their own
        // starting rating from the match's initdata.
        if (GameContext.Instance.matchType == MatchType.Online || GameContext.Instance.matchType == MatchType.FakeOnline) {
            JSONObject playersResult = new JSONObject(JSONObject.Type.ARRAY);
            int[] ratingDeltas = new int[players.Length];
            for (int i = 0; i < players.Length; i++) {
                JSONObject p = new JSONObject();
                var userid = matchData["players"].list[i].str;
                p.AddField("userid", userid);
                var thisPlayerRating = (int)GameContext.Instance.Match["initdata"][userid]["rating"].n;
                GetNewRating(p, i, thisPlayerRating, ref ratingDeltas, gameType);
                playersResult.list.Add(p);
            }

            saveMatchData.AddField("players", playersResult);

            // A copy is used so the rating deltas appear only in matchData and are not sent in
            // saveMatchData's player list.
            JSONObject matchDataPlayersResult = playersResult.Copy();
            for (int i = 0; i < players.Length; i++) {
                matchDataPlayersResult.list[i].AddField("receivedRating", ratingDeltas[i]);
            }
            matchData.AddField("playersResult", matchDataPlayersResult);
        }

		if (GameContext.Instance.matchType == MatchType.Online ||
			GameContext.Instance.matchType == MatchType.FakeOnline) {
			saveMatchData.AddField("matchid", GameContext.Instance.Match["matchId"].str);
		}

        // The whole matchData is compressed once and sent as "data"; online modes also store it on
        // the match object, which ShowMatchResults later passes to the game over panel.
        string compressed = NetworkUtils.Compress(matchData.ToString());
        saveMatchData.AddField("data", compressed);

        if (GameContext.Instance.matchType == MatchType.Online || GameContext.Instance.matchType == MatchType.FakeOnline) {
            GameContext.Instance.Match.AddField("data", compressed);
        }

        // send match data to be logged in analytics
        // if match is fake, just save to database so it can be replayed
        if (GameContext.Instance.matchType == MatchType.Online || GameContext.Instance.matchType == MatchType.FakeOnline) {
            // to log only my result, we need to remove info about the opponent. if the match is fake, we keep it so we can save the replay
            JSONObject opponentResults = new JSONObject(JSONObject.Type.ARRAY);

            // For FakeOnline, the opponents' entries are set aside and removed so that only the
            // local player's entry is emitted, then added back afterwards.
            if (GameContext.Instance.matchType == MatchType.FakeOnline) {
                foreach (JSONObject playerResult in saveMatchData["players"].list) {
                    if (playerResult["userid"].str != GameContext.Instance.Network.GetCredentials().userid) {
                        opponentResults.list.Add(playerResult);
                    }
                }

                saveMatchData["players"].list.RemoveAll(json => json["userid"].str != GameContext.Instance.Network.GetCredentials().userid);
            }


            GameContext.Instance.Network.socket.Emit("saveMatch", saveMatchData);
            if (GameContext.Instance.matchType == MatchType.FakeOnline) {
                foreach (JSONObject playerResult in opponentResults.list) {
                    saveMatchData["players"].list.Add(playerResult);
                }
            }
        }

        // Records the fake match as won or lost for the local player.
        if (GameContext.Instance.matchType == MatchType.FakeOnline) {
            GameContext.Instance.Player.AddFakeMatch(GameContext.Instance.Player.HasWonMatch(result, myPlayer));
        }

        // Match and deck logging happen only for the local player.
        players[myPlayer].LogMatchResult(result);
        players[myPlayer].LogDeckUsage();

        if (GameContext.Instance.matchType == MatchType.Online) {
            pendingResults = new PendingMatchResults(GameContext.Instance.Match);
        }
        MatchResultNotification.ShowMatchResult(gameNotificationResult, 3f);

        StartCoroutine(ShowMatchResults());
    }

    /// <summary>
    /// Repeats the Versus decision without side effects: no tower capture, no overtime flag and no
    /// result text. It uses SimStepManager.STEP_MS for elapsed time and returns true only when
    /// player 0 won, whatever myPlayer is; other game types always give false.
    /// </summary>
    public bool HasPlayerWon() {
        GameResult result = GameResult.None;

        if (gameType == GameType.Versus) {
            if (hqsAlive[0] && !hqsAlive[1]) {
                result = GameResult.Player0Won;
            } else if (!hqsAlive[0] && hqsAlive[1]) {
                result = GameResult.Player1Won;
            } else if (!hqsAlive[0] && !hqsAlive[1]) {
                result = GameResult.Draw1v1;
            }

            int secondsPassed = Mathf.FloorToInt(FixedMath.ToFloat((stepManager.SimStep * SimStepManager.STEP_MS)));
            if (result == GameResult.None && secondsPassed >= SECONDS_BEFORE_OVERTIME) {
                if( crownTowersAlive[0] != crownTowersAlive[1] ) {
                    // The inequality check rules out equal counts, so the comparison picks the
                    // side with more towers, e.g. 2 against 1 gives Player0Won.
                    result = crownTowersAlive[0] <= crownTowersAlive[1] ? GameResult.Player1Won : GameResult.Player0Won;
                }
            }

            if (result == GameResult.None && secondsPassed >= SECONDS_BEFORE_MATCH_OVER) {
                result = GameResult.Draw1v1;
            }
        }

        return result == GameResult.Player0Won;
    }
        
    /// <summary>
    /// Besides returning the result, this mutates state: it captures the loser's towers, sets
    /// IsOvertime, records defeats and Deathmatch placements, and rewrites gameNotificationResult.
    /// </summary>
    public GameResult GetGameResultFromMatch(GameType type, int secondsPassed) {
        GameResult result = GameResult.None;

        switch (type) {
            // in 1v1 games, the winner is the last one stading
            case GameType.Versus:
                
                // Check winners
                if (hqsAlive[0] && !hqsAlive[1]) {
                    result = GameResult.Player0Won;
                } else if (!hqsAlive[0] && hqsAlive[1]) {
                    result = GameResult.Player1Won;
                } else if (!hqsAlive[0] && !hqsAlive[1]) {
                    result = GameResult.Draw1v1;
                }

                // When one headquarters falls, every remaining tower of the losing team is
                // captured for the other team via OnCapture(1 - team).
                if (result == GameResult.Player0Won || result == GameResult.Player1Won) {
                    int loserTeam = result == GameResult.Player0Won ? 1 : 0;
                    // Capture the remaining towers of the losing team
                    foreach (GameObject buildingObj in defaultBuildings) {
                        SimObject simObj = buildingObj.GetComponent<SimObject>();
                        CrownBuilding crownBuilding = simObj as CrownBuilding;
                        if (crownBuilding && crownBuilding.alive && crownBuilding.team == loserTeam) {
                            crownBuilding.OnCapture(1 - crownBuilding.team);
                        }
                    }
                }

                // After 180 undecided seconds the side with more living towers wins, e.g. 3
                // against 2 gives Player0Won; equal counts play on until 240 seconds give Draw1v1.
                if ( result == GameResult.None && secondsPassed >= SECONDS_BEFORE_OVERTIME) {
                    IsOvertime = true;
                    if( crownTowersAlive[0] != crownTowersAlive[1] ) {
                        result = crownTowersAlive[0] <= crownTowersAlive[1] ? GameResult.Player1Won : GameResult.Player0Won;
                    }
                }

                if (result == GameResult.None && secondsPassed >= SECONDS_BEFORE_MATCH_OVER) {
                    result = GameResult.Draw1v1;
                }


                string result1v1Notification = string.Empty;
                if (result == GameResult.Player0Won && myPlayer == 0 || result == GameResult.Player1Won && myPlayer == 1) {
                    result1v1Notification = "You won!".T("MATCH_NOTIFICATION_WON");
                } else {
                    result1v1Notification = "You lost!".T("MATCH_NOTIFICATION_LOST");
                }

                if (result == GameResult.Draw1v1) {
                    result1v1Notification = "You are tied!".T("MATCH_NOTIFICATION_TIE");
                }
                gameNotificationResult = result1v1Notification;
                break;
            // in 2v2 games, the winner is the team that preserves a headquarter or has the most crown towers on tie
            case GameType.Coop:
                // Check winners
                for (int i = 0; i < hqsAlive.Length; i++) {
                    if (!hqsAlive[i] && !playersDestroyed.Any(s => s.Contains(i))) {

                        playersDestroyed.Add(new HashSet<int>());

                        int sc = (int)stepManager.SimStep;
                        players[i].OnDefeated(sc);
                        playersDestroyed.Last().Add(i);
                    }
                }

                // Team A is players 0 and 3 and team B is players 1 and 2; a team stays in while
                // either of its headquarters stands.
                bool teamAWins = hqsAlive[0] || hqsAlive[3];
                bool teamBWins = hqsAlive[1] || hqsAlive[2];
                int teamATowerCount = crownTowersAlive[0] + crownTowersAlive[3];
                int teamBTowerCount = crownTowersAlive[1] + crownTowersAlive[2];

                // These combine to 9 for team A and 6 for team B.
                GameResult teamAResult = GameResult.Player0Won | GameResult.Player3Won;
                GameResult teamBResult = GameResult.Player1Won | GameResult.Player2Won;

                if (teamAWins && !teamBWins) {
                    result = teamAResult;
                } else if (teamBWins && !teamAWins) {
                    result = teamBResult;
                }

                // Coop has no overtime: at 240 seconds with both teams standing, the team with
                // more towers wins and equal totals give Draw2v2.
                if (result == GameResult.None && secondsPassed >= SECONDS_BEFORE_MATCH_OVER) {
                    if (teamAWins && teamBWins) {
                        if (teamATowerCount > teamBTowerCount) {
                            result = teamAResult;
                        } else if (teamATowerCount < teamBTowerCount) {
                            result = teamBResult;
                        } else {
                            result = GameResult.Draw2v2;
                        }
                    }
                }

                string result2v2Notification = string.Empty;
                if ((result == teamAResult && (myPlayer == 0 || myPlayer == 3)) ||
                    (result == teamBResult && (myPlayer == 1 || myPlayer == 2))) {
                    result2v2Notification = "You won!".T("MATCH_NOTIFICATION_WON");
                } else {
                    result2v2Notification = "You lost!".T("MATCH_NOTIFICATION_LOST");
                }

                if (result == GameResult.Draw2v2) {
                    result2v2Notification = "You are tied!".T("MATCH_NOTIFICATION_TIE");
                }
                gameNotificationResult = result2v2Notification;

                break;
            // Unlike Coop, every headquarters that falls within the same check joins a single new
            // set, so those players share a placement.
            case GameType.Deathmatch:
                // Check winners
                bool anyPlayerLost = false;
                for (int i = 0; i < hqsAlive.Length; i++) {
                    if (!hqsAlive[i] && !playersDestroyed.Any(s => s.Contains(i))) {

                        if (!anyPlayerLost) {
                            playersDestroyed.Add(new HashSet<int>());
                            anyPlayerLost = true;
                        }

                        int sc = (int)stepManager.SimStep;
                        players[i].OnDefeated(sc);
                        playersDestroyed.Last().Add(i);
                    }
                }


                // resolve tie when both players died or won (mostly when passed enough time)
                var hqs = hqsAlive.Count(c => c);
                // With no headquarters left, the players in the last set tie for first, e.g.
                // players 1 and 3 falling together gives 2 | 8 = 10.
                if (hqs == 0) {
                    // The last headquarters fell in the same step: those players share first place.
                    foreach (int p in playersDestroyed.Last()) {
                        result |= (GameResult)(1 << p);
                    }
                } else if (result == GameResult.None && secondsPassed >= SECONDS_BEFORE_MATCH_OVER || hqs == 1) {

                    playersSurvived.Add(new HashSet<int>());
                    // Survivors are visited by tower count, highest first; OrderByDescending is
                    // stable, so equal counts keep index order. Each survivor opens a new group
                    // only when its count differs from the group visited last in the inner loop.
                    // Example with all alive and towers 3,1,3,2: order 0,2,3,1 gives groups {0,2},
                    // {3}, {1}.
                    foreach (int crownTeam in Enumerable.Range(0, hqsAlive.Length).OrderByDescending(p => crownTowersAlive[p])) {
                        if (hqsAlive[crownTeam]) {
                            if (!playersSurvived.Any(s => s.Contains(crownTeam))) {
                                int towers = crownTowersAlive[crownTeam];
                                bool newGroup = false;
                                foreach (var group in playersSurvived) {
                                    foreach (var member in group) {
                                        newGroup = !(towers == crownTowersAlive[member]);
                                        break;
                                    }
                                }
                                if (newGroup) {
                                    playersSurvived.Add(new HashSet<int>());
                                }
                            }
                            playersSurvived.Last().Add(crownTeam);
                        }
                    }


                    // the first element is the group with most crown towers alive
                    int groupIndex = 0;
                    foreach (var group in playersSurvived) {
                        foreach (var member in group) {
                            if (groupIndex == 0) {
                                GameResult playerBit = (GameResult)(1 << member);
                                result = result ^ playerBit;
                            }
                        }
                        groupIndex++;
                    }
                }

                // Placement is built only once a result exists. Example: player 1 falls first,
                // then 2 and 3 together, and 0 survives: the order is {0}, {2,3}, {1}.
                if (result != GameResult.None) {
                    foreach (var group in playersSurvived) {
                        deathmatchPlacement.Add(group);
                    }
                    playersDestroyed.Reverse();
                    foreach (var group in playersDestroyed) {
                        deathmatchPlacement.Add(group);
                    }

                    string deathmatchResultNotification = string.Empty;
                    string[] places = new string[] { "1st".T("MATCH_NOTIFICATION_FIRST"), "2nd".T("MATCH_NOTIFICATION_SECOND"), "3rd".T("MATCH_NOTIFICATION_THIRD"), "4th".T("MATCH_NOTIFICATION_FOURTH") };
                    // A single group means everyone shares the same place, which is shown as a
                    // tie.
                    if (deathmatchPlacement.Count == 1) {
                        deathmatchResultNotification = "You are tied!".T("MATCH_NOTIFICATION_TIE");
                    } else {
                        // placeIndex counts places used by earlier groups; a group of two starting
                        // at index 1 builds "2nd/3rd/", trimmed to "2nd/3rd", and uses the sharing
                        // wording.
                        int placeIndex = 0;
                        foreach (var group in deathmatchPlacement) {
                            if (group.Contains(myPlayer)) {
                                string placement = string.Empty;
                                for (int i = 0; i < group.Count; i++) {
                                    placement += places[placeIndex + i];
                                    placement += "/";
                                }
                                placement = placement.Remove(placement.Length - 1);

                                string sharing = group.Count == 1 ? "You got".T("MATCH_NOTIFICATION_YOU_GOT") : "You share".T("MATCH_NOTIFICATION_YOU_SHARE");

                                deathmatchResultNotification = string.Format("{0} {1} {2}", sharing, placement, "place".T("MATCH_NOTIFICATION_PLACE"));
                            }
                            placeIndex += group.Count;
                        }
                    }
                    gameNotificationResult = deathmatchResultNotification;
                }
                break;
            default:
                Debug.LogError("Trying to get results for GameType that is not supported");
                break;
        }

        return result;
    }

    /// <summary>
    /// Reads the state left by the last check, so it must run after the final
    /// GetGameResultFromMatch.
    /// </summary>
    public void GetSkullsFromMatch(out int[] skulls, int playerCount, GameType gameType) {
        skulls = new int[playerCount];
        switch (gameType) {
            case GameType.Versus:
                // A Versus player earns 3 skulls if the enemy headquarters fell, otherwise 3 minus
                // the enemy's living towers (headquarters included), e.g. 2 left gives 1.
                skulls[0] = hqsAlive[1] ? 3 - crownTowersAlive[1] : 3;
                skulls[1] = hqsAlive[0] ? 3 - crownTowersAlive[0] : 3;
                break;
            case GameType.Coop:
                for (int i = 0; i < playerCount; i++) {
                    int skull = 0;
                    // if the player has won, he gets everything
                    GameResult playerBit = (GameResult)(1 << i);
                    bool won = (result & playerBit) == playerBit;
                    Debug.LogFormat("Checking player result: {0} is winner? {1}", playerBit, won);
                    if (won) {
                        skull = 3;
                    } else {
                        // how many towers were destroyed? both enemies
                        KeyValuePair<int,int> enemyIds = GameUtil.Instance.GetEnemyTeamIds(i);
                        // Assumes four crown towers per player, so eight can fall across both
                        // enemies; e.g. enemies with 3 and 1 alive give 1 + 3 = 4 destroyed, which
                        // earns 1 skull.
                        int destroyed = (4 - crownTowersAlive[enemyIds.Key]) + (4 - crownTowersAlive[enemyIds.Value]);
                        Debug.LogFormat("CrownTowersDestroyed {0} from the perspective of player {1}, enemies: {2}, {3}", destroyed, i, enemyIds.Key, enemyIds.Value);
                        if (destroyed >= 2) {
                            skull = 1;
                        }
                        if (destroyed >= 5) {
                            skull = 2;
                        }
                        if (destroyed == 8) {
                            skull = 3;
                        }
                    }
                    skulls[i] = skull;
                }
                break;
            case GameType.Deathmatch:
                var place = 0;
                foreach (var set in deathmatchPlacement) {
                    var groupEnd = place + set.Count;
                    int sumScore = 0;
                    // Sums the skull values of every place the group covers; each group has at
                    // least one member here, so the do-while takes one value per member.
                    do {
                        sumScore += SKULLS_FOR_DEATHMATCH[place];
                        place++;
                    } while (groupEnd != place);

                    
                    foreach (var key in set) {
                        float avgScore = sumScore / (1.0f * set.Count);

                        // The average is rounded up when there are several groups and down when
                        // all players share one group, e.g. four tied players get (3+2+1+0)/4 =
                        // 1.5, which becomes 1.
                        skulls[key] = deathmatchPlacement.Count > 1 ? Mathf.CeilToInt(avgScore) : Mathf.FloorToInt(avgScore);
                    }

                    
                }

                break;

            default:
                Debug.LogError("Trying to get skulls for GameType that is not supported");
                break;
        }
    }

    /// <summary>
    /// Writes the clamped new rating and a winner flag into playerEntry and stores the raw change
    /// in ratingDeltas at the player's index.
    /// </summary>
    public void GetNewRating(JSONObject playerEntry, int playerIndex, int thisPlayerRating, ref int[] ratingDeltas, GameType gameType) {
        switch (gameType) {
            case GameType.Versus:
                // 1v1 matches:
                string opponentUserid = matchData["players"].list[1 - playerIndex].str;

                // The outcome is passed to Player.CalculateRating with 2 for a draw, 1 for a win
                // and 0 for a loss; the opponent is the other of the two listed players.
                int outcome = -1;
                if (result == GameResult.Draw1v1) {
                    outcome = 2;
                } else if (result == GameResult.Player0Won) {
                    outcome = playerIndex == 0 ? 1 : 0;
                } else {
                    outcome = playerIndex == 1 ? 1 : 0;
                }

                var opponentRating = (int)GameContext.Instance.Match["initdata"][opponentUserid]["rating"].n;
                int deltaRating = Player.CalculateRating(thisPlayerRating, opponentRating, outcome);

                ratingDeltas[playerIndex] = deltaRating;

                // New ratings never go below 0, while ratingDeltas keeps the unclamped change.
                int newRating = Mathf.Max(thisPlayerRating + deltaRating, 0);
                playerEntry.AddField("rating", newRating);
                playerEntry.AddField("winner", outcome == 1);
                break;
            case GameType.Coop:
                GameResult playerBit = (GameResult)(1 << playerIndex);
                bool won = (result & playerBit) == playerBit;
                int deltaForCoop = result == GameResult.Draw2v2 ? 0 : won ? POINTS_FOR_COOP_WIN : -POINTS_FOR_COOP_WIN;

                ratingDeltas[playerIndex] = deltaForCoop;

                int newCoopRating = Mathf.Max(thisPlayerRating + deltaForCoop, 0);
                playerEntry.AddField("rating", newCoopRating);
                playerEntry.AddField("winner", won);
                break;
            case GameType.Deathmatch:
                int deltaForDM = 0;
                var place = 0;
                var groupIndex = 0;
                foreach (var set in deathmatchPlacement) {
                    var groupEnd = place + set.Count;
                    int sumScore = 0;
                    do {
                        sumScore += POINTS_FOR_DEATHMATCH[place];
                        place++;
                    } while (groupEnd != place);

                    if (set.Contains(playerIndex)) {
                        // Tied players average the points of the places they share, rounded up,
                        // e.g. three sharing places 2 to 4 get (10 - 10 - 20) / 3 = -6.67, which
                        // becomes -6; only the first group is marked as winner.
                        deltaForDM = Mathf.CeilToInt(sumScore / (1.0f * set.Count));
                        int newValue = Mathf.Max(thisPlayerRating + deltaForDM, 0);

                        ratingDeltas[playerIndex] = deltaForDM;

                        playerEntry.AddField("rating", newValue);

                        bool isWinner = (groupIndex == 0);
                        playerEntry.AddField("winner", isWinner);

                    }
                    groupIndex++;
                }
                break;
            default:
                Debug.LogError("Rating for other game modes not implemented yet!");
                break;
        }
    }

    /// <summary>
    /// Zooms to the camera's target field of view over 2.5 seconds and shows the intro from the
    /// current match data.
    /// </summary>
    private void ShowIntroPanel() {
        var cameraManager = Camera.main.GetComponent<CameraManager>();
        cameraManager.ZoomCamera( cameraManager.targetFOV, 2.5f, DG.Tweening.Ease.OutQuad);
        GameIntroPanel.ShowIntro( GameContext.Instance.Match );
    }

    /// <summary>
    /// Zooms out, waits 3 seconds, which matches the 3-second result notification shown just
    /// before, then shows results.
    /// </summary>
    private IEnumerator ShowMatchResults() {
        Camera.main.GetComponent<CameraManager>().ZoomCamera(15, 1.5f, DG.Tweening.Ease.OutQuad);

        yield return new WaitForSeconds( 3.0f );

        // Ranking is shown only for modes other than Training, Ftue and Offline; those modes get
        // the locally built matchData, the others get the match object that now carries the
        // compressed data.
        bool shouldShowRanking = GameContext.Instance.matchType != MatchType.Training &&
                                    GameContext.Instance.matchType != MatchType.Ftue &&
                                    GameContext.Instance.matchType != MatchType.Offline;

        JSONObject gameData = (shouldShowRanking) ? GameContext.Instance.Match : matchData;
        if (pendingResults != null) {
            pendingResults.Execute();
        } else {
            GameOverPanel.Show(gameData, shouldShowRanking, GameContext.Instance.matchType);
        }

        if (GameContext.Instance.matchType == MatchType.Ftue) {
            FtueFlow ftue = Singleton<FtueFlow>.Instance;
            // The tutorial battle number comes from the tutorial parts already completed, e.g.
            // Battle1 done but not Battle2 gives 1; a locked tutorial safe for it is granted and
            // the next part is marked complete.
            int battle = ftue.IsCompleted(FtueFlow.FtuePart.Battle2) ? 2 : ftue.IsCompleted(FtueFlow.FtuePart.Battle1) ? 1 : 0;
            TutorialSafe safe = new TutorialSafe(Safe.Status.Locked, battle);
            GameContext.Instance.Player.safeController.safes.Add(safe);
            ftue.CompletePart(battle == 0 ? FtueFlow.FtuePart.Battle1 : battle == 1 ? FtueFlow.FtuePart.Battle2 : FtueFlow.FtuePart.Battle3);
            GameOverPanel.gameOverPanel.GetComponent<GameOverPanel>().SetTutorialReward(safe);
        }

        // Removes the in-battle info canvas once the results are up.
        Destroy(GameObject.Find("InfoCanvas"));
    }

    /// <summary>
    /// Stops the step manager, clears the player's active match id and type, and shows the desync
    /// popup from the main canvas.
    /// </summary>
    void HandleDesync() {
        stepManager.FinishGame();

        GameContext.Instance.Player.activeMatchId = string.Empty;
        GameContext.Instance.Player.activeGameType = GameType.None;

        Transform rt = GameObject.Find("Canvas").transform;

        rt.FindDeepChild("DesyncPopup").gameObject.SetActive(true);
    }
}
