using System;
using Microsoft.WindowsMobile.PocketOutlook;

namespace VVM
{
    /// <summary>
    /// Finds callers among the Outlook contacts through one session, and opens the SMS composer.
    /// </summary>
    public class OutLookController : IDisposable
    {
        private OutlookSession _session = new OutlookSession();

        /// <summary>
        /// The first contact with a number equal to the caller's, or null.
        /// </summary>
        public Contact GetContact(string callerId)
        {
            foreach (Contact contact in _session.Contacts.Items)
            {
                if (GetContactNumberType(callerId, contact) != PhoneNumberType.Unlisted)
                    return contact;
            }
            return null;
        }

        /// <summary>
        /// Which of the contact's numbers is the caller's, in PhoneNumberType order; Unlisted when
        /// none is or there is no contact. Numbers are compared as FormatPhoneNumber shows them.
        /// </summary>
        public PhoneNumberType GetContactNumberType(string callerId, Contact contact)
        {
            if (contact == null)
                return PhoneNumberType.Unlisted;

            string[] numbers = {
                contact.BusinessTelephoneNumber, contact.RadioTelephoneNumber, contact.CarTelephoneNumber,
                contact.CompanyTelephoneNumber, contact.HomeTelephoneNumber, contact.MobileTelephoneNumber,
                contact.BusinessFaxNumber, contact.HomeFaxNumber };
            for (int i = 0; i < numbers.Length; i++)
            {
                if (!string.IsNullOrEmpty(numbers[i]) && Utils.FormatPhoneNumber(numbers[i]) == Utils.FormatPhoneNumber(callerId))
                    return (PhoneNumberType)i;
            }
            return PhoneNumberType.Unlisted;
        }

        /// <summary>
        /// Opens the phone's SMS composer addressed to the number.
        /// </summary>
        public static void SendSMS(string number)
        {
            MessagingApplication.DisplayComposeForm(new SmsMessage(number, ""));
        }

        public void Dispose()
        {
            _session.Dispose();
        }
    }
}
