using System;
using VVM.Properties;

namespace VVM.Exceptions
{
    /// <summary>
    /// Exception thrown when the number cannot be found from the sim or
    /// device.
    /// </summary>
    public sealed class NoNumberFromSimException : Exception
    {
        /// <summary>
        /// Initializes the exception.
        /// </summary>
        public NoNumberFromSimException()
            : base(Resources.ExceptionNoNumberFromSim)
        {

        }
    }
}
