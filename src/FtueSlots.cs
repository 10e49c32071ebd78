/// <summary>
/// The slots tutorial: the part is completed once both tutorial spins have been made.
/// </summary>
public class FtueSlots : FtueController
{
    protected override void StartFtue()
    {
    }

    protected override void FtueUpdate()
    {
        FtueFlow ftue = Singleton<FtueFlow>.Instance;
        if (ftue.ftueSlotsSpin2 && ftue.currentPart == FtueFlow.FtuePart.Slots)
        {
            ftue.CompletePart(FtueFlow.FtuePart.Slots);
        }
    }
}
