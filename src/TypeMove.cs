/// <summary>
/// How the remaining tiles slide after a match; a level picks one.
/// </summary>
public enum TypeMove
{
    NO_MOVE,
    LEFT,
    RIGHT,
    TOP,
    BOTTOM,
    CENTER_TO_LEFT_RIGHT,
    CENTER_TO_TOP_BOTTOM,
    LEFT_RIGHT_TO_CENTER,
    TOP_BOTTOM_TO_CENTER
}
