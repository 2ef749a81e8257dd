/*
 * Fills its title and state labels at Load from pd and SoftwareAs, so both must be set before the
 * form is shown. Setting them later changes nothing on screen. The review box is a multiline field
 * with a vertical scroll bar.
 */
using System;
using System.Windows.Forms;
using valbeRix.Properties;

namespace valbeRix
{
    /// <summary>
    /// Shows the product and the licence state, with a box for a review. It sends nothing.
    /// </summary>
    public class ReviewForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.Label lblReview;
        private System.Windows.Forms.TextBox txtReview;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnClose;

        public Product pd { get; set; }
        public Lisense lc { get; set; }
        public string SoftwareAs { get; set; }

        public ReviewForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblState = new System.Windows.Forms.Label();
            this.lblReview = new System.Windows.Forms.Label();
            this.txtReview = new System.Windows.Forms.TextBox();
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
            // lblState
            // 
            this.lblState.Location = new System.Drawing.Point(12, 57);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(396, 20);
            this.lblState.TabIndex = 1;
            this.lblState.Text = "Licence state: ";
            // 
            // lblReview
            // 
            this.lblReview.AutoSize = true;
            this.lblReview.Location = new System.Drawing.Point(12, 82);
            this.lblReview.Name = "lblReview";
            this.lblReview.TabIndex = 2;
            this.lblReview.Text = "Your review:";
            // 
            // txtReview
            // 
            this.txtReview.Location = new System.Drawing.Point(12, 102);
            this.txtReview.Multiline = true;
            this.txtReview.Name = "txtReview";
            this.txtReview.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtReview.Size = new System.Drawing.Size(396, 110);
            this.txtReview.TabIndex = 3;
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
            // ReviewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(420, 270);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.lblReview);
            this.Controls.Add(this.txtReview);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlTitle);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReviewForm";
            this.ShowInTaskbar = false;
            this.Text = "Write a Review";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// SoftwareAs "" is the licensed state; "x" and the initial "Evaluation" are unlicensed.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            // A null pd or an empty pd_title keeps the resource title set in InitializeComponent.
            if (pd != null && pd.pd_title != "")
            {
                lblTitle.Text = pd.pd_title;
            }
            // A SoftwareAs that was never set is null and so shows as unlicensed.
            lblState.Text = "Licence state: " + (SoftwareAs == "" ? "Licensed" : "Unlicensed (evaluation)");
        }

        private void OnBtnClose(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
