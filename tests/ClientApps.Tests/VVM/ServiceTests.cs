/*
 * Calls VoiceMailService and VoiceMailController directly against a GatewayHost whose settings are
 * changed between calls. It checks the session key kept in UserState.Current, the exception each
 * error reply turns into, the upgrade flags in DebugState, and the audio bytes after a deposit.
 * The constructor puts one message in the box, prepares the device and sets the current user's PIN
 * to the gateway's. GetList opens and disposes a service per call, so the session key seen across
 * calls is the one held in UserState.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using ClientApps.Tests.Support;
using VVM;
using VVM.Exceptions;
using Xunit;

namespace ClientApps.Tests.VVM
{
    /// <summary>
    /// VoiceMailService and VoiceMailController against the gateway stand-in: login and session,
    /// error replies, the version check and the deposited audio.
    /// </summary>
    [Collection("UI")]
    public class ServiceTests : IDisposable
    {
        private readonly GatewayHost host = new GatewayHost();

        public ServiceTests()
        {
            host.AddMessage(2, "5550100111");
            host.PrepareDevice();
            UserState.Initialize();
            UserState.Current.Pin = GatewayHost.Pin;
        }

        public void Dispose()
        {
            host.Dispose();
        }

        private static XmlDocument GetList()
        {
            using (VoiceMailService service = new VoiceMailService())
            {
                return service.GetList();
            }
        }

        [Fact]
        public void AnExpiredSessionLogsInAgain()
        {
            Assert.Equal(1, GetList().SelectNodes("//VoiceMailList/VoiceMail").Count);
            string first = UserState.Current.SessionKey;
            Assert.NotEmpty(first);
            Assert.Equal(1, GetList().SelectNodes("//VoiceMail").Count);
            // A second list within the session reuses the key instead of logging in again.
            Assert.Equal(first, UserState.Current.SessionKey);

            // A zero timeout and a short wait leave the stored key expired, so the next list logs
            // in and gets a new key.
            host.Gateway.SessionTimeout = TimeSpan.Zero;
            Thread.Sleep(20);
            Assert.Equal(1, GetList().SelectNodes("//VoiceMail").Count);
            string second = UserState.Current.SessionKey;
            Assert.NotEqual(first, second);

            // The audio request logs in within the same request (VVM_LoginGetMessage).
            Thread.Sleep(20);
            using (VoiceMailService service = new VoiceMailService())
            {
                Assert.Equal(File.ReadAllBytes(host.Box.Get("1").AudioPath), service.GetMessage("1"));
            }
            Assert.NotEqual(second, UserState.Current.SessionKey);
        }

        [Fact]
        public void ErrorRepliesBecomeTheirExceptions()
        {
            UserState.Current.Pin = "9999";
            Assert.Throws<InvalidLoginException>(() => GetList());

            UserState.Current.Pin = GatewayHost.Pin;
            UserState.Current.MobileDeviceNumber = "5550109999";
            NonProvisionedPhoneException unknown = Assert.Throws<NonProvisionedPhoneException>(() => GetList());
            Assert.Equal(host.Gateway.ProvisioningUrl, unknown.ProvisioningUrlBase);

            UserState.Current.MobileDeviceNumber = GatewayHost.Number;
            // The right PIN and number log in again before the audio request.
            GetList();
            using (VoiceMailService service = new VoiceMailService())
            {
                // Audio replies carry the code in the errorCode header.
                Assert.Throws<NoSuchMessageException>(() => service.GetMessage("99"));
            }

            // The device is pointed at a free port where the gateway is not listening.
            host.PrepareDevice(GatewayHost.FreePort());
            Assert.Throws<DataConnectionException>(() => GetList());
        }

        [Fact]
        public void ANewerVersionOffersOrForcesTheUpgrade()
        {
            GetList();
            // At first no upgrade is flagged. A higher gateway version offers one, and with
            // Mandatory set it stops the list and leaves the upgrade URL in DebugState.
            Assert.False(DebugState.OptionalUpgradeAvailable);

            host.Gateway.Version = "9.0.0";
            GetList();
            Assert.True(DebugState.OptionalUpgradeAvailable);

            host.Gateway.Mandatory = true;
            host.Gateway.UpgradeUrl = "http://localhost/upgrade";
            Assert.Throws<RequiredUpgradeException>(() => GetList());
            Assert.Equal("http://localhost/upgrade", DebugState.UpgradeUrl);
        }

        [Fact]
        public void DepositedAudioArrivesByteForByte()
        {
            string path = Path.Combine(Device.Dir, "reply.wav");
            // Each byte value from 0 to 255 appears once, so any altered or dropped byte shows in
            // the comparison.
            byte[] audio = Enumerable.Range(0, 256).Select(b => (byte)b).ToArray();
            File.WriteAllBytes(path, audio);
            using (VoiceMailController controller = new VoiceMailController())
            {
                controller.DepositMessage(GatewayHost.Number, path);
            }

            VoiceMailGateway.VoiceMessage stored = host.Box.Messages.First();
            // A message deposited to the phone's own number lands in its own box, with that number
            // as the caller.
            Assert.Equal(GatewayHost.Number, stored.Caller);
            using (VoiceMailService service = new VoiceMailService())
            {
                Assert.Equal(audio, service.GetMessage(stored.ID.ToString()));
            }
        }
    }
}
