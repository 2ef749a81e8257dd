// Stand-in for Aspose.Email's vCard reading and writing (the paid library is not used): own small code over ContentLine fills MapiContact from a vCard (2.1, 3.0 or 4.0) and writes it back as a vCard 3.0.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Calendar;

namespace Aspose.Email.Mapi
{
    internal static class VCardText
    {
        public static MapiContact Read(string text)
        {
            MapiContact contact = new MapiContact();
            ContactName name = contact.NameInfo;
            ContactProfession work = contact.ProfessionalInfo;
            ContactElectronicAddresses electronic = contact.ElectronicAddresses;
            Dictionary<ContactAddress, string> labels = new Dictionary<ContactAddress, string>();
            int emails = 0;

            foreach (ContentLine line in ContentLine.Parse(text))
            {
                switch (line.Name)
                {
                    case "FN":
                        name.DisplayName = line.Value;
                        break;
                    case "N":
                        string[] n = line.Parts(3);
                        name.Surname = n[0];
                        name.GivenName = n[1];
                        name.MiddleName = n[2];
                        break;
                    case "NICKNAME":
                        name.Nickname = line.Value;
                        break;
                    case "ORG":
                        string[] org = line.Parts(2);
                        work.CompanyName = org[0];
                        work.DepartmentName = org[1];
                        break;
                    case "TITLE":
                        work.Title = line.Value;
                        break;
                    case "ROLE":
                        work.Profession = line.Value;
                        break;
                    case "X-MS-MANAGER":
                    case "X-MANAGER":
                        work.ManagerName = line.Value;
                        break;
                    case "X-MS-ASSISTANT":
                    case "X-ASSISTANT":
                        work.Assistant = line.Value;
                        break;
                    case "X-MS-SPOUSE":
                    case "X-SPOUSE":
                        contact.PersonalInfo.SpouseName = line.Value;
                        break;
                    case "URL":
                        if (line.Types.Contains("home"))
                        {
                            contact.PersonalInfo.PersonalHomePage = line.Value;
                        }
                        else
                        {
                            contact.PersonalInfo.BusinessHomePage = line.Value;
                        }
                        break;
                    case "ADR":
                        ReadAddress(AddressFor(contact, line), line.Parts(7));
                        break;
                    case "LABEL":
                        labels[AddressFor(contact, line)] = line.Value;
                        break;
                    case "EMAIL":
                        emails++;
                        if (emails <= 3)
                        {
                            (emails == 1 ? electronic.Email1 : emails == 2 ? electronic.Email2 : electronic.Email3).EmailAddress = line.Value;
                        }
                        break;
                    case "TEL":
                        ReadTelephone(contact, line);
                        break;
                    case "NOTE":
                        contact.Body = line.Value;
                        break;
                }
            }

            foreach (KeyValuePair<ContactAddress, string> label in labels)
            {
                label.Key.Address = label.Value;
            }

            // A vCard names no one per address: each address is shown under the contact's name.
            foreach (ContactElectronicAddress email in new[] { electronic.Email1, electronic.Email2, electronic.Email3 })
            {
                if (email.EmailAddress != null)
                {
                    email.DisplayName = name.DisplayName;
                }
            }

            return contact;
        }

        private static ContactAddress AddressFor(MapiContact contact, ContentLine line)
        {
            if (line.Types.Contains("home"))
            {
                return contact.PhysicalAddresses.HomeAddress;
            }

            return line.Types.Contains("work") ? contact.PhysicalAddresses.WorkAddress : contact.PhysicalAddresses.OtherAddress;
        }

        // ADR parts: post office box; extended address; street; city; region; postal code; country.
        private static void ReadAddress(ContactAddress address, string[] adr)
        {
            address.PostOfficeBox = adr[0];
            address.Street = adr[2];
            address.City = adr[3];
            address.StateOrProvince = adr[4];
            address.PostalCode = adr[5];
            address.Country = adr[6];

            string town = string.Join(" ", new[] { adr[3], adr[4], adr[5] }.Where(p => p.Length > 0));

            address.Address = string.Join("\r\n", new[] { adr[0], adr[2], town, adr[6] }.Where(p => p.Length > 0));
        }

