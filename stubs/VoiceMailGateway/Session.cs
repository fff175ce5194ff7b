// Part of the stand-in for the carrier's voicemail web service: one login, named by the
// sessionCookie the gateway hands out and the client sends back as SMS.
using System;

namespace VoiceMailGateway
{
    public class Session
    {
        public string Mdn;
        public DateTime LastUsed;
    }
}
