/*
 * Dialog that shows a licence's details and activates it with a typed code. The caller must set
 * License before showing the dialog, because the Load handler reads it. A blank or rejected code
 * shows a message and keeps the form open.
 */
using System;
using System.Windows.Forms;
using Helpers;

namespace Commission_Calculator.License
{
    /// <summary>
    /// Shows the licence it is given and takes an activation code; OK only when the code gives a licence.
    /// </summary>
    public class LicenseForm : DevExpress.XtraEditors.XtraForm
    {
        internal DevExpress.XtraEditors.LabelControl lblLicense;
        private DevExpress.XtraEditors.LabelControl lblActivationCode;
        internal TextBox txtActivationCode;
        internal DevExpress.XtraEditors.SimpleButton cmdOK;
        private DevExpress.XtraEditors.SimpleButton cmdCancel;

        public LicenseForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be set before the form loads; if it is null, the Load handler throws.
        /// </summary>
        public ZENVIVO.Licensing.License License { get; set; }

        private void LicenseForm_Load(object sender, EventArgs e)
        {
            // The expiration date is nullable; without one, that line ends after its label.
            lblLicense.Text = $"Licensed to: {License.GetComponentValue("LicensedTo")}\r\n" +
                              $"Status: {License.Status}\r\n" +
                              $"Version: {License.GetComponentValue("Version")}\r\n" +
                              $"Edition: {License.GetComponentValue("Edition")}\r\n" +
                              $"Sales persons: {License.GetComponentValue("SalesPersons")}\r\n" +
                              $"Expiration date: {License.GetExpirationDate()?.ToShortDateString()}";
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            // Trimmed, so a code of only spaces or line breaks counts as empty. The box is
            // multiline, so line breaks inside a pasted code are kept.
            string code = txtActivationCode.Text.Trim();
            if (code.Length == 0)
            {
                Feedback.UIMessage("Please enter the activation code.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // A rejected code keeps the form open so that another code can be tried.
            if (!License.Activate(code))
            {
                Feedback.UIMessage("The activation code is invalid. Please contact your business partner for a new license.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // A modal form closed this way returns Cancel to its caller.
            Close();
        }

        private void InitializeComponent()
        {
            lblLicense = new DevExpress.XtraEditors.LabelControl();
            lblActivationCode = new DevExpress.XtraEditors.LabelControl();
            txtActivationCode = new TextBox();
            cmdOK = new DevExpress.XtraEditors.SimpleButton();
            cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            SuspendLayout();
            // 
            // lblLicense
            // 
            lblLicense.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            lblLicense.Location = new System.Drawing.Point(12, 12);
            lblLicense.Name = "lblLicense";
            lblLicense.Size = new System.Drawing.Size(420, 100);
            // 
            // lblActivationCode
            // 
            lblActivationCode.Location = new System.Drawing.Point(12, 122);
            lblActivationCode.Name = "lblActivationCode";
            lblActivationCode.Text = "Activation code:";
            // 
            // txtActivationCode
            // 
            txtActivationCode.Location = new System.Drawing.Point(12, 142);
            txtActivationCode.Multiline = true;
            txtActivationCode.Name = "txtActivationCode";
            txtActivationCode.Size = new System.Drawing.Size(420, 60);
            txtActivationCode.TabIndex = 0;
            // 
            // cmdOK
            // 
            cmdOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdOK.Location = new System.Drawing.Point(256, 214);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new System.Drawing.Size(85, 23);
            cmdOK.TabIndex = 1;
            cmdOK.Text = "Activate";
            cmdOK.Click += cmdOK_Click;
            // 
            // cmdCancel
            // 
            cmdCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdCancel.Location = new System.Drawing.Point(347, 214);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new System.Drawing.Size(85, 23);
            cmdCancel.TabIndex = 2;
            cmdCancel.Text = "Close";
            cmdCancel.Click += cmdCancel_Click;
            // 
            // LicenseForm
            // 
            CancelButton = cmdCancel;
            ClientSize = new System.Drawing.Size(444, 249);
            Controls.Add(cmdCancel);
            Controls.Add(cmdOK);
            Controls.Add(txtActivationCode);
            Controls.Add(lblActivationCode);
            Controls.Add(lblLicense);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LicenseForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "License";
            Load += LicenseForm_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
