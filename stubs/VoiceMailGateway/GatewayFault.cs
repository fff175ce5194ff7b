// Part of the stand-in for the carrier's voicemail web service: an error the gateway answers
// with, as a VoiceMailError document or, on audio replies, as the errorCode header.
using System;

namespace VoiceMailGateway
{
    public class GatewayFault : Exception
    {
        public readonly int Code;

        public GatewayFault(int code, string message)
            : base(message)
        {
            Code = code;
        }
    }
}
