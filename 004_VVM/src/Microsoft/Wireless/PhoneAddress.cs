/*
 * Pairs an address string with its format kind.
 */
namespace Microsoft.Wireless
{
    public struct PhoneAddress
    {
        public AddressType AddressType;
        public string Address;
    }
}
