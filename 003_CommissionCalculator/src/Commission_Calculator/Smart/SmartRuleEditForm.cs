using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DataAccess;
using Helpers;
using Model.Setup;
using Model.Smart;

namespace Commission_Calculator.Smart
{
    /// <summary>
    /// Edits a smart rule: its conditions on the selected smart fields, and the sales split and rate table it sets for
    /// the documents that meet them. Without a Rule it makes a new one.
    /// </summary>
    public class SmartRuleEditForm : DevExpress.XtraEditors.XtraForm
    {
        private CCContext _context;
        private List<SmartField> _fields;

        private DevExpress.XtraEditors.LabelControl lblCode;
        private DevExpress.XtraEditors.LabelControl lblDescription;
        private DevExpress.XtraEditors.LabelControl lblEvaluationOrder;
        private DevExpress.XtraEditors.LabelControl lblConditions;
        private DevExpress.XtraEditors.LabelControl lblSplitOverrides;
        private DevExpress.XtraEditors.LabelControl lblRateOverrides;
        internal TextBox txtCode;
        internal TextBox txtDescription;
        internal NumericUpDown numEvaluationOrder;
        internal DataGridView dgvConditions;
        internal DataGridView dgvSplitOverrides;
        internal DataGridView dgvRateOverrides;
        private DataGridViewComboBoxColumn colField;
        private DataGridViewComboBoxColumn colComparison;
        private DataGridViewTextBoxColumn colValue1;
        private DataGridViewTextBoxColumn colValue2;
        private DataGridViewComboBoxColumn colSplitSalesPerson;
        private DataGridViewTextBoxColumn colSplitPercentage;
        private DataGridViewComboBoxColumn colRateSalesPerson;
        private DataGridViewComboBoxColumn colRateTable;
        internal DevExpress.XtraEditors.SimpleButton cmdOK;
        private DevExpress.XtraEditors.SimpleButton cmdCancel;

        public SmartRuleEditForm()
        {
            InitializeComponent();
        }

        public SmartRule Rule { get; set; }

        private void SmartRuleEditForm_Load(object sender, EventArgs e)
        {
            try
            {
                _context = Factory.GetDbContext();
                Rule ??= new SmartRule();

                txtCode.Text = Rule.Code;
                txtDescription.Text = Rule.Description;
                numEvaluationOrder.Value = Rule.EvaluationOrder;

                // The fields come with their locations, which their selection text shows.
                _context.GetSmartFields();
                _fields = _context.GetSmartFieldSelections().GetSelectedFields();
                List<SalesPerson> salesPersons = _context.GetSalesPersons();

                colField.DataSource = _fields;
                colField.DisplayMember = "SelectionText";
                colField.ValueMember = "Id";
                colComparison.DataSource = typeof(SmartComparisonEnum).GetDescriptionsAndValues();
                colComparison.DisplayMember = "Name";
                colComparison.ValueMember = "Value";
                colSplitSalesPerson.DataSource = salesPersons;
                colSplitSalesPerson.DisplayMember = "Name";
                colSplitSalesPerson.ValueMember = "Id";
                // Without a value member, the lookups give the sales person and rate table themselves.
                colRateSalesPerson.DataSource = salesPersons;
                colRateSalesPerson.DisplayMember = "Name";
                colRateTable.DataSource = _context.GetRateTables();
                colRateTable.DisplayMember = "Description";

                dgvConditions.DataSource = new BindingSource { DataSource = Rule.Conditions };
                dgvSplitOverrides.DataSource = new BindingSource { DataSource = Rule.SplitOverrides };
                dgvRateOverrides.DataSource = new BindingSource { DataSource = Rule.RateOverrides };
            }
            catch (Exception ex)
            {
                ex.ReportErrors();
                Close();
            }
        }

