/*
 * Two small static utilities: a generic clamp and a readable text form of a rectangle.
 */
using System;
using System.Drawing;

namespace TaskFacade
{
    internal static class Helpers
    {
        /// <summary>
        /// Returns the value clamped to [min, max].
        /// </summary>
        public static T LimitValue<T>(T value, T min, T max) where T : IComparable<T>
        {
            // LimitValue(-3, 0, 10) returns 0 here, LimitValue(15, 0, 10) returns 10 below, and
            // LimitValue(7, 0, 10) returns 7.
            if (value.CompareTo(min) < 0)
            {
                return min;
            }
            if (value.CompareTo(max) > 0)
            {
                return max;
            }
            return value;
        }

        public static string RectangleToString(Rectangle rectangle)
        {
            // For example, Rectangle(2, 3, 40, 20) gives "2, 3, 40 x 20".
            return rectangle.X + ", " + rectangle.Y + ", " + rectangle.Width + " x " + rectangle.Height;
        }
    }
}
