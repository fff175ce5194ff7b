namespace TaskFacade
{
    /// <summary>
    /// What the main form shows besides the slots. The modes without a menu bar use the context
    /// menu (long press) instead.
    /// </summary>
    public enum DisplayMode
    {
        Taskbar,
        Menubar,
        TaskbarAndMenubar,
        FullScreen
    }
}
