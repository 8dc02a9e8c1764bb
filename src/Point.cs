/// <summary>
/// Mutable grid coordinate; the parameterless constructor leaves row and column at zero, and
/// ToString prints it as P [row,column].
/// </summary>
public class Point
{
    public int rowIndex;
    public int columnIndex;

    public Point(int rowIndex, int columnIndex)
    {
        this.rowIndex = rowIndex;
        this.columnIndex = columnIndex;
    }

    public Point()
    {
    }


    public override string ToString()
    {
        return string.Format("P [{0},{1}]", rowIndex, columnIndex);
    }
}
