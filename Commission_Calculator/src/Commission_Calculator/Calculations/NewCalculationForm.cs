/*
 * Dialog for a new calculation's inputs. The date range defaults to the whole previous month, and
 * the sales person boxes are enabled only while the filter box is ticked. The dialog closes with
 * OK only when the end date is not before the start date. The caller reads the entered values
 * straight from the internal controls after ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Helpers;

namespace Commission_Calculator.Calculations
{
    /// <summary>
    /// Asks for a new calculation's description, date range and optional sales person range.
    /// </summary>
    public class NewCalculationForm : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraEditors.LabelControl lblDescription;
        private DevExpress.XtraEditors.LabelControl lblDateFrom;
        private DevExpress.XtraEditors.LabelControl lblDateTo;
        private DevExpress.XtraEditors.LabelControl lblSalesPersonFrom;
        private DevExpress.XtraEditors.LabelControl lblSalesPersonTo;
        internal TextBox txtDescription;
        internal DateTimePicker dtpDateFrom;
        internal DateTimePicker dtpDateTo;
        internal CheckBox chkFilterBySalesPerson;
        internal ComboBox cboSalesPersonFrom;
        internal ComboBox cboSalesPersonTo;
        internal DevExpress.XtraEditors.SimpleButton cmdOK;
        private DevExpress.XtraEditors.SimpleButton cmdCancel;

        public NewCalculationForm(List<string> salesPersonExternalIds)
        {
            InitializeComponent();
            cboSalesPersonFrom.Items.AddRange(salesPersonExternalIds.ToArray());
            cboSalesPersonTo.Items.AddRange(salesPersonExternalIds.ToArray());
            // Opened on any day of a month, From becomes the 1st of the month before, and To that
            // month's last day, found as one month later minus a day.
            DateTime month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            dtpDateFrom.Value = month;
            dtpDateTo.Value = month.AddMonths(1).AddDays(-1);
        }

        private void chkFilterBySalesPerson_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the boxes keeps their text; the caller uses it only when the filter is
            // ticked.
            cboSalesPersonFrom.Enabled = cboSalesPersonTo.Enabled = chkFilterBySalesPerson.Checked;
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            // Only the date parts are compared, and equal dates are allowed.
            if (dtpDateTo.Value.Date < dtpDateFrom.Value.Date)
            {
                Feedback.UIMessage("The date to cannot be before the date from.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // DialogResult is set here rather than on the button, so a failed check keeps the
            // dialog open.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            lblDescription = new DevExpress.XtraEditors.LabelControl();
            lblDateFrom = new DevExpress.XtraEditors.LabelControl();
            lblDateTo = new DevExpress.XtraEditors.LabelControl();
            lblSalesPersonFrom = new DevExpress.XtraEditors.LabelControl();
            lblSalesPersonTo = new DevExpress.XtraEditors.LabelControl();
            txtDescription = new TextBox();
            dtpDateFrom = new DateTimePicker();
            dtpDateTo = new DateTimePicker();
            chkFilterBySalesPerson = new CheckBox();
            cboSalesPersonFrom = new ComboBox();
            cboSalesPersonTo = new ComboBox();
            cmdOK = new DevExpress.XtraEditors.SimpleButton();
            cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            SuspendLayout();
            // 
            // lblDescription
            // 
            lblDescription.Location = new System.Drawing.Point(12, 15);
            lblDescription.Name = "lblDescription";
            lblDescription.Text = "Description:";
            // 
            // txtDescription
            // 
            txtDescription.Location = new System.Drawing.Point(140, 12);
            txtDescription.MaxLength = 250;
            txtDescription.Name = "txtDescription";
            txtDescription.Size = new System.Drawing.Size(260, 20);
            txtDescription.TabIndex = 0;
            // 
            // lblDateFrom
            // 
            lblDateFrom.Location = new System.Drawing.Point(12, 45);
            lblDateFrom.Name = "lblDateFrom";
            lblDateFrom.Text = "Date from:";
            // 
            // dtpDateFrom
            // 
            dtpDateFrom.Format = DateTimePickerFormat.Short;
            dtpDateFrom.Location = new System.Drawing.Point(140, 42);
            dtpDateFrom.Name = "dtpDateFrom";
            dtpDateFrom.Size = new System.Drawing.Size(120, 20);
            dtpDateFrom.TabIndex = 1;
            // 
            // lblDateTo
            // 
            lblDateTo.Location = new System.Drawing.Point(12, 75);
            lblDateTo.Name = "lblDateTo";
            lblDateTo.Text = "Date to:";
            // 
            // dtpDateTo
            // 
            dtpDateTo.Format = DateTimePickerFormat.Short;
            dtpDateTo.Location = new System.Drawing.Point(140, 72);
            dtpDateTo.Name = "dtpDateTo";
            dtpDateTo.Size = new System.Drawing.Size(120, 20);
            dtpDateTo.TabIndex = 2;
            // 
            // chkFilterBySalesPerson
            // 
            chkFilterBySalesPerson.AutoSize = true;
            chkFilterBySalesPerson.Location = new System.Drawing.Point(12, 104);
            chkFilterBySalesPerson.Name = "chkFilterBySalesPerson";
            chkFilterBySalesPerson.TabIndex = 3;
            chkFilterBySalesPerson.Text = "Only these sales persons";
            chkFilterBySalesPerson.CheckedChanged += chkFilterBySalesPerson_CheckedChanged;
            // 
            // lblSalesPersonFrom
            // 
            lblSalesPersonFrom.Location = new System.Drawing.Point(12, 135);
            lblSalesPersonFrom.Name = "lblSalesPersonFrom";
            lblSalesPersonFrom.Text = "Sales person from:";
            // 
            // cboSalesPersonFrom
            // 
            cboSalesPersonFrom.Enabled = false;
            cboSalesPersonFrom.Location = new System.Drawing.Point(140, 132);
            cboSalesPersonFrom.Name = "cboSalesPersonFrom";
            cboSalesPersonFrom.Size = new System.Drawing.Size(160, 21);
            cboSalesPersonFrom.TabIndex = 4;
            // 
            // lblSalesPersonTo
            // 
            lblSalesPersonTo.Location = new System.Drawing.Point(12, 165);
            lblSalesPersonTo.Name = "lblSalesPersonTo";
            lblSalesPersonTo.Text = "Sales person to:";
            // 
            // cboSalesPersonTo
            // 
            cboSalesPersonTo.Enabled = false;
            cboSalesPersonTo.Location = new System.Drawing.Point(140, 162);
            cboSalesPersonTo.Name = "cboSalesPersonTo";
            cboSalesPersonTo.Size = new System.Drawing.Size(160, 21);
            cboSalesPersonTo.TabIndex = 5;
            // 
            // cmdOK
            // 
            cmdOK.Location = new System.Drawing.Point(224, 200);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new System.Drawing.Size(85, 23);
            cmdOK.TabIndex = 6;
            cmdOK.Text = "Calculate";
            cmdOK.Click += cmdOK_Click;
            // 
            // cmdCancel
            // 
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.Location = new System.Drawing.Point(315, 200);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new System.Drawing.Size(85, 23);
            cmdCancel.TabIndex = 7;
            cmdCancel.Text = "Cancel";
            // 
            // NewCalculationForm
            // 
            AcceptButton = cmdOK;
            CancelButton = cmdCancel;
            ClientSize = new System.Drawing.Size(412, 235);
            Controls.Add(cmdCancel);
            Controls.Add(cmdOK);
            Controls.Add(cboSalesPersonTo);
            Controls.Add(lblSalesPersonTo);
            Controls.Add(cboSalesPersonFrom);
            Controls.Add(lblSalesPersonFrom);
            Controls.Add(chkFilterBySalesPerson);
            Controls.Add(dtpDateTo);
            Controls.Add(lblDateTo);
            Controls.Add(dtpDateFrom);
            Controls.Add(lblDateFrom);
            Controls.Add(txtDescription);
            Controls.Add(lblDescription);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NewCalculationForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "New Calculation";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
