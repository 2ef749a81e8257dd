/*
 * Shows one mail item in the form's preview controls. The header object supplies a number, a file
 * path and the From, Subject and Date text; the file at that path is loaded and converted to a
 * MAPI message. Recipients fill the To and Cc boxes, and each attachment is handed to
 * SaveBytesToFile under the temp folder and listed with an icon. The body becomes an HTML file in
 * the temp folder. Contacts, appointments and tasks also get an HTML fragment of their fields in
 * outputFolder, framed with the body in a page the browser control opens, while other classes open
 * the body file alone.
 */
using System;
using Microsoft.Win32;
using System.IO;
using Aspose.Email;
using Aspose.Email.Mapi;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Microsoft.Exchange.WebServices.Data;
using MarkupConverter;
using System.Security.Cryptography.X509Certificates;

namespace valbeRix
{
    public partial class valbeRix : Form
    {
        /// <summary>
        /// Does nothing for a null header, and nothing for a header whose szNo text does not parse
        /// as an int. Any exception the inner handlers do not catch ends in a message box with its
        /// text, so a file that fails to load, a failed cast or a failed body write stops the
        /// preview without closing the form. Controls already updated before the failure keep their
        /// new values.
        /// </summary>
        private void ConvertMessage(clsMessageHeader e)
        {
            // Stays empty when e is null, and in that case the whole body is skipped.
            string valueString = "";

            if (e != null)
            {
                // The number is turned to text so the parse below can decide whether this header
                // is previewed at all.
                valueString = e.szNo.ToString();

                try
                {
                    int Id;

                    // Only whole numbers pass: "42" goes on to load the file, while "4.2" or an
                    // empty string leaves every control as it was.
                    if (int.TryParse(valueString, out Id))
                    {
                        // Starts as null so the check below also covers a load that returned
                        // nothing.
                        MapiMessage m = null;
                        // The item is read from the file at e.cPath and then converted to a
                        // MapiMessage, because the recipient types, attachments, body type and
                        // message class below are all read through the MAPI model.
                        MailMessage mm = MailMessage.Load(e.cPath);

                        if (mm != null)
                        {
                            m = MapiMessage.FromMailMessage(mm);
                        }

                        // When no MAPI message could be produced, nothing is shown and no files
                        // are written.
                        if (m != null)
                        {
                            // Each list holds one "Name <address>;" entry per recipient, so two To
                            // recipients N1/E1 and N2/E2 give "N1 <E1>;N2 <E2>;", ending in a
                            // semicolon.
                            string xTo = "";
                            string xCc = "";
                            string xBcc = "";

                            // An exception while reading recipients is swallowed and keeps
                            // whatever was appended before it, so a bad entry costs the rest of
                            // the lists but not the preview.
                            try
                            {
                                // A recipient has one type, so it matches at most one of the three
                                // checks; recipients of any other type are not listed.
                                foreach (MapiRecipient xMapirecpt in m.Recipients)
                                {
                                    if (xMapirecpt.RecipientType == MapiRecipientType.MAPI_TO)
                                    {
                                        xTo += xMapirecpt.DisplayName + " <" + xMapirecpt.EmailAddress + ">;";
                                    }
                                    if (xMapirecpt.RecipientType == MapiRecipientType.MAPI_CC)
                                    {
                                        xCc += xMapirecpt.DisplayName + " <" + xMapirecpt.EmailAddress + ">;";
                                    }

                                    if (xMapirecpt.RecipientType == MapiRecipientType.MAPI_BCC)
                                    {
                                        xBcc += xMapirecpt.DisplayName + " <" + xMapirecpt.EmailAddress + ">;";
                                    }
                                }

                            }
                            catch { }

                            // From, Subject and Date come from the header object as it was passed
                            // in, while To and Cc come from the loaded file.
                            fromTextBox.Text = e.szFrom;
                            subjectTextBox.Text = e.szSubject;
                            toTextBox.Text = xTo;
                            ccTextBox.Text = xCc;
                            dateTextBox.Text = e.szDate;

                            // Cleared first so the icon list holds only this message's
                            // attachments, and stays empty when the message has none.
                            iconView.Items.Clear();

                            if (m.Attachments.Count > 0)
                            {
                                foreach (MapiAttachment oA in m.Attachments)
                                {
                                    // Each attachment has its own try, so one that fails to save
                                    // or to get an icon is left out and the rest are still listed.
                                    try
                                    {
                                        // When the attachment has no FileName its DisplayName is
                                        // used, both for the saved file and for the list text.
                                        string lFname = oA.FileName;

                                        if (string.IsNullOrEmpty(lFname))
                                            lFname = oA.DisplayName;

                                        // GetFileName drops any folder part, so a name "a\b.pdf"
                                        // is saved as b.pdf directly in the temp folder. Two
                                        // attachments with the same name map to the same path.
                                        string tmpPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetFileName(lFname));

                                        // The bytes go to tmpPath first, and the icon is then
                                        // requested for that same path.
                                        SaveBytesToFile(tmpPath, oA.BinaryData);

                                        // The list text is lFname as it stands, including any
                                        // folder part, and the value AddFileIcon returns for
                                        // tmpPath is used as the item's image.
                                        iconView.Items.Add(lFname, ilmain_list.AddFileIcon(tmpPath));
                                    }
                                    catch
                                    { }
                                }
                            }

                            // All three body branches write the same file name in the temp folder,
                            // so each preview overwrites the last. The class checks below either
                            // frame this file or open it directly.
                            string openPath = System.IO.Path.GetTempPath();

                            if (m.BodyType == BodyContentType.Html)
                            {
                                openPath += "\\_$$index.html";
                                // An HTML body is written as it stands.
                                System.IO.File.WriteAllText(openPath, m.BodyHtml);
                            }
                            else if (m.BodyType == BodyContentType.PlainText)
                            {
                                openPath += "\\_$$index.html";
                                // Encoding happens before the tags are added, so the inserted <br>
                                // tags are not escaped. CRLF is reduced to LF first, so both
                                // line-ending styles give the same "<br>\n": "a<b\r\nc" becomes
                                // "a&lt;b<br>\nc".
                                System.IO.File.WriteAllText(openPath, System.Net.WebUtility.HtmlEncode(m.Body).Replace("\r\n", "\n").Replace("\n", "<br>\n"));
                            }
                            else
                            {
                                // Any body type other than HTML or plain text, including RTF, is
                                // converted from the RTF body by ConvertRtfToHtml.
                                openPath += "\\_$$index.html";
                                System.IO.File.WriteAllText(openPath, ConvertRtfToHtml(m.BodyRtf));
                            }

                            // The class is lowercased and tested by substring in a fixed order
                            // (contact, then appointment, then task), so the first match wins:
                            // "IPM.Contact" takes this branch and "IPM.Task" the task branch. A
                            // class containing none of the three words falls through and the body
                            // file is opened directly.
                            if (m.MessageClass.ToLower().Contains("contact"))
                            {
                                // strB collects one HTML fragment: an h2 with the display name,
                                // then one paragraph per non-empty field as a bold label and the
                                // value, for example "<p>&nbsp;<b>Title : </b>X</p>". Empty or
                                // null fields add nothing, so a contact with only a name yields
                                // just the heading.
                                string strB = "";
                                // The converted item is cast to MapiContact. If it is not one, the
                                // cast throws InvalidCastException and the outer handler shows its
                                // message.
                                MapiContact oContact = (MapiContact)m.ToMapiMessageItem();

                                string DisplayName = oContact.NameInfo.DisplayName;

                                if (!string.IsNullOrEmpty(DisplayName))
                                {
                                    strB += "<h2><b>&nbsp;" + DisplayName + "</b></h2>";
                                }

                                // Company, department, manager, office, profession, title and
                                // assistant are read from ProfessionalInfo in that order, and that
                                // is the order they appear on the page.
                                string CompanyName = oContact.ProfessionalInfo.CompanyName;

                                if (!string.IsNullOrEmpty(CompanyName))
                                {
                                    strB += "<p>&nbsp;<b>Company : </b>" + CompanyName + "</p>";
                                }

                                string DepartmentName = oContact.ProfessionalInfo.DepartmentName;

                                if (!string.IsNullOrEmpty(DepartmentName))
                                {
                                    strB += "<p>&nbsp;<b>Department : </b>" + DepartmentName + "</p>";
                                }

                                string ManagerName = oContact.ProfessionalInfo.ManagerName;

                                if (!string.IsNullOrEmpty(ManagerName))
                                {
                                    strB += "<p>&nbsp;<b>Manager : </b>" + ManagerName + "</p>";
                                }

                                string OfficeLocation = oContact.ProfessionalInfo.OfficeLocation;

                                if (!string.IsNullOrEmpty(OfficeLocation))
                                {
                                    strB += "<p>&nbsp;<b>Office : </b>" + OfficeLocation + "</p>";
                                }

                                string xProfession = oContact.ProfessionalInfo.Profession;

                                if (!string.IsNullOrEmpty(xProfession))
                                {
                                    strB += "<p>&nbsp;<b>Profession : </b>" + xProfession + "</p>";
                                }

                                string xTitle = oContact.ProfessionalInfo.Title;

                                if (!string.IsNullOrEmpty(xTitle))
                                {
                                    strB += "<p>&nbsp;<b>Title : </b>" + xTitle + "</p>";
                                }

                                string xAssistant = oContact.ProfessionalInfo.Assistant;

                                if (!string.IsNullOrEmpty(xAssistant))
                                {
                                    strB += "<p>&nbsp;<b>Assistant : </b>" + xAssistant + "</p>";
                                }

                                // Both home pages and the spouse name come from PersonalInfo.
                                string xPersonalHomepage = oContact.PersonalInfo.PersonalHomePage;

                                if (!string.IsNullOrEmpty(xPersonalHomepage))
                                {
                                    strB += "<p>&nbsp;<b>Personal Homepage : </b>" + xPersonalHomepage + "</p>";
                                }

                                string xBusinessHomepage = oContact.PersonalInfo.BusinessHomePage;

                                if (!string.IsNullOrEmpty(xBusinessHomepage))
                                {
                                    strB += "<p>&nbsp;<b>Business Homepage : </b>" + xBusinessHomepage + "</p>";
                                }

                                string xSpouseName = oContact.PersonalInfo.SpouseName;

                                if (!string.IsNullOrEmpty(xSpouseName))
                                {
                                    strB += "<p>&nbsp;<b>Spouse : </b>" + xSpouseName + "</p>";
                                }

                                // The home, work and other addresses are listed with the same
                                // eight fields in the same order: address, city, country, country
                                // code, postcode, post office box, state, street. The work address
                                // is labelled "Business".
                                string xHomeAddress = oContact.PhysicalAddresses.HomeAddress.Address;

                                if (!string.IsNullOrEmpty(xHomeAddress))
                                {
                                    strB += "<p>&nbsp;<b>Home Address : </b>" + xHomeAddress + "</p>";
                                }

                                string xHomeCity = oContact.PhysicalAddresses.HomeAddress.City;

                                if (!string.IsNullOrEmpty(xHomeCity))
                                {
                                    strB += "<p>&nbsp;<b>Home City : </b>" + xHomeCity + "</p>";
                                }

                                string xHomeCountry = oContact.PhysicalAddresses.HomeAddress.Country;

                                if (!string.IsNullOrEmpty(xHomeCountry))
                                {
                                    strB += "<p>&nbsp;<b>Home Country : </b>" + xHomeCountry + "</p>";
                                }

                                string xHomeCountryCode = oContact.PhysicalAddresses.HomeAddress.CountryCode;

                                if (!string.IsNullOrEmpty(xHomeCountryCode))
                                {
                                    strB += "<p>&nbsp;<b>Home Country Code : </b>" + xHomeCountryCode + "</p>";
                                }

                                string xHomePostcode = oContact.PhysicalAddresses.HomeAddress.PostalCode;

                                if (!string.IsNullOrEmpty(xHomePostcode))
                                {
                                    strB += "<p>&nbsp;<b>Home Postcode : </b>" + xHomePostcode + "</p>";
                                }

                                string xHomePostOffice = oContact.PhysicalAddresses.HomeAddress.PostOfficeBox;

                                if (!string.IsNullOrEmpty(xHomePostOffice))
                                {
                                    strB += "<p>&nbsp;<b>Home Post Office : </b>" + xHomePostOffice + "</p>";
                                }

                                string xHomeState = oContact.PhysicalAddresses.HomeAddress.StateOrProvince;

                                if (!string.IsNullOrEmpty(xHomeState))
                                {
                                    strB += "<p>&nbsp;<b>Home State : </b>" + xHomeState + "</p>";
                                }

                                string xHomeStreet = oContact.PhysicalAddresses.HomeAddress.Street;

                                if (!string.IsNullOrEmpty(xHomeStreet))
                                {
                                    strB += "<p>&nbsp;<b>Home Street : </b>" + xHomeStreet + "</p>";
                                }

                                // Work address block, shown under "Business" labels.
                                string xBusinessAddress = oContact.PhysicalAddresses.WorkAddress.Address;

                                if (!string.IsNullOrEmpty(xBusinessAddress))
                                {
                                    strB += "<p>&nbsp;<b>Business Address : </b>" + xBusinessAddress + "</p>";
                                }

                                string xBusinessCity = oContact.PhysicalAddresses.WorkAddress.City;

                                if (!string.IsNullOrEmpty(xBusinessCity))
                                {
                                    strB += "<p>&nbsp;<b>Business City : </b>" + xBusinessCity + "</p>";
                                }

                                string xBusinessCountry = oContact.PhysicalAddresses.WorkAddress.Country;

                                if (!string.IsNullOrEmpty(xBusinessCountry))
                                {
                                    strB += "<p>&nbsp;<b>Business Country : </b>" + xBusinessCountry + "</p>";
                                }

                                string xBusinessCountryCode = oContact.PhysicalAddresses.WorkAddress.CountryCode;

                                if (!string.IsNullOrEmpty(xBusinessCountryCode))
                                {
                                    strB += "<p>&nbsp;<b>Business Country Code : </b>" + xBusinessCountryCode + "</p>";
                                }

                                string xBusinessPostcode = oContact.PhysicalAddresses.WorkAddress.PostalCode;

                                if (!string.IsNullOrEmpty(xBusinessPostcode))
                                {
                                    strB += "<p>&nbsp;<b>Business Postcode : </b>" + xBusinessPostcode + "</p>";
                                }

                                string xBusinessPostOffice = oContact.PhysicalAddresses.WorkAddress.PostOfficeBox;

                                if (!string.IsNullOrEmpty(xBusinessPostOffice))
                                {
                                    strB += "<p>&nbsp;<b>Business Post Office : </b>" + xBusinessPostOffice + "</p>";
                                }

                                string xBusinessState = oContact.PhysicalAddresses.WorkAddress.StateOrProvince;

                                if (!string.IsNullOrEmpty(xBusinessState))
                                {
                                    strB += "<p>&nbsp;<b>Business State : </b>" + xBusinessState + "</p>";
                                }

                                string xBusinessStreet = oContact.PhysicalAddresses.WorkAddress.Street;

                                if (!string.IsNullOrEmpty(xBusinessStreet))
                                {
                                    strB += "<p>&nbsp;<b>Business Street : </b>" + xBusinessStreet + "</p>";
                                }

                                // Other address block, same field order as the two before it.
                                string xOtherAddress = oContact.PhysicalAddresses.OtherAddress.Address;

                                if (!string.IsNullOrEmpty(xOtherAddress))
                                {
                                    strB += "<p>&nbsp;<b>Other Address : </b>" + xOtherAddress + "</p>";
                                }

                                string xOtherCity = oContact.PhysicalAddresses.OtherAddress.City;

                                if (!string.IsNullOrEmpty(xOtherCity))
                                {
                                    strB += "<p>&nbsp;<b>Other City : </b>" + xOtherCity + "</p>";
                                }

                                string xOtherCountry = oContact.PhysicalAddresses.OtherAddress.Country;

                                if (!string.IsNullOrEmpty(xOtherCountry))
                                {
                                    strB += "<p>&nbsp;<b>Other Country : </b>" + xOtherCountry + "</p>";
                                }

                                string xOtherCountryCode = oContact.PhysicalAddresses.OtherAddress.CountryCode;

                                if (!string.IsNullOrEmpty(xOtherCountryCode))
                                {
                                    strB += "<p>&nbsp;<b>Other Country Code : </b>" + xOtherCountryCode + "</p>";
                                }

                                string xOtherPostcode = oContact.PhysicalAddresses.OtherAddress.PostalCode;

                                if (!string.IsNullOrEmpty(xOtherPostcode))
                                {
                                    strB += "<p>&nbsp;<b>Other Postcode : </b>" + xOtherPostcode + "</p>";
                                }

                                string xOtherPostOffice = oContact.PhysicalAddresses.OtherAddress.PostOfficeBox;

                                if (!string.IsNullOrEmpty(xOtherPostOffice))
                                {
                                    strB += "<p>&nbsp;<b>Other Post Office : </b>" + xOtherPostOffice + "</p>";
                                }

                                string xOtherState = oContact.PhysicalAddresses.OtherAddress.StateOrProvince;

                                if (!string.IsNullOrEmpty(xOtherState))
                                {
                                    strB += "<p>&nbsp;<b>Other State : </b>" + xOtherState + "</p>";
                                }

                                string xOtherStreet = oContact.PhysicalAddresses.OtherAddress.Street;

                                if (!string.IsNullOrEmpty(xOtherStreet))
                                {
                                    strB += "<p>&nbsp;<b>Other Street : </b>" + xOtherStreet + "</p>";
                                }

                                // Up to three e-mail entries, each shown as its display name and
                                // then its address. Either part is omitted on its own when empty.
                                string xEmail1DName = oContact.ElectronicAddresses.Email1.DisplayName;

                                if (!string.IsNullOrEmpty(xEmail1DName))
                                {
                                    strB += "<p>&nbsp;<b>E-Mail 1 DisplayName : </b>" + xEmail1DName + "</p>";
                                }

                                string xEmail1Add = oContact.ElectronicAddresses.Email1.EmailAddress;

                                if (!string.IsNullOrEmpty(xEmail1Add))
                                {
                                    strB += "<p>&nbsp;<b>E-Mail 1 Address : </b>" + xEmail1Add + "</p>";
                                }

                                string xEmail2DName = oContact.ElectronicAddresses.Email2.DisplayName;

                                if (!string.IsNullOrEmpty(xEmail2DName))
                                {
                                    strB += "<p>&nbsp;<b>E-Mail 2 DisplayName : </b>" + xEmail2DName + "</p>";
                                }

                                string xEmail2Add = oContact.ElectronicAddresses.Email2.EmailAddress;

                                if (!string.IsNullOrEmpty(xEmail2Add))
                                {
                                    strB += "<p>&nbsp;<b>E-Mail 2 Address : </b>" + xEmail2Add + "</p>";
                                }

                                string xEmail3DName = oContact.ElectronicAddresses.Email3.DisplayName;

                                if (!string.IsNullOrEmpty(xEmail3DName))
                                {
                                    strB += "<p>&nbsp;<b>E-Mail 3 DisplayName : </b>" + xEmail3DName + "</p>";
                                }

                                string xEmail3Add = oContact.ElectronicAddresses.Email3.EmailAddress;

                                if (!string.IsNullOrEmpty(xEmail3Add))
                                {
                                    strB += "<p>&nbsp;<b>E-Mail 3 Address : </b>" + xEmail3Add + "</p>";
                                }

                                // Phone numbers from Telephones are listed together with the home
                                // and business fax numbers from ElectronicAddresses, in the order
                                // written here rather than grouped by source.
                                string xAssistantNo = oContact.Telephones.AssistantTelephoneNumber;

                                if (!string.IsNullOrEmpty(xAssistantNo))
                                {
                                    strB += "<p>&nbsp;<b>Assistant No. : </b>" + xAssistantNo + "</p>";
                                }

                                string xBusiness2No = oContact.Telephones.Business2TelephoneNumber;

                                if (!string.IsNullOrEmpty(xBusiness2No))
                                {
                                    strB += "<p>&nbsp;<b>Business 2 No. : </b>" + xBusiness2No + "</p>";
                                }

                                string xBusinessNo = oContact.Telephones.BusinessTelephoneNumber;

                                if (!string.IsNullOrEmpty(xBusinessNo))
                                {
                                    strB += "<p>&nbsp;<b>Business No. : </b>" + xBusinessNo + "</p>";
                                }

                                string xCallbackNo = oContact.Telephones.CallbackTelephoneNumber;

                                if (!string.IsNullOrEmpty(xCallbackNo))
                                {
                                    strB += "<p>&nbsp;<b>Call Back No. : </b>" + xCallbackNo + "</p>";
                                }

                                // The fax numbers are read from ElectronicAddresses, not
                                // Telephones.
                                string xHomeFax1 = oContact.ElectronicAddresses.HomeFax.FaxNumber;

                                if (!string.IsNullOrEmpty(xHomeFax1))
                                {
                                    strB += "<p>&nbsp;<b>Home Fax 1. : </b>" + xHomeFax1 + "</p>";
                                }

                                string xBusinessFax = oContact.ElectronicAddresses.BusinessFax.FaxNumber;

                                if (!string.IsNullOrEmpty(xBusinessFax))
                                {
                                    strB += "<p>&nbsp;<b>Business Fax : </b>" + xBusinessFax + "</p>";
                                }

                                string xCar = oContact.Telephones.CarTelephoneNumber;

                                if (!string.IsNullOrEmpty(xCar))
                                {
                                    strB += "<p>&nbsp;<b>Car : </b>" + xCar + "</p>";
                                }

                                string xCompanyMain = oContact.Telephones.CompanyMainTelephoneNumber;

                                if (!string.IsNullOrEmpty(xCompanyMain))
                                {
                                    strB += "<p>&nbsp;<b>Company Main : </b>" + xCompanyMain + "</p>";
                                }

                                string xHome2No = oContact.Telephones.Home2TelephoneNumber;

                                if (!string.IsNullOrEmpty(xHome2No))
                                {
                                    strB += "<p>&nbsp;<b>Home 2 No. : </b>" + xHome2No + "</p>";
                                }

                                string xHomeTelephone = oContact.Telephones.HomeTelephoneNumber;

                                if (!string.IsNullOrEmpty(xHomeTelephone))
                                {
                                    strB += "<p>&nbsp;<b>Home No. : </b>" + xHomeTelephone + "</p>";
                                }

                                string xIsdnTelephone = oContact.Telephones.IsdnNumber;

                                if (!string.IsNullOrEmpty(xIsdnTelephone))
                                {
                                    strB += "<p>&nbsp;<b>ISDN No. : </b>" + xIsdnTelephone + "</p>";
                                }

                                string xMobileTelephone = oContact.Telephones.MobileTelephoneNumber;

                                if (!string.IsNullOrEmpty(xMobileTelephone))
                                {
                                    strB += "<p>&nbsp;<b>Mobile No. : </b>" + xMobileTelephone + "</p>";
                                }

                                string xOtherTelephone = oContact.Telephones.OtherTelephoneNumber;

                                if (!string.IsNullOrEmpty(xOtherTelephone))
                                {
                                    strB += "<p>&nbsp;<b>Other No. : </b>" + xOtherTelephone + "</p>";
                                }

                                string xPagerTelephone = oContact.Telephones.PagerTelephoneNumber;

                                if (!string.IsNullOrEmpty(xPagerTelephone))
                                {
                                    strB += "<p>&nbsp;<b>Pager No. : </b>" + xPagerTelephone + "</p>";
                                }

                                string xPrimaryTelephone = oContact.Telephones.PrimaryTelephoneNumber;

                                if (!string.IsNullOrEmpty(xPrimaryTelephone))
                                {
                                    strB += "<p>&nbsp;<b>Primary No. : </b>" + xPrimaryTelephone + "</p>";
                                }

                                string xRadioTelephone = oContact.Telephones.RadioTelephoneNumber;

                                if (!string.IsNullOrEmpty(xRadioTelephone))
                                {
                                    strB += "<p>&nbsp;<b>Radio No. : </b>" + xRadioTelephone + "</p>";
                                }

                                string xTelexTelephone = oContact.Telephones.TelexNumber;

                                if (!string.IsNullOrEmpty(xTelexTelephone))
                                {
                                    strB += "<p>&nbsp;<b>Telex No. : </b>" + xTelexTelephone + "</p>";
                                }

                                string xTtyTelephone = oContact.Telephones.TtyTddPhoneNumber;

                                if (!string.IsNullOrEmpty(xTtyTelephone))
                                {
                                    strB += "<p>&nbsp;<b>Tty/Td No. : </b>" + xTtyTelephone + "</p>";
                                }

                                // Initials and nickname come last, after all the numbers, not
                                // beside the display name.
                                string xInitials = oContact.NameInfo.Initials;

                                if (!string.IsNullOrEmpty(xInitials))
                                {
                                    strB += "<p>&nbsp;<b>Initials : </b>" + xInitials + "</p>";
                                }

                                string xNickname = oContact.NameInfo.Nickname;

                                if (!string.IsNullOrEmpty(xNickname))
                                {
                                    strB += "<p>&nbsp;<b>Nickname : </b>" + xNickname + "</p>";
                                }

                                // The fragment goes to a fixed file in outputFolder; any old copy
                                // is deleted and the new one written as UTF-8. This write has no
                                // inner try, so a failure here reaches the outer handler's message
                                // box.
                                string bodyFile = outputFolder + "\\vcard_file.html";

                                if (File.Exists(bodyFile))
                                {
                                    File.Delete(bodyFile);
                                }

                                using (StreamWriter swr = new StreamWriter(bodyFile, false, Encoding.UTF8))
                                {
                                    swr.Write(strB);
                                    swr.Close();
                                }

                                // previewPage stays empty only if the try below fails before
                                // assigning it.
                                string previewPage = "";
                                string Html = "";

                                // The wrapper page stacks two 300-pixel frames: the field fragment
                                // on top and the body file from openPath below. Both are
                                // referenced by their plain file-system paths as src.
                                Html = @"<html xmlns=""http://www.w3.org/1999/xhtml""><head><title>valbeRix</title></head><body>";
                                Html += @"<iframe width=""100%"" height=""300"" frameborder=""0"" src=""" + bodyFile + @"""></iframe>";
                                Html += @"<iframe width=""100%"" height=""300"" frameborder=""0"" src=""" + openPath + @"""></iframe>";
                                Html += "</body></html>";

                                // Unlike the fragment, a failure writing the wrapper page is
                                // swallowed here, and the check below then decides whether the
                                // browser is pointed at it.
                                try
                                {
                                    // Fixed wrapper name in outputFolder, shared with the
                                    // appointment and task branches.
                                    previewPage = outputFolder + "\\galnoro_thumb.html";

                                    if (File.Exists(previewPage))
                                    {
                                        File.Delete(previewPage);
                                    }

                                    using (StreamWriter vmr = new StreamWriter(previewPage, false, Encoding.UTF8))
                                    {
                                        vmr.Write(Html);
                                        vmr.Close();
                                    }
                                }
                                catch { }

                                // previewPage is assigned at the start of the try, so what decides
                                // here is whether the file exists. If writing it failed, the
                                // browser keeps the page it showed before.
                                if ((!String.IsNullOrWhiteSpace(previewPage)) && (File.Exists(previewPage)))
                                {
                                    // A Uri built from an absolute path is a file URI, and setting
                                    // Url makes the browser control navigate to it.
                                    htmlBrowser.Url = new System.Uri(previewPage);
                                }
                            }
                            else if (m.MessageClass.ToLower().Contains("appointment"))
                            {
                                // The appointment fragment has no heading, only labelled
                                // paragraphs.
                                string strB = "";
                                MapiCalendar oAppointment = (MapiCalendar)m.ToMapiMessageItem();

                                // StartDate is shown under "Started" and EndDate under
                                // "Completed", each as its ToString text.
                                string xStartDate = oAppointment.StartDate.ToString();

                                if (!string.IsNullOrEmpty(xStartDate))
                                {
                                    strB += "<p>&nbsp;<b>Started : </b>" + xStartDate + "</p>";
                                }

                                string xEndDate = oAppointment.EndDate.ToString();

                                if (!string.IsNullOrEmpty(xEndDate))
                                {
                                    strB += "<p>&nbsp;<b>Completed : </b>" + xEndDate + "</p>";
                                }

                                // Location and Subject are each skipped when null or empty.
                                // Subject is shown under the label "Description".
                                if (oAppointment.Location != null)
                                {
                                    string xLocation = oAppointment.Location;

                                    if (!string.IsNullOrEmpty(xLocation))
                                    {
                                        strB += "<p>&nbsp;<b>Location : </b>" + xLocation + "</p>";
                                    }
                                }

                                if (oAppointment.Subject != null)
                                {
                                    string xSubject = oAppointment.Subject;

                                    if (!string.IsNullOrEmpty(xSubject))
                                    {
                                        strB += "<p>&nbsp;<b>Description : </b>" + xSubject + "</p>";
                                    }
                                }

                                // Same fixed fragment file as the contact and task branches, so
                                // whichever item kind was shown last owns its content.
                                string bodyFile = outputFolder + "\\vcard_file.html";

                                if (File.Exists(bodyFile))
                                {
                                    File.Delete(bodyFile);
                                }

                                // Written without an inner try, like the contact fragment, so a
                                // failure reaches the outer message box.
                                using (StreamWriter swr = new StreamWriter(bodyFile, false, Encoding.UTF8))
                                {
                                    swr.Write(strB);
                                    swr.Close();
                                }

                                string previewPage = "";
                                string Html = "";

                                // Same two-frame layout as for contacts: fields above, body below.
                                Html = @"<html xmlns=""http://www.w3.org/1999/xhtml""><head><title>valbeRix</title></head><body>";
                                Html += @"<iframe width=""100%"" height=""300"" frameborder=""0"" src=""" + bodyFile + @"""></iframe>";
                                Html += @"<iframe width=""100%"" height=""300"" frameborder=""0"" src=""" + openPath + @"""></iframe>";
                                Html += "</body></html>";

                                // Wrapper write failures are swallowed here as well.
                                try
                                {
                                    previewPage = outputFolder + "\\galnoro_thumb.html";

                                    if (File.Exists(previewPage))
                                    {
                                        File.Delete(previewPage);
                                    }

                                    using (StreamWriter vmr = new StreamWriter(previewPage, false, Encoding.UTF8))
                                    {
                                        vmr.Write(Html);
                                        vmr.Close();
                                    }
                                }
                                catch { }

                                // The browser is only pointed at the wrapper when the file is
                                // present.
                                if ((!String.IsNullOrWhiteSpace(previewPage)) && (File.Exists(previewPage)))
                                {
                                    htmlBrowser.Url = new System.Uri(previewPage);
                                }
                            }
                            else if (m.MessageClass.ToLower().Contains("task"))
                            {
                                // The task fragment, like the appointment one, has no heading.
                                string strB = "";
                                // The cast throws InvalidCastException if the converted item is
                                // not a MapiTask, which ends in the outer message box.
                                MapiTask oTask = (MapiTask)m.ToMapiMessageItem();

                                string xStartDate = oTask.StartDate.ToString();

                                if (!string.IsNullOrEmpty(xStartDate))
                                {
                                    strB += "<p>&nbsp;<b>Started : </b>" + xStartDate + "</p>";
                                }

                                // DueDate is shown under "Due Date". Tasks get no location line,
                                // only start, due date and subject.
                                string xEndDate = oTask.DueDate.ToString();

                                if (!string.IsNullOrEmpty(xEndDate))
                                {
                                    strB += "<p>&nbsp;<b>Due Date : </b>" + xEndDate + "</p>";
                                }

                                // Subject is shown under "Description" and skipped when null or
                                // empty.
                                if (oTask.Subject != null)
                                {
                                    string xSubject = oTask.Subject;

                                    if (!string.IsNullOrEmpty(xSubject))
                                    {
                                        strB += "<p>&nbsp;<b>Description : </b>" + xSubject + "</p>";
                                    }
                                }

                                // Overwrites the same fragment file used by the other two
                                // branches.
                                string bodyFile = outputFolder + "\\vcard_file.html";

                                if (File.Exists(bodyFile))
                                {
                                    File.Delete(bodyFile);
                                }

                                using (StreamWriter swr = new StreamWriter(bodyFile, false, Encoding.UTF8))
                                {
                                    swr.Write(strB);
                                    swr.Close();
                                }

                                string previewPage = "";
                                string Html = "";

                                // Same wrapper layout as the other two item kinds.
                                Html = @"<html xmlns=""http://www.w3.org/1999/xhtml""><head><title>valbeRix</title></head><body>";
                                Html += @"<iframe width=""100%"" height=""300"" frameborder=""0"" src=""" + bodyFile + @"""></iframe>";
                                Html += @"<iframe width=""100%"" height=""300"" frameborder=""0"" src=""" + openPath + @"""></iframe>";
                                Html += "</body></html>";

                                // A failure writing the wrapper is swallowed and leaves the
                                // browser on its previous page.
                                try
                                {
                                    previewPage = outputFolder + "\\galnoro_thumb.html";

                                    if (File.Exists(previewPage))
                                    {
                                        File.Delete(previewPage);
                                    }

                                    using (StreamWriter vmr = new StreamWriter(previewPage, false, Encoding.UTF8))
                                    {
                                        vmr.Write(Html);
                                        vmr.Close();
                                    }
                                }
                                catch { }

                                // Same existence check before navigating.
                                if ((!String.IsNullOrWhiteSpace(previewPage)) && (File.Exists(previewPage)))
                                {
                                    htmlBrowser.Url = new System.Uri(previewPage);
                                }
                            }
                            else if ((!String.IsNullOrWhiteSpace(openPath)) && (File.Exists(openPath)))
                            {
                                htmlBrowser.Url = new System.Uri(openPath);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception text is shown, without the file path.
                    MessageBox.Show(ex.Message);
                }
            }
        }
    }
}
