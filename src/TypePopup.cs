/// <summary>
/// The popups that PopupControl.ShowPopup opens.
/// </summary>
public enum TypePopup
{
    WIN,
    FAILED,
    PAUSE,
    RATE,
    EXIT,
    REPLAY,
    SHOP
}
