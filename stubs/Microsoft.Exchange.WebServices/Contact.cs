// Stand-in for Microsoft.Exchange.WebServices (the EWS managed API and an Exchange server): the
// contact, appointment and task items. Mailboxes are kept under VALBERIX_EWS_ROOT. Their fields are
// only set by the program; saving one is refused, as the stand-in keeps MIME items only.
using System;
using System.Collections.Generic;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// Contacts, appointments and tasks here are bare property holders: Item.Save writes only MIME
    /// content and extended properties, so none of these fields is stored, unlike on an Exchange
    /// server, which keeps them.
    /// </summary>
    public enum FileAsMapping
    {
        SurnameCommaGivenName
    }

    public enum PhysicalAddressKey
    {
        Home,
        Business,
        Other
    }

    public enum EmailAddressKey
    {
        EmailAddress1,
        EmailAddress2,
        EmailAddress3
    }

    public enum PhoneNumberKey
    {
        AssistantPhone,
        BusinessFax,
        BusinessPhone,
        BusinessPhone2,
        Callback,
        CarPhone,
        CompanyMainPhone,
        HomeFax,
        HomePhone,
        HomePhone2,
        Isdn,
        MobilePhone,
        OtherTelephone,
        Pager,
        PrimaryPhone,
        RadioPhone,
        Telex,
        TtyTddPhone
    }

    public class PhysicalAddressEntry
    {
        public string Street { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string PostalCode { get; set; }

        public string CountryOrRegion { get; set; }
    }

    public class EmailAddress
    {
        public string Name { get; set; }

        public string Address { get; set; }
    }

    public class Contact : Item
    {
        public Contact(ExchangeService service) : base(service)
        {
        }

        public string DisplayName { get; set; }

        public string GivenName { get; set; }

        public string MiddleName { get; set; }

        public string Surname { get; set; }

        public string Initials { get; set; }

        public string NickName { get; set; }

        public FileAsMapping FileAsMapping { get; set; }

        public string CompanyName { get; set; }

        public string Department { get; set; }

        public string Manager { get; set; }

        public string OfficeLocation { get; set; }

        public string Profession { get; set; }

        public string JobTitle { get; set; }

        public string AssistantName { get; set; }

        public string BusinessHomePage { get; set; }

        public string SpouseName { get; set; }

        /// <summary>
        /// These are plain dictionaries here, where the EWS API uses its own keyed dictionary
        /// types.
        /// </summary>
        public Dictionary<PhysicalAddressKey, PhysicalAddressEntry> PhysicalAddresses { get; } = new Dictionary<PhysicalAddressKey, PhysicalAddressEntry>();

        public Dictionary<EmailAddressKey, EmailAddress> EmailAddresses { get; } = new Dictionary<EmailAddressKey, EmailAddress>();

        public Dictionary<PhoneNumberKey, string> PhoneNumbers { get; } = new Dictionary<PhoneNumberKey, string>();
    }

    public class Appointment : Item
    {
        public Appointment(ExchangeService service) : base(service)
        {
        }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public string Location { get; set; }
    }

    public class Task : Item
    {
        public Task(ExchangeService service) : base(service)
        {
        }

        public DateTime? StartDate { get; set; }

        public DateTime? DueDate { get; set; }
    }
}
