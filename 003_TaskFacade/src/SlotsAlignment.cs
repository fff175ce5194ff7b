namespace TaskFacade
{
    /// <summary>
    /// How the slots are laid out on the main form.
    /// </summary>
    public enum SlotsAlignment
    {
        Vertical
    }
}
