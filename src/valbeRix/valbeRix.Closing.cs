using System;
using System.Windows.Forms;

namespace valbeRix
{
    /// <summary>
    /// The close handlers the main form wires to its dialogs.
    /// </summary>
    public partial class valbeRix : Form
    {
        /// <summary>
        /// After ActivateSoftware from the toolbar.
        /// </summary>
        private void OnBrowseClosed(object sender, FormClosedEventArgs e)
        {
            StoreLicenseKey(sender as ActivateSoftware);
        }

        /// <summary>
        /// After ActivateSoftware from the menu.
        /// </summary>
        private void OnLoginClosed(object sender, FormClosedEventArgs e)
        {
            StoreLicenseKey(sender as ActivateSoftware);
        }

        /// <summary>
        /// When the dialog closed with a key, the key is saved and the licence check runs again;
        /// CheckLicense decides the state, so a key that does not decrypt to a valid licence
        /// leaves the program unlicensed.
        /// </summary>
        private void StoreLicenseKey(ActivateSoftware st)
        {
            if (st == null || st.DialogResult != DialogResult.OK || st.LicenseKey == "")
            {
                return;
            }
            try
            {
                SaveLicenseKey(st.LicenseKey);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            StartLoadingWorker();
        }

        /// <summary>
        /// After ExportData: nothing to do.
        /// </summary>
        private void OnExportClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// After ProductInfoForm: nothing to do.
        /// </summary>
        private void OnProductInfoClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// After ReviewForm: nothing to do.
        /// </summary>
        private void OnReviewClosed(object sender, FormClosedEventArgs e)
        {
        }
    }
}
