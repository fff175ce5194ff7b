/*
 * Wraps a VoiceMailError and turns its numeric error code into a specific exception subclass
 * through the static Create factory. The constructors are protected, so other code builds
 * instances through Create. Each listed code maps to one subclass. Any other code falls back to a
 * plain VoiceMailException that still carries the error.
 */
using System;

namespace VVM.Exceptions
{
	public class VoiceMailException : Exception
	{
		/// <summary>
		/// Set only by the error-taking constructor; it stays null when the parameterless or
		/// message constructor is used.
		/// </summary>
		private VoiceMailError _error;
		public VoiceMailError Error
		{
			get { return _error; }
		}

        protected VoiceMailException()
        {
        }
        protected VoiceMailException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Builds the message from the error; for example, code 106 with message "x" gives "VVM
        /// Error: 106 - x".
        /// </summary>
        protected VoiceMailException(VoiceMailError error)
            : base(string.Format("VVM Error: {0} - {1}", error.ErrorCode, error.ErrorMessage))
        {
            this._error = error;
        }

        public static VoiceMailException Create(VoiceMailError error)
        {
            // The error is read without a null check, so a null argument throws
            // NullReferenceException here.
            switch (error.ErrorCode)
            {
                case 102:
                    return new IMAPServerContactException(error);
                case 106:
                    return new InvalidLoginException(error);
                case 110:
                    return new MailBoxInUseException(error);
                case 111:
                    return new NoSuchMessageException(error);
                case 112:
                    return new InvalidVoiceMailLocationException(error);
                case 200:
                    return new XMLParseException(error);
                case 201:
                    return new NonProvisionedPhoneException(error);
                case 202:
                    return new MailNotInitializedException(error);
                case 402:
                    return new SelfProvisioningContactException(error);
                case 403:
                    return new SelfProvisioningException(error);
                case 600:
                    return new XmlParseRequestException(error);
                case 601:
                    return new IncompleteXmlRequestException(error);
                case 602:
                    return new VVMGatewayContactException(error);
                case 603:
                    return new InvalidVersionNumberException(error);
                case 608:
                    return new ProvisioningServerContactException(error);
                case 610:
                    return new SessionExpiredException(error);
                case 620:
                    return new TranscodingException(error);
                
                // Unmapped codes, such as 300, still keep the error and the same message format.
                default:
                    return new VoiceMailException(error);
            }
        }
    }
}
