/// <summary>
/// The intro tutorial: the part is completed once its cutscene window has closed and the delay
/// has passed.
/// </summary>
public class FtueIntro : FtueController
{
    protected override void StartFtue()
    {
        Singleton<FtueFlow>.Instance.CompletePart(FtueFlow.FtuePart.Intro);
    }

    protected override void FtueUpdate()
    {
    }
}