        /// <summary>
        /// A new condition's field is the one picked, so that its values take the field's type.
        /// </summary>
        private void dgvConditions_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && dgvConditions.Columns[e.ColumnIndex] == colField && dgvConditions.Rows[e.RowIndex].DataBoundItem is SmartCondition condition)
                condition.Field = _fields.FirstOrDefault(f => f.Id == condition.FieldId);
        }

        /// <summary>
        /// A value is typed by its condition's field: a number, yes/no, date or text. A value that does not read as the
        /// field's type is refused.
        /// </summary>
        private void dgvConditions_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            if (dgvConditions.Columns[e.ColumnIndex] != colValue1 && dgvConditions.Columns[e.ColumnIndex] != colValue2)
                return;

            string text = e.Value?.ToString().Trim();
            SmartCondition condition = dgvConditions.Rows[e.RowIndex].DataBoundItem as SmartCondition;
            switch (condition?.Field?.DataType)
            {
                case SmartFieldDataTypeEnum.Number when decimal.TryParse(text, out decimal number):
                    e.Value = number;
                    break;
                case SmartFieldDataTypeEnum.Boolean when bool.TryParse(text, out bool yes):
                    e.Value = yes;
                    break;
                case SmartFieldDataTypeEnum.Date when DateTime.TryParse(text, out DateTime date):
                    e.Value = date;
                    break;
                case SmartFieldDataTypeEnum.Text:
                case null:
                    e.Value = text;
                    break;
                default:
                    e.Value = null;
                    Feedback.UIMessage($"'{text}' is not a valid {condition.Field.DataType.ToString().ToLower()} value.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
            }
            e.ParsingApplied = true;
        }

        private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Exception.ReportErrors();
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(txtCode.Text) || string.IsNullOrWhiteSpace(txtDescription.Text))
                {
                    Feedback.UIMessage("Please enter the code and the description of the rule.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Rule.Code = txtCode.Text.Trim();
                Rule.Description = txtDescription.Text.Trim();
                Rule.EvaluationOrder = (int)numEvaluationOrder.Value;

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                ex.ReportErrors();
            }
        }

        private void InitializeComponent()
        {
            lblCode = new DevExpress.XtraEditors.LabelControl();
            lblDescription = new DevExpress.XtraEditors.LabelControl();
            lblEvaluationOrder = new DevExpress.XtraEditors.LabelControl();
            lblConditions = new DevExpress.XtraEditors.LabelControl();
            lblSplitOverrides = new DevExpress.XtraEditors.LabelControl();
            lblRateOverrides = new DevExpress.XtraEditors.LabelControl();
            txtCode = new TextBox();
            txtDescription = new TextBox();
            numEvaluationOrder = new NumericUpDown();
            dgvConditions = new DataGridView();
            dgvSplitOverrides = new DataGridView();
            dgvRateOverrides = new DataGridView();
            colField = new DataGridViewComboBoxColumn();
            colComparison = new DataGridViewComboBoxColumn();
            colValue1 = new DataGridViewTextBoxColumn();
            colValue2 = new DataGridViewTextBoxColumn();
            colSplitSalesPerson = new DataGridViewComboBoxColumn();
            colSplitPercentage = new DataGridViewTextBoxColumn();
            colRateSalesPerson = new DataGridViewComboBoxColumn();
            colRateTable = new DataGridViewComboBoxColumn();
            cmdOK = new DevExpress.XtraEditors.SimpleButton();
            cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            ((ISupportInitialize)numEvaluationOrder).BeginInit();
            ((ISupportInitialize)dgvConditions).BeginInit();
            ((ISupportInitialize)dgvSplitOverrides).BeginInit();
            ((ISupportInitialize)dgvRateOverrides).BeginInit();
            SuspendLayout();
            // 
            // lblCode
            // 
            lblCode.Location = new System.Drawing.Point(12, 15);
            lblCode.Name = "lblCode";
            lblCode.Text = "Code:";
            // 
            // txtCode
            // 
            txtCode.Location = new System.Drawing.Point(120, 12);
            txtCode.MaxLength = 24;
            txtCode.Name = "txtCode";
            txtCode.Size = new System.Drawing.Size(160, 20);
            txtCode.TabIndex = 0;
            // 
            // lblDescription
            // 
            lblDescription.Location = new System.Drawing.Point(12, 41);
            lblDescription.Name = "lblDescription";
            lblDescription.Text = "Description:";
            // 
            // txtDescription
            // 
            txtDescription.Location = new System.Drawing.Point(120, 38);
            txtDescription.MaxLength = 60;
            txtDescription.Name = "txtDescription";
            txtDescription.Size = new System.Drawing.Size(400, 20);
            txtDescription.TabIndex = 1;
            // 
            // lblEvaluationOrder
            // 
            lblEvaluationOrder.Location = new System.Drawing.Point(12, 67);
            lblEvaluationOrder.Name = "lblEvaluationOrder";
            lblEvaluationOrder.Text = "Evaluation order:";
            // 
            // numEvaluationOrder
            // 
            numEvaluationOrder.Location = new System.Drawing.Point(120, 64);
            numEvaluationOrder.Maximum = 100000;
            numEvaluationOrder.Name = "numEvaluationOrder";
            numEvaluationOrder.Size = new System.Drawing.Size(80, 20);
            numEvaluationOrder.TabIndex = 2;
            // 
            // lblConditions
            // 
            lblConditions.Location = new System.Drawing.Point(12, 96);
            lblConditions.Name = "lblConditions";
            lblConditions.Text = "Conditions (all must be met):";
            // 
            // dgvConditions
            // 
            dgvConditions.AutoGenerateColumns = false;
            dgvConditions.Columns.AddRange(new DataGridViewColumn[] { colField, colComparison, colValue1, colValue2 });
            dgvConditions.Location = new System.Drawing.Point(12, 114);
            dgvConditions.Name = "dgvConditions";
            dgvConditions.Size = new System.Drawing.Size(760, 160);
            dgvConditions.TabIndex = 3;
            dgvConditions.CellParsing += dgvConditions_CellParsing;
            dgvConditions.CellValueChanged += dgvConditions_CellValueChanged;
            dgvConditions.DataError += dgv_DataError;
            // 
            // colField
            // 
            colField.DataPropertyName = "FieldId";
            colField.HeaderText = "Field";
            colField.Name = "colField";
            colField.Width = 300;
            // 
            // colComparison
            // 
            colComparison.DataPropertyName = "Comparison";
            colComparison.HeaderText = "Comparison";
            colComparison.Name = "colComparison";
            colComparison.Width = 150;
            // 
            // colValue1
            // 
            colValue1.DataPropertyName = "Value1Bind";
            colValue1.HeaderText = "Value";
            colValue1.Name = "colValue1";
            colValue1.Width = 130;
            // 
            // colValue2
            // 
            colValue2.DataPropertyName = "Value2Bind";
            colValue2.HeaderText = "To Value (Between)";
            colValue2.Name = "colValue2";
            colValue2.Width = 130;
            // 
            // lblSplitOverrides
            // 
            lblSplitOverrides.Location = new System.Drawing.Point(12, 284);
            lblSplitOverrides.Name = "lblSplitOverrides";
            lblSplitOverrides.Text = "Sales split:";
            // 
            // dgvSplitOverrides
            // 
            dgvSplitOverrides.AutoGenerateColumns = false;
            dgvSplitOverrides.Columns.AddRange(new DataGridViewColumn[] { colSplitSalesPerson, colSplitPercentage });
            dgvSplitOverrides.Location = new System.Drawing.Point(12, 302);
            dgvSplitOverrides.Name = "dgvSplitOverrides";
            dgvSplitOverrides.Size = new System.Drawing.Size(375, 160);
            dgvSplitOverrides.TabIndex = 4;
            dgvSplitOverrides.DataError += dgv_DataError;
            // 
            // colSplitSalesPerson
            // 
            colSplitSalesPerson.DataPropertyName = "SalesPersonId";
            colSplitSalesPerson.HeaderText = "Sales Person";
            colSplitSalesPerson.Name = "colSplitSalesPerson";
            colSplitSalesPerson.Width = 200;
            // 
            // colSplitPercentage
            // 
            colSplitPercentage.DataPropertyName = "SplitPercentage";
            colSplitPercentage.DefaultCellStyle.Format = "0.000000";
            colSplitPercentage.HeaderText = "Sales Split";
            colSplitPercentage.Name = "colSplitPercentage";
            // 
            // lblRateOverrides
            // 
            lblRateOverrides.Location = new System.Drawing.Point(397, 284);
            lblRateOverrides.Name = "lblRateOverrides";
            lblRateOverrides.Text = "Rate tables:";
            // 
            // dgvRateOverrides
            // 
            dgvRateOverrides.AutoGenerateColumns = false;
            dgvRateOverrides.Columns.AddRange(new DataGridViewColumn[] { colRateSalesPerson, colRateTable });
            dgvRateOverrides.Location = new System.Drawing.Point(397, 302);
            dgvRateOverrides.Name = "dgvRateOverrides";
            dgvRateOverrides.Size = new System.Drawing.Size(375, 160);
            dgvRateOverrides.TabIndex = 5;
            dgvRateOverrides.DataError += dgv_DataError;
            // 
            // colRateSalesPerson
            // 
            colRateSalesPerson.DataPropertyName = "SalesPerson";
            colRateSalesPerson.HeaderText = "Sales Person";
            colRateSalesPerson.Name = "colRateSalesPerson";
            colRateSalesPerson.Width = 160;
            // 
            // colRateTable
            // 
            colRateTable.DataPropertyName = "RateTable";
            colRateTable.HeaderText = "Rate Table";
            colRateTable.Name = "colRateTable";
            colRateTable.Width = 160;
            // 
            // cmdOK
            // 
            cmdOK.Location = new System.Drawing.Point(596, 472);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new System.Drawing.Size(85, 23);
            cmdOK.TabIndex = 6;
            cmdOK.Text = "OK";
            cmdOK.Click += cmdOK_Click;
            // 
            // cmdCancel
            // 
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.Location = new System.Drawing.Point(687, 472);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new System.Drawing.Size(85, 23);
            cmdCancel.TabIndex = 7;
            cmdCancel.Text = "Cancel";
            // 
            // SmartRuleEditForm
            // 
            CancelButton = cmdCancel;
            ClientSize = new System.Drawing.Size(784, 507);
            Controls.Add(cmdCancel);
            Controls.Add(cmdOK);
            Controls.Add(dgvRateOverrides);
            Controls.Add(lblRateOverrides);
            Controls.Add(dgvSplitOverrides);
            Controls.Add(lblSplitOverrides);
            Controls.Add(dgvConditions);
            Controls.Add(lblConditions);
            Controls.Add(numEvaluationOrder);
            Controls.Add(lblEvaluationOrder);
            Controls.Add(txtDescription);
            Controls.Add(lblDescription);
            Controls.Add(txtCode);
            Controls.Add(lblCode);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SmartRuleEditForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Smart Rule";
            Load += SmartRuleEditForm_Load;
            ((ISupportInitialize)numEvaluationOrder).EndInit();
            ((ISupportInitialize)dgvConditions).EndInit();
            ((ISupportInitialize)dgvSplitOverrides).EndInit();
            ((ISupportInitialize)dgvRateOverrides).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
