using SocketIO;
using UnityEngine;

/// <summary>
/// Sits in the start-up scene: creates the services, loads the data and the player, logs in to
/// the socket server and then loads the menu.
/// </summary>
public class Startup : MonoBehaviour
{
    private const string STORE_URL = "https://www.publisher.example/store";

    public bool enableTutorial = true;
    // Started once the config is loaded; the battle button reads its best host.
    public UDPServerPinger pinger = new UDPServerPinger();

    void Awake()
    {
        // The services live on this object, so they stay through every scene load.
        DontDestroyOnLoad(gameObject);
        gameObject.AddComponent<GoonSquadSceneManager>();

        var context = Singleton<GameContext>.Instance;
        context.Startup = this;
        context.GameLoader = FindObjectOfType<GameLoader>();
        context.Config = new Config();
        context.GA = new GAWrapper();
        context.FB = new FBWrapper();
        context.InappController = new InappController();
        context.Player = new Player();
        context.Network = new Network(gameObject.AddComponent<SocketIOComponent>());
    }

    void Start()
    {
        var context = Singleton<GameContext>.Instance;
        context.Config.Load();
        pinger.PingServers();
        ArenaUtil.ParseArenaTable();
        SafeUtils.FillPrices();
        SafeUtils.ParseDropTable();

        var achievements = Singleton<ViceAchievements>.Instance;
        achievements.Initialize();

        context.Player.LoadState();
        if (achievements.isLoaded)
        {
            achievements.SilentReward();
        }

        context.InappController.Initialize();
        context.Network.Login(LoadMenuScene);
    }

    void Update()
    {
        pinger.Update(Time.deltaTime);
    }

    public void LoadMenuScene()
    {
        GoonSquadSceneManager.active.LoadScene("menu");
        Singleton<FtueFlow>.Instance.Start();
    }

    public void ForceLogin()
    {
        Singleton<GameContext>.Instance.GameLoader.loadingGameScreen.SetActive(true);
        Singleton<GameContext>.Instance.Network.Login(LoadMenuScene);
    }

    public void GoToShop()
    {
        Application.OpenURL(STORE_URL);
    }
}
