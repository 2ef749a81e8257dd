// Stand-in for Aspose.Email's MapiContact and ContactSaveFormat (the paid library is not used): a contact read from a message's vCard by the own code in VCardText; Save writes it back as a vCard 3.0.
namespace Aspose.Email.Mapi
{
    public enum ContactSaveFormat
    {
        VCard
    }

    /// <summary>
    /// Properties here can be set only inside this library, whereas Aspose lets callers set them.
    /// </summary>
    public class MapiContact
    {
        public ContactName NameInfo { get; } = new ContactName();

        public ContactProfession ProfessionalInfo { get; } = new ContactProfession();

        public ContactPersonal PersonalInfo { get; } = new ContactPersonal();

        public ContactAddresses PhysicalAddresses { get; } = new ContactAddresses();

        public ContactElectronicAddresses ElectronicAddresses { get; } = new ContactElectronicAddresses();

        public ContactTelephones Telephones { get; } = new ContactTelephones();

        // The vCard's NOTE.
        public string Body { get; internal set; }

        /// <summary>
        /// The format argument is ignored and a vCard is always written, whereas Aspose also saves
        /// a contact as MSG when asked.
        /// </summary>
        public void Save(string path, ContactSaveFormat format)
        {
            VCardText.Write(path, this);
        }
    }

    public class ContactName
    {
        public string DisplayName { get; internal set; }

        public string GivenName { get; internal set; }

        public string MiddleName { get; internal set; }

        public string Surname { get; internal set; }

        public string Initials { get; internal set; }

        public string Nickname { get; internal set; }
    }

    public class ContactProfession
    {
        public string CompanyName { get; internal set; }

        public string DepartmentName { get; internal set; }

        public string Title { get; internal set; }

        public string Profession { get; internal set; }

        public string ManagerName { get; internal set; }

        public string Assistant { get; internal set; }

        public string OfficeLocation { get; internal set; }
    }

    public class ContactPersonal
    {
        public string PersonalHomePage { get; internal set; }

        public string BusinessHomePage { get; internal set; }

        public string SpouseName { get; internal set; }
    }

    public class ContactAddresses
    {
        public ContactAddress HomeAddress { get; } = new ContactAddress();

        public ContactAddress WorkAddress { get; } = new ContactAddress();

        public ContactAddress OtherAddress { get; } = new ContactAddress();
    }

    public class ContactAddress
    {
        // The whole address as one text, lines joined with a line break.
        public string Address { get; internal set; }

        public string PostOfficeBox { get; internal set; }

        public string Street { get; internal set; }

        public string City { get; internal set; }

        public string StateOrProvince { get; internal set; }

        public string PostalCode { get; internal set; }

        public string Country { get; internal set; }

        public string CountryCode { get; internal set; }
    }

    public class ContactElectronicAddresses
    {
        public ContactElectronicAddress Email1 { get; } = new ContactElectronicAddress();

        public ContactElectronicAddress Email2 { get; } = new ContactElectronicAddress();

        public ContactElectronicAddress Email3 { get; } = new ContactElectronicAddress();

        public ContactElectronicAddress HomeFax { get; } = new ContactElectronicAddress();

        public ContactElectronicAddress BusinessFax { get; } = new ContactElectronicAddress();
    }

    public class ContactElectronicAddress
    {
        public string DisplayName { get; internal set; }

        public string EmailAddress { get; internal set; }

        public string FaxNumber { get; internal set; }
    }

    public class ContactTelephones
    {
        public string PrimaryTelephoneNumber { get; internal set; }

        public string HomeTelephoneNumber { get; internal set; }

        public string Home2TelephoneNumber { get; internal set; }

        public string BusinessTelephoneNumber { get; internal set; }

        public string Business2TelephoneNumber { get; internal set; }

        public string MobileTelephoneNumber { get; internal set; }

        public string CarTelephoneNumber { get; internal set; }

        public string PagerTelephoneNumber { get; internal set; }

        public string IsdnNumber { get; internal set; }

        public string CompanyMainTelephoneNumber { get; internal set; }

        public string AssistantTelephoneNumber { get; internal set; }

        public string CallbackTelephoneNumber { get; internal set; }

        public string RadioTelephoneNumber { get; internal set; }

        public string TelexNumber { get; internal set; }

        public string TtyTddPhoneNumber { get; internal set; }

        public string OtherTelephoneNumber { get; internal set; }
    }
}
