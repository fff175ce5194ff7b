namespace Dalradex.WindowsMobile.Controls
{
    /// <summary>
    /// Reports the new value of a slider-like control, e.g. a playback position in seconds.
    /// </summary>
    public delegate void ValueChangedHandler(object sender, double value);
}
