/*
 * Shows product, licence and licence-state fields that callers fill through SetProduct, SetLicense
 * and SetLicenseState. Nothing is read at Load. Each setter writes straight into its label, works
 * before or after the form is shown, and can be called again to refresh it. Without those calls
 * the form shows only the resource title and the bare captions.
 */
using System;
using System.Windows.Forms;
using valbeRix.Properties;

namespace valbeRix
{
    /// <summary>
    /// Shows the product, the licence fields and the licence state it is given.
    /// </summary>
    public class ProductInfoForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.Label lblLicense;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnClose;

        public ProductInfoForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblState = new System.Windows.Forms.Label();
            this.lblLicense = new System.Windows.Forms.Label();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.pnlTitle.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackColor = System.Drawing.Color.ForestGreen;
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(420, 45);
            this.pnlTitle.TabIndex = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(12, 13);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = Resources.valbeRix_convertProgressLabel_Text;
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(12, 57);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(396, 20);
            this.lblVersion.TabIndex = 1;
            this.lblVersion.Text = "Version: ";
            // 
            // lblState
            // 
            this.lblState.Location = new System.Drawing.Point(12, 80);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(396, 20);
            this.lblState.TabIndex = 2;
            this.lblState.Text = "Licence state: ";
            // 
            // lblLicense
            // 
            this.lblLicense.Location = new System.Drawing.Point(12, 105);
            this.lblLicense.Name = "lblLicense";
            this.lblLicense.Size = new System.Drawing.Size(396, 110);
            this.lblLicense.TabIndex = 3;
            // 
            // pnlButtons
            // 
            this.pnlButtons.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(112)))), ((int)(((byte)(186)))));
            this.pnlButtons.Controls.Add(this.btnClose);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(420, 42);
            this.pnlButtons.TabIndex = 4;
            // 
            // btnClose
            // 
            this.btnClose.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.Location = new System.Drawing.Point(303, 6);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(105, 30);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.OnBtnClose);
            // 
            // ProductInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(420, 270);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.lblLicense);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlTitle);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProductInfoForm";
            this.ShowInTaskbar = false;
            this.Text = "Product Information";
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public void SetProduct(Product pd)
        {
            // pd is used without a null check, so callers must pass a product. An empty pd_title
            // keeps the resource title.
            if (pd.pd_title != "")
            {
                lblTitle.Text = pd.pd_title;
            }
            lblVersion.Text = "Version: " + pd.pd_version;
        }

        public void SetLicense(Lisense lc)
        {
            // Fields are joined as they are, so a null or empty field leaves only its caption. The
            // label is 110 pixels tall and does not scroll.
            lblLicense.Text = "Product: " + lc.Product + "\r\n"
                + "Plan: " + lc.Plan + "\r\n"
                + "Licensed to: " + lc.email_id + "\r\n"
                + "Serial number: " + lc.serial_no + "\r\n"
                + "Start date: " + lc.start_date + "\r\n"
                + "Expiry date: " + lc.expire_date + "\r\n"
                + "Status: " + lc.STATUS;
        }

        /// <summary>
        /// "" is the licensed state; "x" and the initial "Evaluation" are unlicensed.
        /// </summary>
        public void SetLicenseState(string state)
        {
            // A null state also shows as unlicensed, because only the exact empty string matches.
            lblState.Text = "Licence state: " + (state == "" ? "Licensed" : "Unlicensed (evaluation)");
        }

        private void OnBtnClose(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
