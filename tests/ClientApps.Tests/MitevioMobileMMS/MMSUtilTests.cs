using System.IO;
using ClientApps.Tests.Support;
using Mitevio.Mobile.MMS;
using Xunit;

namespace ClientApps.Tests.MitevioMobileMMS
{
    /// <summary>Attach through MMSLite.dll's export #3 (the composer stand-in, mapped by the library's .config).</summary>
    [Collection("UI")]
    public class MMSUtilTests
    {
        [Fact]
        public void AttachHandsTheFileSubjectAndBodyToTheComposer()
        {
            Device.Reset();
            string file = Path.Combine(Device.Dir, "message.wav");
            // The file holds only four bytes, so Attach just needs it to exist.
            File.WriteAllText(file, "RIFF");
            Assert.Equal(0, MMSUtil.Attach(file, "Voicemail", "From 5550100"));
            Assert.Equal("attachment=" + file + "\nsubject=Voicemail\nbody=From 5550100\n\n", Device.Read("mms.txt"));
        }
    }
}
