/*
 * Builds and fills the end-of-match screen. Show picks a panel prefab for the game type through
 * CreatePanel, stores the match type and own player id, then ShowGameEndScreen parses the results
 * with ReadMatchResultsData, fills names, skulls and reputation per game type, plays a jingle and,
 * for online matches, credits cash and chips. Reward totals live in instance fields that
 * UpdateRewards turns into a rebuilt icon list, and later safe-popup results add to them. The
 * return button charges any godfather cut of the cash reward before leaving to the menu or closing
 * the panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour
{
    /// <summary>
    /// Holds the panel instance currently on screen; set by CreatePanel and cleared when the panel
    /// is destroyed or its return button is clicked.
    /// </summary>
    public static GameObject gameOverPanel;
    Transform[] playerNamePlates;
    Text playerRedName;
    Text playerBlueName;
    /// <summary>
    /// Player slot index in the match, used to index names and skulls and passed to colour lookups;
    /// Show sets it before the screen is filled.
    /// </summary>
    public int myPlayerId;

    GameObject returnToMenuButton;
    GameObject rewards;
    GodfatherTaxTrigger taxTrigger;

    /// <summary>
    /// Amount text of the cash reward entry; AddRewardToList sets it and OnListRevelead consumes it
    /// and resets it to null, so the tax is shown at most once per assignment.
    /// </summary>
    Text taxTargetText;
    Safe rewardedSafe;
    /// <summary>
    /// Reward totals shown in the list; ShowGameEndScreen sets them and OnSafeBetFinished adds to
    /// the cash and chips.
    /// </summary>
    int rewardedCash;
    int rewardedChips;
    int rewardedReputation;

    public MatchController.GameType gameType;
    /// <summary>
    /// Must be set before ShowGameEndScreen, since ReadMatchResultsData grants the safe and victory
    /// cash only for Online and FakeOnline.
    /// </summary>
    public MatchController.MatchType matchType;

    /// <summary>
    /// Parsed results of one match; PlayerNames and PlayerSkullAmount are indexed by player id, and
    /// UserReputation pairs each user id with its received rating.
    /// </summary>
    public struct MatchResultsData
    {
        public MatchController.GameType GameType;
        public MatchController.GameResult GameResult;
        public int PlayerId;
        public string[] PlayerNames;
        public int[] PlayerSkullAmount;
        public int RewardedReputation;
        public Safe RewardedSafe;
        public int RewardedCash;
        public int RewardedChips;
        public KeyValuePair<string, int>[] UserReputation;
    }

    /// <summary>
    /// Finds the fixed children by name; CreatePanel relies on these being set as soon as
    /// Instantiate returns, which holds because Unity runs Awake on an active instantiated object
    /// before returning.
    /// </summary>
    void Awake()
    {
        returnToMenuButton = transform.Find("ReturnToMenu").gameObject;
        rewards = transform.Find("Rewards").gameObject;
        taxTrigger = transform.Find("GodfatherTax").GetComponent<GodfatherTaxTrigger>();
    }

    void OnDestroy()
    {
        gameOverPanel = null;
    }

    // Shows the correct gameover panel for the gametype from both online and offline matches
    public static void Show(JSONObject data, bool isOnline, MatchController.MatchType matchType)
    {
        // This different handling is here because online matches have their info wrapped up in a base64 string
        // while offline matches it is still in plain json
        JSONObject matchStateJson = (isOnline) ? JSONObject.Create(NetworkUtils.Decompress(data["data"].str)) : data;
        // The numeric "type" field is cast to the enum and selects which prefab variant is loaded.
        MatchController.GameType gameType = (MatchController.GameType)(int)matchStateJson["type"].n;

        // With the new status of pvp reputation, player amount can not be used for the gametype determination
        GameOverPanel gameOverScreen = CreatePanel(gameType);
        // Both fields are assigned before ShowGameEndScreen, which reads matchType when granting
        // rewards and myPlayerId when colouring skulls.
        gameOverScreen.matchType = matchType;

        gameOverScreen.myPlayerId = Singleton<GameContext>.Instance.Player.GetPlayerIdFromMatch(matchStateJson);
        gameOverScreen.ShowGameEndScreen(data, isOnline);
    }

    /// <summary>
    /// Used for the tutorial: the safe is kept, the popup is shown only when tutorialBattle is
    /// positive, and the reward list is rebuilt either way with whatever totals are already stored.
    /// </summary>
    public void SetTutorialReward(TutorialSafe tutorialSafe)
    {
        rewardedSafe = tutorialSafe;

        if (tutorialSafe.tutorialBattle > 0)
        {
            ReceivedSafeReward.ShowPopup(rewardedSafe, OnSafeBetFinished);
        }

        UpdateRewards();
    }

    /// <summary>
    /// Loads the prefab named GameOverPanel plus the enum name, e.g. GameOverPanelVersus, places it
    /// under the Canvas without keeping world position, and registers it as the current panel.
    /// </summary>
    static GameOverPanel CreatePanel(MatchController.GameType type)
    {
        var canvas = GameObject.Find("Canvas");
        var prefab = GSResources.Load<GameObject>("Prefabs/UI/Battle/GameOverPanels/GameOverPanel" + type.ToString());
        var screen = Instantiate(prefab, canvas.transform, false);
        var panel = screen.GetComponent<GameOverPanel>();
        gameOverPanel = screen;

        // The click handler captures the panel and screen; it charges the godfather cut of the
        // cash reward at click time, after ShowGameEndScreen has already added that cash for
        // online matches.
        panel.returnToMenuButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            var player = Singleton<GameContext>.Instance.Player;
            var godfatherTax = GodfatherUtil.GetGodfatherCut(panel.rewardedCash);
            if (player.gf.HasGodfather() && godfatherTax > 0)
            {
                player.DeductCash(godfatherTax);
                Singleton<GameContext>.Instance.Network.gfNetwork.SendGangTax(godfatherTax);
            }

            // A Simulator object in the scene leads the handler back to the menu scene; without
            // one the panel is only destroyed.
            var simulator = GameObject.Find("Simulator");
            gameOverPanel = null;
            if (simulator != null)
            {
                // Online matches must respond to leave info
                if (panel.matchType == MatchController.MatchType.Online)
                {
                    Singleton<GameContext>.Instance.mc.matchNetwork.Cleanup();
                }

                // Shows the loading screen before the menu scene load starts.
                Singleton<GameContext>.Instance.GameLoader.loadingGameScreen.SetActive(true);
                GoonSquadSceneManager.active.LoadScene("menu", false);

                // When at victorypanel, player just completed the tutorial flow
                // Restart the flow
                Singleton<FtueFlow>.Instance.Start();
            }
            else
            {
                Destroy(screen);
            }
        });

        return panel;
    }

    /// <summary>
    /// Fills the shelves for the game type; Versus and Coop write two sides, Deathmatch writes one
    /// shelf per player in ranking order.
    /// </summary>
    void UpdateWinner(MatchResultsData matchData)
    {
        switch (matchData.GameType)
        {
            case MatchController.GameType.Versus:
                SetVersusNamesAndSkulls(matchData);
                break;
            case MatchController.GameType.Coop:
                var playerId = matchData.PlayerId;
                var teammateId = GameUtil.Instance.GetTeammateId(playerId);
                // Each team shows the skull count of its first listed player, own team on shelf 0
                // and enemies on shelf 1.
                SetCoopNamesAndSkulls(0, playerId, teammateId, matchData.PlayerNames, matchData.PlayerSkullAmount[playerId]);

                var enemies = GameUtil.Instance.GetEnemyTeamIds(playerId);
                var firstEnemyId= enemies.Key;
                var secondEnemyId= enemies.Value;
                SetCoopNamesAndSkulls(1, firstEnemyId, secondEnemyId, matchData.PlayerNames, matchData.PlayerSkullAmount[firstEnemyId]);
                break;
            case MatchController.GameType.Deathmatch:
                var playerCount = matchData.PlayerNames.Length;

                var sortedSkullData = GetAllPlayersSkulls(matchData, playerCount);
                var sortedReputationData = GetAllPlayersReputation(matchData);

                for (int i = 0; i < playerCount; i++)
                {
                    // Pairs the i-th highest skull entry with the i-th highest reputation value,
                    // which is sorted on its own; places without a reputation entry show 0.
                    var rep = sortedReputationData.Count <= i ? 0 : sortedReputationData[i];
                    SetFFANamesAndSkulls(i, sortedSkullData[i], matchData.PlayerNames, rep);
                }
                break;
            case MatchController.GameType.None:
                Debug.LogError("GameOverPanel GameType.None has no implementation!");
                break;
            default:
                Debug.LogError("GameOverPanel incountered an unknown GameType value!");
                break;
        }
    }

    #region UI updates
    /// <summary>
    /// Works with two players whose ids are 0 and 1, so 1-myIndex is the opponent.
    /// </summary>
    void SetVersusNamesAndSkulls(MatchResultsData data)
    {
        string versusNamePath = "PlateContainer/NicknamePlate/PlayerNameText";
        // Red part is our own player
        playerRedName = transform.FindDeepChild("SkullShelfRed/" + versusNamePath).GetComponent<Text>();
        playerBlueName = transform.FindDeepChild("SkullShelfBlue/" + versusNamePath).GetComponent<Text>();

        var myIndex = data.PlayerId;
        playerRedName.text = data.PlayerNames[myIndex];
        playerBlueName.text = data.PlayerNames[1-myIndex];
        // Each player's skulls go on the red shelf when they are our own player, else the blue
        // one, coloured by player index.
        for (int i = 0; i < data.PlayerSkullAmount.Length; i++)
        {
            Transform parent;
            if (i == myIndex)
            {
                parent = transform.FindDeepChild("SkullShelfRed/SkullContainer");
            }
            else
            {
                parent = transform.FindDeepChild("SkullShelfBlue/SkullContainer");
            }

            SetSkullColours(parent, i);

            // Marks the skulls above the earned count as not earned, counting down from three:
            // with 1 skull, j is 3 then 2, clearing Skull2 and Skull1 and leaving Skull0 earned.
            for (int j = 3; j > data.PlayerSkullAmount[i]; j--)
            {
                string skullPath = "Skull"+ (j-1) + "/SkullImage";

                var skull = parent.FindDeepChild(skullPath);
                if(skull)
                    skull.gameObject.GetComponent<SkullGamePanel>().SetEarnedSkull(false);
            }
        }
    }

    /// <summary>
    /// Colours both name plates by player id, writes the names, then clears the skulls at or above
    /// numSkulls, e.g. 2 skulls leaves Skull0 and Skull1 earned and clears Skull2.
    /// </summary>
    void SetCoopNamesAndSkulls(int teamIndex, int firstId, int secondId, string[] names, int numSkulls)
    {
        var shelfName = (teamIndex == 0) ? "SkullShelfRed" : "SkullShelfBlue";
        var skullParent = transform.FindDeepChild(shelfName + "/SkullContainer");

        var platesParent = transform.FindDeepChild(shelfName + "/PlateContainer");
        var firstPlate = platesParent.FindChild("NicknamePlate0");
        var secondPlate = platesParent.FindChild("NicknamePlate1");
        firstPlate.GetComponent<Image>().color = GameUtil.Instance.GetTeamColor(firstId);
        secondPlate.GetComponent<Image>().color = GameUtil.Instance.GetTeamColor(secondId);
        firstPlate.FindChild("PlayerNameText").gameObject.GetComponent<Text>().text = names[firstId];
        secondPlate.FindChild("PlayerNameText").gameObject.GetComponent<Text>().text = names[secondId];

        SetSkullColours(skullParent, teamIndex);

        for (int i = 0; i < 3; i++)
        {
            var skullNameInContainer = "Skull" + i + "/SkullImage";
            var skull = skullParent.FindDeepChild(skullNameInContainer);

            if (skull && numSkulls <= i)
            {
                var skullscript = skull.gameObject.GetComponent<SkullGamePanel>();
                skullscript.SetEarnedSkull(false);
            }
        }
    }

    /// <summary>
    /// Fills shelf SkullShelf{placeIndex} for the player in that place, where playerSkull pairs a
    /// player id with that player's skull count.
    /// </summary>
    void SetFFANamesAndSkulls(int placeIndex, KeyValuePair<int, int> playerSkull, string[] names, int playerRep)
    {
        var shelfName = string.Format("SkullShelf{0}", placeIndex);

        var playerId = playerSkull.Key;
        var skullCount = playerSkull.Value;

        var repTransform = transform.FindDeepChild(shelfName + "/Reputation/ReputationText");
        Text repText;
        if (repTransform)
        {
            repText = repTransform.GetComponent<Text>();
            // Only positive values get a plus sign; a negative value keeps the minus from ToString
            // and zero prints as 0.
            var repSign = playerRep <= 0 ? string.Empty : "+";
            repText.text = string.Format("{0}{1}", repSign, playerRep.ToString());
        }

        // Here skulls beyond the count are hidden rather than marked unearned.
        var skullParent = transform.FindDeepChild(shelfName + "/SkullContainer/list");
        SetSkullColours(skullParent, playerId);
        SetSkullAmount(skullParent, skullCount);

        var platesParent = transform.FindDeepChild(shelfName + "/PlateContainer/NicknamePlate");
        platesParent.GetComponent<Image>().color = GameUtil.Instance.GetTeamColor(playerId);
        platesParent.FindChild("PlayerNameText").gameObject.GetComponent<Text>().text = names[playerId];
    }

    /// <summary>
    /// Skulls missing from the container or lacking a SkullGamePanel are skipped; the material
    /// depends on both the team index and our own player id.
    /// </summary>
    void SetSkullColours(Transform container, int team)
    {
        for (int i = 0; i < 3; i++)
        {
            var skullNameInContainer = "Skull" + i + "/SkullImage";
            var skull = container.FindDeepChild(skullNameInContainer);

            if (skull)
            {
                var skullscript = skull.GetComponent<SkullGamePanel>();
                if (skullscript)
                {
                    var mat = GameUtil.Instance.GetTeamColorMaterial(team, myPlayerId);
                    skullscript.SetSkullColour(mat);
                }
            }
        }
    }

    /// <summary>
    /// Activates Skull0 up to Skull(amount-1) only: amount 2 shows two skulls and hides Skull2, and
    /// zero or less hides all three.
    /// </summary>
    void SetSkullAmount(Transform container, int amount)
    {
        for (int i = 0; i < 3; i++)
        {
            var skull = container.FindDeepChild("Skull"+i);
            if (skull)
            {
                skull.gameObject.SetActive(i<amount);
            }
        }
    }

    /// <summary>
    /// Returns player id and skull count pairs from highest to lowest count, by sorting ascending
    /// and reversing; the order among equal counts is not fixed by this code.
    /// </summary>
    List<KeyValuePair<int, int>> GetAllPlayersSkulls(MatchResultsData data, int playerCount)
    {
        var allSkulls = new List<KeyValuePair<int, int>>();
        for (int i = 0; i < playerCount; i++)
        {
            allSkulls.Add(new KeyValuePair<int, int>(i, data.PlayerSkullAmount[i]));
        }
        allSkulls.Sort((a,b) => a.Value.CompareTo(b.Value));
        allSkulls.Reverse();
        return allSkulls;
    }

    /// <summary>
    /// Returns received ratings highest first, without their user ids; the list is empty when no
    /// reputation data was read.
    /// </summary>
    List<int> GetAllPlayersReputation(MatchResultsData data)
    {
        List<int> sortedReputationInList = new List<int>();
        if (data.UserReputation != null)
        {
            foreach (var playerRep in data.UserReputation)
            {
                sortedReputationInList.Add(playerRep.Value);
            }
            sortedReputationInList.Sort((a, b) => a.CompareTo(b));
            sortedReputationInList.Reverse();
        }
        return sortedReputationInList;
    }
    #endregion

    /// <summary>
    /// Stops the music, then with data present parses it, fills the shelves, plays the jingle and
    /// stores the rewards; the reward list is rebuilt and the return button shown even when data is
    /// missing.
    /// </summary>
    void ShowGameEndScreen(JSONObject data, bool isOnline)
    {
        AudioManager.Instance.StopMusic();
        if (data)
        {
            MatchResultsData playerMatchInfo;
            // The isOnline flag is passed as the decompress argument, so online data is unpacked from
            // its base64 "data" field again here.
            ReadMatchResultsData(out playerMatchInfo, data, isOnline);

            var player = Singleton<GameContext>.Instance.Player;
            UpdateWinner(playerMatchInfo);
            PlaySounds(Singleton<GameContext>.Instance.Player, playerMatchInfo.PlayerId, playerMatchInfo.GameType, playerMatchInfo.GameResult);

            // Only online results are credited and saved here; other matches just display the
            // stored totals.
            if (isOnline)
            {
                if (playerMatchInfo.RewardedSafe != null)
                {
                    ReceivedSafeReward.ShowPopup(playerMatchInfo.RewardedSafe, OnSafeBetFinished);
                }

                player.AddCash(playerMatchInfo.RewardedCash);
                player.AddChips(playerMatchInfo.RewardedChips);
                player.SaveState();
            }

            // Kept in fields so OnSafeBetFinished, OnListRevelead and the return button can work
            // with them later.
            rewardedCash = playerMatchInfo.RewardedCash;
            rewardedChips = playerMatchInfo.RewardedChips;
            rewardedReputation = playerMatchInfo.RewardedReputation;
            rewardedSafe = playerMatchInfo.RewardedSafe;
        }
        UpdateRewards();
        returnToMenuButton.SetActive(true);
    }

    /// <summary>
    /// Builds MatchResultsData from the match state; with decompress true the state is unpacked
    /// from the base64 "data" field first.
    /// </summary>
    void ReadMatchResultsData(out MatchResultsData resultData, JSONObject data, bool decompress = true)
    {
        resultData = new MatchResultsData();

        JSONObject matchState = data;
        if (decompress)
        {
            matchState = JSONObject.Create(NetworkUtils.Decompress(matchState["data"].str));
        }

        var player= Singleton<GameContext>.Instance.Player;
        resultData.PlayerId = player.GetPlayerIdFromMatch(matchState);

        // The array length comes from the "players" list while the names are read from
        // "player_names".
        var playerNames = new string[matchState["players"].list.Count];
        for (int i = 0; i < playerNames.Length; i++)
        {
            playerNames[i] = matchState["player_names"].list[i].str;
        }
        resultData.PlayerNames = playerNames;

        resultData.GameResult = (MatchController.GameResult)(int)matchState["result"].n;
        resultData.GameType = (MatchController.GameType)(int)matchState["type"].n;

        // If several entries carry our user id the last one wins; without playersResult the
        // reputation array stays null and RewardedReputation stays zero.
        if (matchState["playersResult"])
        {
            var arrayCount = matchState["playersResult"].list.Count;
            resultData.UserReputation = new KeyValuePair<string, int>[arrayCount];
            for (int i = 0; i < arrayCount; i++)
            {
                var userRep = matchState["playersResult"].list[i];
                resultData.UserReputation[i] = new KeyValuePair<string, int> (userRep["userid"].str, (int)userRep["receivedRating"].n);
            }
            foreach (var userRep in resultData.UserReputation)
            {
                if (userRep.Key == Singleton<GameContext>.Instance.Network.GetCredentials().userid)
                {
                    resultData.RewardedReputation = userRep.Value;
                }
            }
        }

        resultData.RewardedCash = 0;
        resultData.RewardedSafe = null;
        // Safe rewards and victory cash apply only to Online and FakeOnline; victory cash is the
        // current city's arena value and needs a win. ReceiveRewardsFromMatch gets the raw data,
        // not the unpacked state.
        if (matchType == MatchController.MatchType.Online || matchType == MatchController.MatchType.FakeOnline)
        {
            resultData.RewardedSafe = player.ReceiveRewardsFromMatch(data);
            if (player.HasWonMatch(resultData.GameResult, resultData.PlayerId))
            {
                resultData.RewardedCash = ArenaUtil.Arenas[player.currentCity].victoryCash;
            }
        }
        resultData.RewardedChips = 0;

        // Checked before processor earnings are added, so only victory cash increments the victory
        // count and stamps the collection time.
        if (resultData.RewardedCash > 0)
        {
            player.numVictoryCash = player.GetNumVictoryCash() + 1;
            player.lastVictoryCashCollection = Singleton<GameContext>.Instance.Time;
        }

        // Per-user earnings keyed by our user id are added only when positive, e.g. victory cash
        // 50 plus earnedCash 20 gives 70.
        var processorsData = matchState["processorsData"];
        if (processorsData)
        {
            var userData = processorsData[Singleton<GameContext>.Instance.Network.GetCredentials().userid];
            int earnedCash = (int)userData["earnedCash"].n;
            if (earnedCash > 0)
            {
                resultData.RewardedCash += earnedCash;
            }
            int earnedChips = (int)userData["earnedChips"].n;
            if (earnedChips > 0)
            {
                resultData.RewardedChips += earnedChips;
            }
        }

        // Skull counts are indexed by player id, matching PlayerNames.
        resultData.PlayerSkullAmount = new int[matchState["skulls"].list.Count];
        for (int i = 0; i < matchState["skulls"].list.Count; i++)
        {
            resultData.PlayerSkullAmount[i] = (int)matchState["skulls"].list[i].n;
        }
    }

    // Determines victory/loss jingle and plays it
    void PlaySounds(Player player, int playerId, MatchController.GameType type, MatchController.GameResult result)
    {
        // Draw is the fallback, kept for draws and for game types not listed below.
        AudioManager.SoundClip clip = AudioManager.SoundClip.MatchDraw;

        switch (type)
        {
            case MatchController.GameType.Versus:
                // A non-win plays the loss jingle unless the result is the matching draw, Draw1v1
                // here and Draw2v2 for Coop; Deathmatch has no draw case.
                if (player.HasWonMatch(result, playerId))
                    clip = AudioManager.SoundClip.MatchVictory;
                else if (result != MatchController.GameResult.Draw1v1)
                    clip = AudioManager.SoundClip.MatchLoss;
                break;

            case MatchController.GameType.Coop:
                if (player.HasWonMatch(result, playerId))
                    clip = AudioManager.SoundClip.MatchVictory;
                else if (result != MatchController.GameResult.Draw2v2)
                    clip = AudioManager.SoundClip.MatchLoss;
                break;

            case MatchController.GameType.Deathmatch:
                clip = (player.HasWonMatch(result, playerId)) ? AudioManager.SoundClip.MatchVictory : AudioManager.SoundClip.MatchLoss;
                break;
        }

        AudioManager.Instance.PlaySound(clip);
    }

    /// <summary>
    /// Callback from the safe popup: replaces the safe, adds the extra cash and chips to the
    /// totals, then rebuilds the list.
    /// </summary>
    void OnSafeBetFinished(Safe safe, int cash, int chips)
    {
        rewardedSafe = safe;
        rewardedCash += cash;
        rewardedChips += chips;
        UpdateRewards();
    }

    /// <summary>
    /// With cash, a target text and a godfather, plays the tax effect at the cash text and shows
    /// the net amount, e.g. a cut of 10 from 100 shows 90; clearing taxTargetText keeps the display
    /// from deducting twice.
    /// </summary>
    void OnListRevelead()
    {
        if (rewardedCash > 0 && taxTargetText != null && Singleton<GameContext>.Instance.Player.gf.HasGodfather())
        {
            var godfatherCut = GodfatherUtil.GetGodfatherCut(rewardedCash);
            taxTrigger.Play(godfatherCut, taxTargetText.transform.position);
            taxTargetText.text = (rewardedCash - godfatherCut).ToString();
            taxTargetText = null;
        }
    }

    /// <summary>
    /// Does nothing unless a safe is set or some amount is positive, so reputation of zero or less
    /// never gets an entry.
    /// </summary>
    void UpdateRewards()
    {
        bool hasSafeReward = rewardedSafe != null;
        bool cashReward = rewardedCash > 0;
        bool chipsReward = rewardedChips > 0;
        bool repReward = rewardedReputation > 0;

        if (hasSafeReward || cashReward || chipsReward || repReward)
        {
            GetComponent<Animator>().SetTrigger("RevealRewards");
            rewards.SetActive(true);

            var rewardsList = rewards.transform.Find("List");
            // Destroy is deferred to the end of the frame, so childCount stays the same while the
            // old entries are removed by index.
            for (int i = 0; i < rewardsList.childCount; i++)
            {
                Destroy(rewardsList.GetChild(i).gameObject);
            }

            var sp = new Spritesheet(Spritesheet.Name.UI);

            if (hasSafeReward)
            {
                // The safe uses an icon-only prefab with amount 0, so no amount text is written.
                AddRewardToList(rewardsList, sp, "Prefabs/UI/Battle/RewardIconOnly", SafeBase.Icons[rewardedSafe.type], 0);
            }

            if (cashReward)
            {
                // Only the cash entry becomes the tax target.
                AddRewardToList(rewardsList, sp, "Prefabs/UI/Battle/Reward", "cash", rewardedCash, true);
            }

            if (chipsReward)
            {
                AddRewardToList(rewardsList, sp, "Prefabs/UI/Battle/Reward", "chips", rewardedChips);
            }

            if (repReward)
            {
                AddRewardToList(rewardsList, sp, "Prefabs/UI/Battle/RewardReputation", "reputation", rewardedReputation, false, true);
            }
        }
    }

    /// <summary>
    /// Instantiates the reward prefab under the list, resets scale and rotation, and sets its icon;
    /// the amount text is filled only when amount is positive, with a plus sign only for
    /// reputation.
    /// </summary>
    void AddRewardToList(Transform rewardsList, Spritesheet sp, string prefabPath, string sprite, int amount, bool taxText = false, bool isReputation = false)
    {
        var prefab = GSResources.Load<GameObject>(prefabPath);
        var reward = Instantiate(prefab, Vector3.zero, Quaternion.identity, rewardsList);
        reward.transform.localScale = Vector3.one;
        reward.transform.localRotation = Quaternion.identity;

        reward.transform.Find("Icon").GetComponent<Image>().sprite = sp.GetSprite(sprite);

        if (amount > 0)
        {
            var amountText = reward.transform.Find("Amount").GetComponent<Text>();
            var amountString = amount.ToString();

            if (taxText)
            {
                taxTargetText = amountText;
                taxTargetText.text = amountString;
            }
            else
            {
                amountText.text = (!isReputation) ? string.Empty : "+";
                amountText.text += amountString;
            }
        }
    }
}