        private static void ReadTelephone(MapiContact contact, ContentLine line)
        {
            ContactTelephones phones = contact.Telephones;
            HashSet<string> types = line.Types;
            string number = line.Value;

            if (types.Contains("fax"))
            {
                ContactElectronicAddress fax = types.Contains("home") ? contact.ElectronicAddresses.HomeFax : contact.ElectronicAddresses.BusinessFax;
                fax.FaxNumber = fax.FaxNumber ?? number;
            }
            else if (types.Contains("cell"))
            {
                phones.MobileTelephoneNumber = phones.MobileTelephoneNumber ?? number;
            }
            else if (types.Contains("pager"))
            {
                phones.PagerTelephoneNumber = phones.PagerTelephoneNumber ?? number;
            }
            else if (types.Contains("car"))
            {
                phones.CarTelephoneNumber = phones.CarTelephoneNumber ?? number;
            }
            else if (types.Contains("isdn"))
            {
                phones.IsdnNumber = phones.IsdnNumber ?? number;
            }
            else if (types.Contains("textphone") || types.Contains("x-ttytdd"))
            {
                phones.TtyTddPhoneNumber = phones.TtyTddPhoneNumber ?? number;
            }
            else if (types.Contains("x-assistant"))
            {
                phones.AssistantTelephoneNumber = phones.AssistantTelephoneNumber ?? number;
            }
            else if (types.Contains("x-callback"))
            {
                phones.CallbackTelephoneNumber = phones.CallbackTelephoneNumber ?? number;
            }
            else if (types.Contains("x-radio"))
            {
                phones.RadioTelephoneNumber = phones.RadioTelephoneNumber ?? number;
            }
            else if (types.Contains("x-telex"))
            {
                phones.TelexNumber = phones.TelexNumber ?? number;
            }
            else if (types.Contains("x-companymain") || types.Contains("main"))
            {
                phones.CompanyMainTelephoneNumber = phones.CompanyMainTelephoneNumber ?? number;
            }
            else if (types.Contains("home"))
            {
                if (phones.HomeTelephoneNumber == null)
                {
                    phones.HomeTelephoneNumber = number;
                }
                else
                {
                    phones.Home2TelephoneNumber = phones.Home2TelephoneNumber ?? number;
                }
            }
            else if (types.Contains("work"))
            {
                if (phones.BusinessTelephoneNumber == null)
                {
                    phones.BusinessTelephoneNumber = number;
                }
                else
                {
                    phones.Business2TelephoneNumber = phones.Business2TelephoneNumber ?? number;
                }
            }
            else if (types.Contains("pref"))
            {
                phones.PrimaryTelephoneNumber = phones.PrimaryTelephoneNumber ?? number;
            }
            else
            {
                phones.OtherTelephoneNumber = phones.OtherTelephoneNumber ?? number;
            }
        }

