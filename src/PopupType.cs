/// <summary>
/// Names each kind of popup; PopupController shows or hides popups by matching their type field.
/// </summary>
public enum PopupType
{
    ResourcePurchase,
    IAP,
    SafePopup,
    CardPurchase,
    UnitInfo,
    UnitLevelUp,
    UnclaimedCashTax,
    Profile,
    Generic,
    LevelUp,
    GodfatherLog,
    SearchUser,
    NameChange,
    Settings,
    LockedUnitInfo,
}
