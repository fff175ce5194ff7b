/*
 * Declares a callback signature taking a sender and BubbleLoadEventArgs.
 */
namespace VVM
{
    public delegate void BubbleLoadEventHandler(object sender, BubbleLoadEventArgs e);
}
