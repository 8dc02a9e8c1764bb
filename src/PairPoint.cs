/// <summary>
/// Holds two grid Points, as built by Pair.GetPairPoint from the selected items.
/// </summary>
public class PairPoint
{
    public Point first;
    public Point second;

    public PairPoint(Point first, Point second)
    {
        this.first = first;
        this.second = second;
    }
}
