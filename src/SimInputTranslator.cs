/*
 * Unity component tying one player to a step manager and a command manager; Reset aligns its
 * current step with the manager's sim step. Virtual methods are hooks for subclasses.
 */
using UnityEngine;

public class SimInputTranslator : MonoBehaviour
{

  #region fields
  public int PlayerId { get; private set; }

  public uint CurrentStep { get; protected set; }

  private uint delay = 1;

  public uint Delay
  {
    get { return delay; }
    set
    {
      // Only an increase calls padding; raising delay from 1 to 3 at current step 10 passes 14 as
      // the end.
      if (delay < value)
      {
        PadEmptyInputs(stepManager.SimStep, CurrentStep + value + 1);
      }
      delay = value;
    }
  }

  protected Command cachedInput;
  #endregion

  #region Managers

  protected SimStepManager stepManager;
  protected CommandManager inputManager;
  #endregion

  public void Setup(int playerId, SimStepManager stepManager, CommandManager inputManager)
  {
    this.PlayerId = playerId;
    this.stepManager = stepManager;
    this.inputManager = inputManager;
    // cachedInput must already be assigned before Setup, since its player id is written here.
    cachedInput.playerId = PlayerId;
    Reset ();
  }

  public void Reset ()
  {
    CurrentStep = stepManager.SimStep;
    PadEmptyInputs(CurrentStep, CurrentStep + Delay + 1);
  }

  public virtual void Update()
  {
  }

  protected virtual bool UpdateInput(ref Command input)
  {
    return true;
  }

  protected virtual void OnInputAdd(uint step, Command simInput)
  {}

 private void PadEmptyInputs(uint from, uint to)
{
}

  protected void OverrideDelay(uint delay)
  {
    this.delay = delay;
  }
}
