/*
 * Drives the lockstep simulation from Unity frames: scaled frame time builds up in pendingMs, and
 * each STEP_MS of it runs one step. Offline, the manager creates each step itself and puts local
 * commands on the next one. Online, commands go to MatchNetwork, and a step runs only once the
 * server has delivered it. A replay's round starts on the first running frame and is finished by
 * FinishGame. Nothing runs until Setup has given it a simulator.
 */
using Lockstep;
using UnityEngine;

public class SimStepManager : MonoBehaviour
{
    // 125 ms is exactly 8192 in 16.16 fixed point, so step times add up to whole seconds.
    public const int STEP_MS = 125;

    public uint SimStep { get; private set; }

    Simulator simulator;
    CommandManager commandManager;
    MatchNetwork matchNetwork;
    // A replay feeds its recorded round instead of local inputs.
    ReplayMode replayMode;
    bool roundStarted;

    bool offline = true;
    bool finished;
    bool paused;
    float speed = 1f;
    float pendingMs;
    // Set by MatchNetwork from its receive thread.
    volatile bool reconnecting;

    public void Setup(Simulator simulator, CommandManager commandManager, MatchNetwork matchNetwork)
    {
        this.simulator = simulator;
        this.commandManager = commandManager;
        this.matchNetwork = matchNetwork;
    }

    public long GetStepTime()
    {
        return FixedMath.Create(STEP_MS) / 1000;
    }

    public void SetReplayMode(ReplayMode replayMode)
    {
        this.replayMode = replayMode;
    }

    public ReplayMode GetReplayMode()
    {
        return replayMode;
    }

    public Simulator GetSimulator()
    {
        return simulator;
    }

    public void FinishGame()
    {
        // roundStarted is only set together with a replay mode, so replayMode is never null here;
        // a second call finishes nothing.
        if (roundStarted && !finished)
        {
            replayMode.FinishRound(commandManager);
        }
        finished = true;
    }

    public void SetOffline(bool offline)
    {
        this.offline = offline;
    }

    public void MarkForReconnectionSimulation()
    {
        reconnecting = true;
    }

    public void TogglePause()
    {
        paused = !paused;
    }

    public bool IsPaused()
    {
        return paused;
    }

    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }

    /// <summary>
    /// A local input: offline it runs on the next step, online the server puts it into a step.
    /// </summary>
    public void AddCommand(Command command)
    {
        if (replayMode != null)
        {
            return;
        }
        if (offline)
        {
            // SimStep has already run, so the next step is the earliest one that can still take
            // the command.
            commandManager.collection.AddCommand(SimStep + 1, command);
        }
        else
        {
            matchNetwork.SendGameCommand(command);
        }
    }

    void Update()
    {
        if (simulator == null || finished)
        {
            return;
        }
        // MatchNetwork fills the command store on its receive thread.
        lock (commandManager)
        {
            StepSimulation();
        }
    }

    void StepSimulation()
    {
        if (matchNetwork != null)
        {
            matchNetwork.Update();
        }

        if (reconnecting)
        {
            // Catch up at once on every step the server sent back.
            reconnecting = false;
            simulator.Started = true;
            while (!finished && commandManager.HasSteps(SimStep + 1))
            {
                RunStep();
            }
            // Time gathered while catching up is dropped so that it does not add more steps on
            // top.
            pendingMs = 0f;
            return;
        }

        if (!simulator.Started || paused)
        {
            return;
        }

        if (!roundStarted && replayMode != null)
        {
            roundStarted = true;
            replayMode.StartRound(commandManager);
        }
        // At 60 fps and speed 1 a frame adds about 16.7 ms, so a step runs every seventh or eighth
        // frame; a long frame runs several steps in this loop.
        pendingMs += Time.deltaTime * 1000f * speed;
        while (!finished && pendingMs >= STEP_MS)
        {
            uint next = SimStep + 1;
            if (offline)
            {
                commandManager.collection.CreateStep(next);
            }
            else if (!commandManager.HasSteps(next))
            {
                // If steps beyond next are already stored, the gap is requested: SimStep 10 with
                // biggest 14 requests steps 11 to 13. Breaking keeps pendingMs for when the
                // missing step arrives.
                uint biggest = commandManager.collection.BiggestStep;
                if (biggest > next)
                {
                    matchNetwork.RequestMissingSteps((int)next, (int)biggest - 1);
                }
                break;
            }
            RunStep();
            pendingMs -= STEP_MS;
        }
    }

    void RunStep()
    {
        // Counting first means the commands used are the ones stored under the new step number.
        SimStep++;
        simulator.Step(commandManager.GetCommands(SimStep), GetStepTime());
        if (matchNetwork != null)
        {
            matchNetwork.PostUpdateStep(this);
        }
    }
}
