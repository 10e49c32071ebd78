/*
 * Holds the shared services and the current match's state as public fields, reached through
 * Singleton<GameContext>.Instance.
 */
using System;

public class GameContext : Singleton<GameContext>
{
    public Player Player;
    public Config Config;
    public Network Network;
    public FBWrapper FB;
    public GAWrapper GA;
    public UI ui;
    public Startup Startup;
    public GameLoader GameLoader;
    public InappController InappController;

    public MatchController.MatchType matchType;
    public JSONObject Match;
    public MatchController mc;
    public SimStepManager ssm;

    /// <summary>
    /// The current Unix time in whole seconds, taken from UTC and cast to int.
    /// </summary>
    public int Time
    {
        get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    public string GetUserCode()
    {
        return Network.GetCredentials().userid;
    }
}
