/*
 * Shows a message and a percentage in a fixed window with no control box, so the user cannot close
 * it; the owner sets both texts and closes it.
 */
using System.Windows.Forms;

namespace valbeRix
{
    /// <summary>
    /// A small progress window: a message and a percentage, each set as text.
    /// </summary>
    public class AlertForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Label lblPercent;
        private string progressPercent = "";

        public string Message
        {
            get { return lblMessage.Text; }
            set { lblMessage.Text = value; }
        }

        public string ProgressPercent
        {
            get { return progressPercent; }
            set
            {
                progressPercent = value;
                // The raw value is stored and the label adds "%"; for example, "40" shows as
                // "40%".
                lblPercent.Text = value + "%";
            }
        }

        public AlertForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblPercent = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 15);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(296, 20);
            this.lblMessage.TabIndex = 0;
            // 
            // lblPercent
            // 
            this.lblPercent.Location = new System.Drawing.Point(12, 40);
            this.lblPercent.Name = "lblPercent";
            this.lblPercent.Size = new System.Drawing.Size(296, 20);
            this.lblPercent.TabIndex = 1;
            // 
            // AlertForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(320, 75);
            this.ControlBox = false;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblPercent);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "AlertForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Please wait";
            this.ResumeLayout(false);
        }
    }
}
