using Xunit;

namespace ClientApps.Tests.Support
{
    /// <summary>Tests that show forms or use the device folder run one at a time.</summary>
    [CollectionDefinition("UI", DisableParallelization = true)]
    public class UICollection
    {
    }
}
