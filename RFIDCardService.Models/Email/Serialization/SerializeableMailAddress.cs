/*
 * Keeps only the address string and display name of a MailAddress so it can be serialized.
 * GetMailAddress builds a new MailAddress from them, which parses the address again.
 */
using System;
using System.Net.Mail;

namespace RFIDCardService.Models.Email.Serialization
{
    [Serializable]
    public class SerializeableMailAddress
    {
        private string address;
        private string displayName;

        public SerializeableMailAddress(MailAddress address)
        {
            this.address = address.Address;
            displayName = address.DisplayName;
        }

        public MailAddress GetMailAddress()
        {
            return new MailAddress(address, displayName);
        }
    }
}
