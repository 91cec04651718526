/*
 * Lets the user edit the application's single Options record. On load it opens a database context,
 * takes the first Options row or adds a new one, and fills eight drop-downs from enum descriptions
 * plus text and spin boxes. OK copies every control back into the entity and saves through the
 * same context. On every close, Options changes that were not saved are rolled back, so a row
 * added on load is written only if OK succeeds.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DataAccess;
using Helpers;
using Model.Setup;

namespace Commission_Calculator.Setup
{
    /// <summary>
    /// Edits the one Options row, and creates it when there is none.
    /// </summary>
    public class OptionsForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Created on Load and kept until the form closes; the save in OK and the rollback on close
        /// both need the same context that tracks _options.
        /// </summary>
        private CCContext _context;
        /// <summary>
        /// Either the loaded row or a new one already added to _context.
        /// </summary>
        private Options _options;

        private TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl lblCommissionBase;
        private DevExpress.XtraEditors.LabelControl lblCommissionPaidOn;
        private DevExpress.XtraEditors.LabelControl lblRateTableRangeType;
        private DevExpress.XtraEditors.LabelControl lblRateTableRangeBase;
        private DevExpress.XtraEditors.LabelControl lblRateApplyTo;
        private DevExpress.XtraEditors.LabelControl lblSalesSplitPriority;
        private DevExpress.XtraEditors.LabelControl lblDefaultPaymentMethod;
        private DevExpress.XtraEditors.LabelControl lblRulesMatchingMethod;
        private DevExpress.XtraEditors.LabelControl lblDefaultLiabilityAccount;
        private DevExpress.XtraEditors.LabelControl lblDefaultEarningCode;
        private DevExpress.XtraEditors.LabelControl lblBillPrefix;
        private DevExpress.XtraEditors.LabelControl lblBillNextNumber;
        private DevExpress.XtraEditors.LabelControl lblBillNumericLength;
        internal ComboBox cboCommissionBase;
        internal ComboBox cboCommissionPaidOn;
        internal ComboBox cboRateTableRangeType;
        internal ComboBox cboRateTableRangeBase;
        internal ComboBox cboRateApplyTo;
        internal ComboBox cboSalesSplitPriority;
        internal ComboBox cboDefaultPaymentMethod;
        internal ComboBox cboRulesMatchingMethod;
        internal TextBox txtDefaultLiabilityAccount;
        internal TextBox txtDefaultEarningCode;
        internal TextBox txtBillPrefix;
        internal NumericUpDown numBillNextNumber;
        internal NumericUpDown numBillNumericLength;
        internal DevExpress.XtraEditors.SimpleButton cmdOK;
        private DevExpress.XtraEditors.SimpleButton cmdCancel;

        public OptionsForm()
        {
            InitializeComponent();
        }

        private void OptionsForm_Load(object sender, EventArgs e)
        {
            try
            {
                _context = Factory.GetDbContext();
                // Only the first row is used; any further rows are neither shown nor changed.
                _options = _context.Options.FirstOrDefault();
                if (_options == null)
                {
                    _options = new Options();
                    // Added now so that the SaveChanges in OK inserts it, while Cancel leaves it
                    // to the rollback on close.
                    _context.Options.Add(_options);
                }

                ShowEnum(cboCommissionBase, typeof(CommissionBaseEnum), _options.CommissionBase);
                ShowEnum(cboCommissionPaidOn, typeof(CommissionPaidOnEnum), _options.CommissionPaidOn);
                ShowEnum(cboRateTableRangeType, typeof(RateTableRangeTypeEnum), _options.RateTableRangeType);
                ShowEnum(cboRateTableRangeBase, typeof(RateTableRangeBaseEnum), _options.RateTableRangeBase);
                ShowEnum(cboRateApplyTo, typeof(RateApplyToEnum), _options.RateApplyTo);
                ShowEnum(cboSalesSplitPriority, typeof(SalesSplitPriorityEnum), _options.SalesSplitPriority);
                ShowEnum(cboDefaultPaymentMethod, typeof(PaymentMethodEnum), _options.DefaultPaymentMethod);
                ShowEnum(cboRulesMatchingMethod, typeof(RulesMatchingMethodEnum), _options.RulesMatchingMethod);
                txtDefaultLiabilityAccount.Text = _options.DefaultLiabilityAccount;
                txtDefaultEarningCode.Text = _options.DefaultEarningCode;
                txtBillPrefix.Text = _options.BillPrefix;
                // The Value setter throws if the stored number lies outside the control's range (1
                // to Int32.MaxValue here, 1 to 20 for the length), which lands in the catch below
                // and closes the form.
                numBillNextNumber.Value = _options.BillNextNumber;
                numBillNumericLength.Value = _options.BillNumericLength;
            }
            catch (Exception ex)
            {
                // Closing on any failure keeps OK from running against a missing context or
                // entity.
                ex.ReportErrors();
                Close();
            }
        }

        /// <summary>
        /// Lists the enum's values by their descriptions and selects the value.
        /// </summary>
        private static void ShowEnum(ComboBox combo, Type enumType, object value)
        {
            // The members are set before DataSource, so the list binds showing each description
            // with its enum value behind it, and SelectedValue is then matched against that Value
            // member.
            combo.DisplayMember = "Name";
            combo.ValueMember = "Value";
            combo.DataSource = enumType.GetDescriptionsAndValues();
            combo.SelectedValue = value;
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Each cast unboxes the selected enum value; a combo with no selection yields
                // null, the cast throws, and the catch keeps the form open.
                _options.CommissionBase = (CommissionBaseEnum)cboCommissionBase.SelectedValue;
                _options.CommissionPaidOn = (CommissionPaidOnEnum)cboCommissionPaidOn.SelectedValue;
                _options.RateTableRangeType = (RateTableRangeTypeEnum)cboRateTableRangeType.SelectedValue;
                _options.RateTableRangeBase = (RateTableRangeBaseEnum)cboRateTableRangeBase.SelectedValue;
                _options.RateApplyTo = (RateApplyToEnum)cboRateApplyTo.SelectedValue;
                _options.SalesSplitPriority = (SalesSplitPriorityEnum)cboSalesSplitPriority.SelectedValue;
                _options.DefaultPaymentMethod = (PaymentMethodEnum)cboDefaultPaymentMethod.SelectedValue;
                _options.RulesMatchingMethod = (RulesMatchingMethodEnum)cboRulesMatchingMethod.SelectedValue;
                _options.DefaultLiabilityAccount = txtDefaultLiabilityAccount.Text;
                _options.DefaultEarningCode = txtDefaultEarningCode.Text;
                _options.BillPrefix = txtBillPrefix.Text;
                // The spin boxes allow at most Int32.MaxValue, so the decimal always fits in an
                // int.
                _options.BillNextNumber = (int)numBillNextNumber.Value;
                _options.BillNumericLength = (int)numBillNumericLength.Value;

                // One call inserts the new row or updates the loaded one; Close runs only after it
                // succeeds.
                _context.SaveChanges();
                Close();
            }
            catch (Exception ex)
            {
                // On failure the form stays open with the user's entries kept, so they can correct
                // them and press OK again.
                ex.ReportErrors();
            }
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs on every way out: OK after saving, Cancel, the close box or a failed Load; _context
        /// is null only when GetDbContext threw.
        /// </summary>
        private void OptionsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Edits that were not saved are dropped, a new row too.
            _context?.RollBack<Options>();
            this.DisposeForm();
        }

        /// <summary>
        /// Places thirteen label and editor pairs in a two-column table and wires the events;
        /// AcceptButton and CancelButton map Enter and Esc to OK and Cancel, and the spin ranges
        /// set here bound the numbers loaded and saved.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            lblCommissionBase = new DevExpress.XtraEditors.LabelControl();
            lblCommissionPaidOn = new DevExpress.XtraEditors.LabelControl();
            lblRateTableRangeType = new DevExpress.XtraEditors.LabelControl();
            lblRateTableRangeBase = new DevExpress.XtraEditors.LabelControl();
            lblRateApplyTo = new DevExpress.XtraEditors.LabelControl();
            lblSalesSplitPriority = new DevExpress.XtraEditors.LabelControl();
            lblDefaultPaymentMethod = new DevExpress.XtraEditors.LabelControl();
            lblRulesMatchingMethod = new DevExpress.XtraEditors.LabelControl();
            lblDefaultLiabilityAccount = new DevExpress.XtraEditors.LabelControl();
            lblDefaultEarningCode = new DevExpress.XtraEditors.LabelControl();
            lblBillPrefix = new DevExpress.XtraEditors.LabelControl();
            lblBillNextNumber = new DevExpress.XtraEditors.LabelControl();
            lblBillNumericLength = new DevExpress.XtraEditors.LabelControl();
            cboCommissionBase = new ComboBox();
            cboCommissionPaidOn = new ComboBox();
            cboRateTableRangeType = new ComboBox();
            cboRateTableRangeBase = new ComboBox();
            cboRateApplyTo = new ComboBox();
            cboSalesSplitPriority = new ComboBox();
            cboDefaultPaymentMethod = new ComboBox();
            cboRulesMatchingMethod = new ComboBox();
            txtDefaultLiabilityAccount = new TextBox();
            txtDefaultEarningCode = new TextBox();
            txtBillPrefix = new TextBox();
            numBillNextNumber = new NumericUpDown();
            numBillNumericLength = new NumericUpDown();
            cmdOK = new DevExpress.XtraEditors.SimpleButton();
            cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)numBillNextNumber).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numBillNumericLength).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(lblCommissionBase, 0, 0);
            tableLayoutPanel1.Controls.Add(cboCommissionBase, 1, 0);
            tableLayoutPanel1.Controls.Add(lblCommissionPaidOn, 0, 1);
            tableLayoutPanel1.Controls.Add(cboCommissionPaidOn, 1, 1);
            tableLayoutPanel1.Controls.Add(lblRateTableRangeType, 0, 2);
            tableLayoutPanel1.Controls.Add(cboRateTableRangeType, 1, 2);
            tableLayoutPanel1.Controls.Add(lblRateTableRangeBase, 0, 3);
            tableLayoutPanel1.Controls.Add(cboRateTableRangeBase, 1, 3);
            tableLayoutPanel1.Controls.Add(lblRateApplyTo, 0, 4);
            tableLayoutPanel1.Controls.Add(cboRateApplyTo, 1, 4);
            tableLayoutPanel1.Controls.Add(lblSalesSplitPriority, 0, 5);
            tableLayoutPanel1.Controls.Add(cboSalesSplitPriority, 1, 5);
            tableLayoutPanel1.Controls.Add(lblDefaultPaymentMethod, 0, 6);
            tableLayoutPanel1.Controls.Add(cboDefaultPaymentMethod, 1, 6);
            tableLayoutPanel1.Controls.Add(lblRulesMatchingMethod, 0, 7);
            tableLayoutPanel1.Controls.Add(cboRulesMatchingMethod, 1, 7);
            tableLayoutPanel1.Controls.Add(lblDefaultLiabilityAccount, 0, 8);
            tableLayoutPanel1.Controls.Add(txtDefaultLiabilityAccount, 1, 8);
            tableLayoutPanel1.Controls.Add(lblDefaultEarningCode, 0, 9);
            tableLayoutPanel1.Controls.Add(txtDefaultEarningCode, 1, 9);
            tableLayoutPanel1.Controls.Add(lblBillPrefix, 0, 10);
            tableLayoutPanel1.Controls.Add(txtBillPrefix, 1, 10);
            tableLayoutPanel1.Controls.Add(lblBillNextNumber, 0, 11);
            tableLayoutPanel1.Controls.Add(numBillNextNumber, 1, 11);
            tableLayoutPanel1.Controls.Add(lblBillNumericLength, 0, 12);
            tableLayoutPanel1.Controls.Add(numBillNumericLength, 1, 12);
            tableLayoutPanel1.Location = new System.Drawing.Point(12, 12);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 13;
            tableLayoutPanel1.Size = new System.Drawing.Size(460, 377);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lblCommissionBase
            // 
            lblCommissionBase.Name = "lblCommissionBase";
            lblCommissionBase.Text = "Commission base:";
            // 
            // cboCommissionBase
            // 
            cboCommissionBase.Dock = DockStyle.Fill;
            cboCommissionBase.Name = "cboCommissionBase";
            cboCommissionBase.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // lblCommissionPaidOn
            // 
            lblCommissionPaidOn.Name = "lblCommissionPaidOn";
            lblCommissionPaidOn.Text = "Commission paid on:";
            // 
            // cboCommissionPaidOn
            // 
            cboCommissionPaidOn.Dock = DockStyle.Fill;
            cboCommissionPaidOn.Name = "cboCommissionPaidOn";
            cboCommissionPaidOn.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // lblRateTableRangeType
            // 
            lblRateTableRangeType.Name = "lblRateTableRangeType";
            lblRateTableRangeType.Text = "Rate table ranges:";
            // 
            // cboRateTableRangeType
            // 
            cboRateTableRangeType.Dock = DockStyle.Fill;
            cboRateTableRangeType.Name = "cboRateTableRangeType";
            cboRateTableRangeType.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // lblRateTableRangeBase
            // 
            lblRateTableRangeBase.Name = "lblRateTableRangeBase";
            lblRateTableRangeBase.Text = "Rate table ranges based on:";
            // 
            // cboRateTableRangeBase
            // 
            cboRateTableRangeBase.Dock = DockStyle.Fill;
            cboRateTableRangeBase.Name = "cboRateTableRangeBase";
            cboRateTableRangeBase.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // lblRateApplyTo
            // 
            lblRateApplyTo.Name = "lblRateApplyTo";
            lblRateApplyTo.Text = "Rates apply to:";
            // 
            // cboRateApplyTo
            // 
            cboRateApplyTo.Dock = DockStyle.Fill;
            cboRateApplyTo.Name = "cboRateApplyTo";
            cboRateApplyTo.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // lblSalesSplitPriority
            // 
            lblSalesSplitPriority.Name = "lblSalesSplitPriority";
            lblSalesSplitPriority.Text = "Sales split priority:";
            // 
            // cboSalesSplitPriority
            // 
            cboSalesSplitPriority.Dock = DockStyle.Fill;
            cboSalesSplitPriority.Name = "cboSalesSplitPriority";
            cboSalesSplitPriority.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // lblDefaultPaymentMethod
            // 
            lblDefaultPaymentMethod.Name = "lblDefaultPaymentMethod";
            lblDefaultPaymentMethod.Text = "Default payment method:";
            // 
            // cboDefaultPaymentMethod
            // 
            cboDefaultPaymentMethod.Dock = DockStyle.Fill;
            cboDefaultPaymentMethod.Name = "cboDefaultPaymentMethod";
            cboDefaultPaymentMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // lblRulesMatchingMethod
            // 
            lblRulesMatchingMethod.Name = "lblRulesMatchingMethod";
            lblRulesMatchingMethod.Text = "Smart rules matching:";
            // 
            // cboRulesMatchingMethod
            // 
            cboRulesMatchingMethod.Dock = DockStyle.Fill;
            cboRulesMatchingMethod.Name = "cboRulesMatchingMethod";
            cboRulesMatchingMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // lblDefaultLiabilityAccount
            // 
            lblDefaultLiabilityAccount.Name = "lblDefaultLiabilityAccount";
            lblDefaultLiabilityAccount.Text = "Default liability account:";
            // 
            // txtDefaultLiabilityAccount
            // 
            txtDefaultLiabilityAccount.Dock = DockStyle.Fill;
            txtDefaultLiabilityAccount.Name = "txtDefaultLiabilityAccount";
            // 
            // lblDefaultEarningCode
            // 
            lblDefaultEarningCode.Name = "lblDefaultEarningCode";
            lblDefaultEarningCode.Text = "Default earning code:";
            // 
            // txtDefaultEarningCode
            // 
            txtDefaultEarningCode.Dock = DockStyle.Fill;
            txtDefaultEarningCode.Name = "txtDefaultEarningCode";
            // 
            // lblBillPrefix
            // 
            lblBillPrefix.Name = "lblBillPrefix";
            lblBillPrefix.Text = "Bill prefix:";
            // 
            // txtBillPrefix
            // 
            txtBillPrefix.Dock = DockStyle.Fill;
            txtBillPrefix.Name = "txtBillPrefix";
            // 
            // lblBillNextNumber
            // 
            lblBillNextNumber.Name = "lblBillNextNumber";
            lblBillNextNumber.Text = "Bill next number:";
            // 
            // numBillNextNumber
            // 
            numBillNextNumber.Dock = DockStyle.Fill;
            numBillNextNumber.Name = "numBillNextNumber";
            // 
            // lblBillNumericLength
            // 
            lblBillNumericLength.Name = "lblBillNumericLength";
            lblBillNumericLength.Text = "Bill numeric length:";
            // 
            // numBillNumericLength
            // 
            numBillNumericLength.Dock = DockStyle.Fill;
            numBillNumericLength.Name = "numBillNumericLength";
            numBillNextNumber.Minimum = 1;
            numBillNextNumber.Maximum = 2147483647;
            numBillNumericLength.Minimum = 1;
            numBillNumericLength.Maximum = 20;
            // 
            // cmdOK
            // 
            cmdOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdOK.Location = new System.Drawing.Point(296, 399);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new System.Drawing.Size(85, 23);
            cmdOK.TabIndex = 1;
            cmdOK.Text = "OK";
            cmdOK.Click += cmdOK_Click;
            // 
            // cmdCancel
            // 
            cmdCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdCancel.Location = new System.Drawing.Point(387, 399);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new System.Drawing.Size(85, 23);
            cmdCancel.TabIndex = 2;
            cmdCancel.Text = "Cancel";
            cmdCancel.Click += cmdCancel_Click;
            // 
            // OptionsForm
            // 
            AcceptButton = cmdOK;
            CancelButton = cmdCancel;
            ClientSize = new System.Drawing.Size(484, 434);
            Controls.Add(cmdCancel);
            Controls.Add(cmdOK);
            Controls.Add(tableLayoutPanel1);
            Name = "OptionsForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Options";
            FormClosed += OptionsForm_FormClosed;
            Load += OptionsForm_Load;
            ((System.ComponentModel.ISupportInitialize)numBillNextNumber).EndInit();
            ((System.ComponentModel.ISupportInitialize)numBillNumericLength).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
