/*
 * Dialog with a single payment date picker, which starts on the current date as a DateTimePicker
 * does by default. OK and Cancel close the dialog through their DialogResult, and the caller then
 * reads dtpPaymentDate.
 */
using System;
using System.Windows.Forms;

namespace Commission_Calculator.Calculations
{
    /// <summary>
    /// Asks for the date of the bills and timecards that pay a calculation.
    /// </summary>
    public class PostCalculationForm : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraEditors.LabelControl lblPaymentDate;
        internal DateTimePicker dtpPaymentDate;
        private DevExpress.XtraEditors.SimpleButton cmdOK;
        private DevExpress.XtraEditors.SimpleButton cmdCancel;

        public PostCalculationForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lblPaymentDate = new DevExpress.XtraEditors.LabelControl();
            dtpPaymentDate = new DateTimePicker();
            cmdOK = new DevExpress.XtraEditors.SimpleButton();
            cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            SuspendLayout();
            // 
            // lblPaymentDate
            // 
            lblPaymentDate.Location = new System.Drawing.Point(12, 15);
            lblPaymentDate.Name = "lblPaymentDate";
            lblPaymentDate.Text = "Payment date:";
            // 
            // dtpPaymentDate
            // 
            dtpPaymentDate.Format = DateTimePickerFormat.Short;
            dtpPaymentDate.Location = new System.Drawing.Point(110, 12);
            dtpPaymentDate.Name = "dtpPaymentDate";
            dtpPaymentDate.Size = new System.Drawing.Size(120, 20);
            dtpPaymentDate.TabIndex = 0;
            // 
            // cmdOK
            // 
            cmdOK.DialogResult = DialogResult.OK;
            cmdOK.Location = new System.Drawing.Point(54, 50);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new System.Drawing.Size(85, 23);
            cmdOK.TabIndex = 1;
            cmdOK.Text = "Post";
            // 
            // cmdCancel
            // 
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.Location = new System.Drawing.Point(145, 50);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new System.Drawing.Size(85, 23);
            cmdCancel.TabIndex = 2;
            cmdCancel.Text = "Cancel";
            // 
            // PostCalculationForm
            // 
            AcceptButton = cmdOK;
            CancelButton = cmdCancel;
            ClientSize = new System.Drawing.Size(244, 85);
            Controls.Add(cmdCancel);
            Controls.Add(cmdOK);
            Controls.Add(dtpPaymentDate);
            Controls.Add(lblPaymentDate);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PostCalculationForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Post Calculation";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