        public static void Write(string path, MapiContact contact)
        {
            StringBuilder output = new StringBuilder("BEGIN:VCARD\r\nVERSION:3.0\r\n");
            ContactName name = contact.NameInfo;
            ContactProfession work = contact.ProfessionalInfo;
            ContactTelephones phones = contact.Telephones;

            Structured(output, "N", name.Surname, name.GivenName, name.MiddleName, "", "");
            ContentLine.Write(output, "FN", ContentLine.Escape(name.DisplayName));
            Field(output, "NICKNAME", name.Nickname);
            Field(output, "ORG", work.CompanyName, work.DepartmentName);
            Field(output, "TITLE", work.Title);
            Field(output, "ROLE", work.Profession);
            Field(output, "X-MS-MANAGER", work.ManagerName);
            Field(output, "X-MS-ASSISTANT", work.Assistant);
            Field(output, "X-MS-SPOUSE", contact.PersonalInfo.SpouseName);
            Field(output, "URL;TYPE=HOME", contact.PersonalInfo.PersonalHomePage);
            Field(output, "URL;TYPE=WORK", contact.PersonalInfo.BusinessHomePage);
            WriteAddress(output, "HOME", contact.PhysicalAddresses.HomeAddress);
            WriteAddress(output, "WORK", contact.PhysicalAddresses.WorkAddress);
            WriteAddress(output, "POSTAL", contact.PhysicalAddresses.OtherAddress);
            Field(output, "TEL;TYPE=VOICE,PREF", phones.PrimaryTelephoneNumber);
            Field(output, "TEL;TYPE=HOME,VOICE", phones.HomeTelephoneNumber);
            Field(output, "TEL;TYPE=HOME,VOICE", phones.Home2TelephoneNumber);
            Field(output, "TEL;TYPE=WORK,VOICE", phones.BusinessTelephoneNumber);
            Field(output, "TEL;TYPE=WORK,VOICE", phones.Business2TelephoneNumber);
            Field(output, "TEL;TYPE=CELL", phones.MobileTelephoneNumber);
            Field(output, "TEL;TYPE=CAR", phones.CarTelephoneNumber);
            Field(output, "TEL;TYPE=PAGER", phones.PagerTelephoneNumber);
            Field(output, "TEL;TYPE=ISDN", phones.IsdnNumber);
            Field(output, "TEL;TYPE=X-COMPANYMAIN", phones.CompanyMainTelephoneNumber);
            Field(output, "TEL;TYPE=X-ASSISTANT", phones.AssistantTelephoneNumber);
            Field(output, "TEL;TYPE=X-CALLBACK", phones.CallbackTelephoneNumber);
            Field(output, "TEL;TYPE=X-RADIO", phones.RadioTelephoneNumber);
            Field(output, "TEL;TYPE=X-TELEX", phones.TelexNumber);
            Field(output, "TEL;TYPE=TEXTPHONE", phones.TtyTddPhoneNumber);
            Field(output, "TEL;TYPE=VOICE", phones.OtherTelephoneNumber);
            Field(output, "TEL;TYPE=HOME,FAX", contact.ElectronicAddresses.HomeFax.FaxNumber);
            Field(output, "TEL;TYPE=WORK,FAX", contact.ElectronicAddresses.BusinessFax.FaxNumber);
            Field(output, "EMAIL;TYPE=INTERNET", contact.ElectronicAddresses.Email1.EmailAddress);
            Field(output, "EMAIL;TYPE=INTERNET", contact.ElectronicAddresses.Email2.EmailAddress);
            Field(output, "EMAIL;TYPE=INTERNET", contact.ElectronicAddresses.Email3.EmailAddress);
            Field(output, "NOTE", contact.Body);
            output.Append("END:VCARD\r\n");
            File.WriteAllText(path, output.ToString(), new UTF8Encoding(false));
        }

        private static void WriteAddress(StringBuilder output, string type, ContactAddress address)
        {
            if (!string.IsNullOrEmpty(address.Street) || !string.IsNullOrEmpty(address.City) || !string.IsNullOrEmpty(address.Country) ||
                !string.IsNullOrEmpty(address.PostalCode) || !string.IsNullOrEmpty(address.PostOfficeBox) || !string.IsNullOrEmpty(address.StateOrProvince))
            {
                Structured(output, "ADR;TYPE=" + type, address.PostOfficeBox, "", address.Street, address.City, address.StateOrProvince, address.PostalCode, address.Country);
            }

            Field(output, "LABEL;TYPE=" + type, address.Address);
        }

        // A property written only when it has a value; several values make a structured one.
        private static void Field(StringBuilder output, string name, params string[] values)
        {
            if (values.Any(v => !string.IsNullOrEmpty(v)))
            {
                Structured(output, name, values);
            }
        }

        private static void Structured(StringBuilder output, string name, params string[] values)
        {
            ContentLine.Write(output, name, string.Join(";", values.Select(ContentLine.Escape)));
        }
    }
}
