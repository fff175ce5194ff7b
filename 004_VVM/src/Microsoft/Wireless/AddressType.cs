/*
 * Seven kinds of phone address format, starting with Unknown.
 */
namespace Microsoft.Wireless
{
    public enum AddressType
    {
        Unknown,
        International,
        National,
        NetworkSpecific,
        Subscriber,
        Alphanumeric,
        Abbreviated,
    }
}
