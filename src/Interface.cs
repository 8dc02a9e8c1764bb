namespace Interface
{
    /// <summary>
    /// Told by the last tile of a new grid once it has been drawn.
    /// </summary>
    public interface OnItem
    {
        void OnInstantiateFinal();
    }
}
