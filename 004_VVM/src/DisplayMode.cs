/*
 * Screen layout options, plus which menu, if any, is shown.
 */
namespace VVM
{
    public enum DisplayMode
    {
        Portrait,
        Landscape,
        Square,
    }

    public enum MenuType
    {
        PlayMenu,
        PauseMenu,
        None,
    }
}
