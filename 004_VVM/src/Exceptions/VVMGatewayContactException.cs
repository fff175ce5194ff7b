using System;

namespace VVM.Exceptions
{
    /// <summary>
    /// Exception thrown when <see cref="VVMGatewayContact"/>s return
    /// error codes.
    /// </summary>
    public sealed class VVMGatewayContactException : VoiceMailException
    {
        /// <summary>
        /// Internal, so only this assembly can raise it from an error.
        /// </summary>
        internal VVMGatewayContactException(VoiceMailError error) : base(error)
        {

        }
    }
}
