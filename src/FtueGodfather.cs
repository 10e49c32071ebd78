/// <summary>
/// The godfather tutorial: the part is completed once the goons' cash has been collected from
/// the unclaimed cash popup.
/// </summary>
public class FtueGodfather : FtueController
{
    private Popup cashPopup;

    protected override void StartFtue()
    {
        cashPopup = PopupController.main.GetFirstPopup(PopupType.UnclaimedCashTax);
        cashPopup.Close += OnGoonCashCollected;
    }

    void OnDestroy()
    {
        if (cashPopup != null)
        {
            cashPopup.Close -= OnGoonCashCollected;
        }
    }

    void OnGoonCashCollected()
    {
        Singleton<FtueFlow>.Instance.isGoonCashCollected = true;
    }

    protected override void FtueUpdate()
    {
        FtueFlow ftue = Singleton<FtueFlow>.Instance;
        if (ftue.isGoonCashCollected && ftue.currentPart == FtueFlow.FtuePart.Godfather)
        {
            ftue.CompletePart(FtueFlow.FtuePart.Godfather);
        }
    }
}
