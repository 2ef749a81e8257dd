/*
 * Collects a licence key in a modal dialog. On load, the title is taken from pd when it is set.
 * Activate accepts only a non-blank, trimmed key and closes with OK; Cancel clears the key and
 * closes with Cancel.
 */
using System;
using System.Windows.Forms;
using valbeRix.Properties;

namespace valbeRix
{
    /// <summary>
    /// Takes the licence key the user types. It checks nothing itself: when it closes with
    /// DialogResult.OK, LicenseKey holds the key and the main form's close handler stores it and
    /// runs the licence check again.
    /// </summary>
    public class ActivateSoftware : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblKey;
        private System.Windows.Forms.TextBox txtKey;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnActivate;
        private System.Windows.Forms.Button btnCancel;

        public Product pd { get; set; }
        /// <summary>
        /// This form only reads pd and never reads lc.
        /// </summary>
        public Lisense lc { get; set; }
        /// <summary>
        /// The key typed by the user; "" unless the dialog closed with DialogResult.OK.
        /// </summary>
        public string LicenseKey { get; private set; } = "";

        public ActivateSoftware()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblKey = new System.Windows.Forms.Label();
            this.txtKey = new System.Windows.Forms.TextBox();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnActivate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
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
            this.pnlTitle.Size = new System.Drawing.Size(460, 45);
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
            // lblKey
            // 
            this.lblKey.AutoSize = true;
            this.lblKey.Location = new System.Drawing.Point(12, 57);
            this.lblKey.Name = "lblKey";
            this.lblKey.TabIndex = 1;
            this.lblKey.Text = "Enter your licence key:";
            // 
            // txtKey
            // 
            this.txtKey.Location = new System.Drawing.Point(12, 77);
            this.txtKey.Multiline = true;
            this.txtKey.Name = "txtKey";
            this.txtKey.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtKey.Size = new System.Drawing.Size(436, 70);
            this.txtKey.TabIndex = 2;
            // 
            // pnlButtons
            // 
            this.pnlButtons.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(112)))), ((int)(((byte)(186)))));
            this.pnlButtons.Controls.Add(this.btnActivate);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(460, 42);
            this.pnlButtons.TabIndex = 3;
            // 
            // btnActivate
            // 
            this.btnActivate.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnActivate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnActivate.ForeColor = System.Drawing.Color.White;
            this.btnActivate.Location = new System.Drawing.Point(232, 6);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(105, 30);
            this.btnActivate.TabIndex = 0;
            this.btnActivate.Text = "Activate";
            this.btnActivate.UseVisualStyleBackColor = true;
            this.btnActivate.Click += new System.EventHandler(this.OnBtnActivate);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Location = new System.Drawing.Point(343, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(105, 30);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnBtnCancel);
            // 
            // ActivateSoftware
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(460, 200);
            this.Controls.Add(this.txtKey);
            this.Controls.Add(this.lblKey);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlTitle);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ActivateSoftware";
            this.ShowInTaskbar = false;
            this.Text = "Activate Software";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            // Otherwise the title keeps its resource text.
            if (pd != null && pd.pd_title != "")
            {
                lblTitle.Text = pd.pd_title;
            }
        }

        private void OnBtnActivate(object sender, EventArgs e)
        {
            // Because the text is trimmed, a key of only spaces or line breaks counts as empty and
            // the dialog stays open.
            string key = txtKey.Text.Trim();
            if (key == "")
            {
                MessageBox.Show("Please enter a licence key.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtKey.Focus();
                return;
            }
            LicenseKey = key;
            // Setting DialogResult on a modal form closes it.
            this.DialogResult = DialogResult.OK;
        }

        private void OnBtnCancel(object sender, EventArgs e)
        {
            LicenseKey = "";
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
