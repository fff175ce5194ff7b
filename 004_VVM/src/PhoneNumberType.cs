/*
 * Kinds of contact phone number, with Unlisted as the last value.
 */
namespace VVM
{
    public enum PhoneNumberType
    {
       BusinessTelephoneNumber,
       RadioTelephoneNumber,
       CarTelephoneNumber,
       CompanyTelephoneNumber,
       HomeTelephoneNumber,
       MobileTelephoneNumber,
       BusinessFaxNumber,
       HomeFaxNumber,
       Unlisted,
    }
}
