/*
 * Six font sizes, from largest (value 0) to smallest (value 5).
 */
namespace VVM
{
    public enum DisplayFont
    {
        XXXLarge,
        XXLarge,
        XLarge,
        Large,
        Medium,
        Small   
    }
}
