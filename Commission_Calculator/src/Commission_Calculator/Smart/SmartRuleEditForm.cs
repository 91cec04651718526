/*
 * Edits one smart rule in the caller's context. Load fills the header boxes and lookup columns and
 * binds the three grids to the rule's condition, split and rate collections, so grid edits go
 * straight into the rule. OK only copies the code, description and evaluation order into the rule
 * and closes with OK. A condition value passes through two handlers in turn: CellValidating parses
 * the typed text by its field's data type into _typedValue, and CellEndEdit then stores that value
 * on the condition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DataAccess;
using Helpers;
using Model.Setup;
using Model.Smart;

namespace Commission_Calculator.Smart;

/// <summary>
/// Edits a smart rule: its conditions on the selected smart fields, and the sales split and rate table it sets for
/// the documents that meet them. Without a Rule it makes a new one. It works on the context of the list that opens it,
/// which saves the rule.
/// </summary>
public class SmartRuleEditForm : DevExpress.XtraEditors.XtraForm
{
    /// <summary>
    /// Given by the caller; this form reads lookups from it and never saves it.
    /// </summary>
    private CCContext _context;
    /// <summary>
    /// The selected fields: the list the Field column offers, and where CellValidating finds a
    /// condition's data type.
    /// </summary>
    private List<SmartField> _fields;
    /// <summary>
    /// Passed from CellValidating to CellEndEdit; null means the edit gives the condition no typed
    /// value.
    /// </summary>
    private object _typedValue;

    private DevExpress.XtraEditors.LabelControl lblCode;
    private DevExpress.XtraEditors.LabelControl lblDescription;
    private DevExpress.XtraEditors.LabelControl lblEvaluationOrder;
    private DevExpress.XtraEditors.LabelControl lblConditions;
    private DevExpress.XtraEditors.LabelControl lblSplitOverrides;
    private DevExpress.XtraEditors.LabelControl lblRateOverrides;
    internal TextBox txtCode;
    internal TextBox txtDescription;
    internal NumberBox numEvaluationOrder;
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
    internal DevExpress.XtraEditors.SimpleButton cmdAddCondition;
    private DevExpress.XtraEditors.SimpleButton cmdRemoveCondition;
    internal DevExpress.XtraEditors.SimpleButton cmdAddSplit;
    private DevExpress.XtraEditors.SimpleButton cmdRemoveSplit;
    internal DevExpress.XtraEditors.SimpleButton cmdAddRate;
    private DevExpress.XtraEditors.SimpleButton cmdRemoveRate;
    internal DevExpress.XtraEditors.SimpleButton cmdOK;
    private DevExpress.XtraEditors.SimpleButton cmdCancel;

    public SmartRuleEditForm(CCContext context)
    {
        _context = context;
        InitializeComponent();
    }

    public SmartRule Rule { get; set; }

    private void SmartRuleEditForm_Load(object sender, EventArgs e)
    {
        try
        {
            // A new rule is not added to the context here; the caller gets it back through Rule.
            Rule ??= new SmartRule();

            txtCode.Text = Rule.Code;
            txtDescription.Text = Rule.Description;
            // A value outside the box's range of 0 to 100000 throws, and the catch below reports
            // it and closes the form.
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

            // Must come after the column setup above, because it copies each column's data source
            // and members into the cell template, and before the grids get their data sources.
            dgvConditions.ShowLookupNames();
            dgvSplitOverrides.ShowLookupNames();
            dgvRateOverrides.ShowLookupNames();
            // Rows added, removed or edited in the grids change the rule's own collections at
            // once, before OK or Cancel.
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
    /// A value typed into a condition must read as its field's type: a number, yes/no (true or false), date or text;
    /// another is refused.
    /// </summary>
    private void dgvConditions_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
    {
        _typedValue = null;
        // Validation also runs when the user only moves between cells, and for the other columns;
        // in those cases nothing is parsed.
        if (!dgvConditions.IsCurrentCellInEditMode || (dgvConditions.Columns[e.ColumnIndex] != colValue1 && dgvConditions.Columns[e.ColumnIndex] != colValue2))
            return;

        string text = e.FormattedValue?.ToString().Trim();
        SmartCondition condition = (SmartCondition)dgvConditions.Rows[e.RowIndex].DataBoundItem;
        // The Field column sets only FieldId, so Field is looked up again here; with no field
        // picked, the value is taken as text.
        condition.Field = _fields.FirstOrDefault(f => f.Id == condition.FieldId);
        SmartFieldDataTypeEnum dataType = condition.Field?.DataType ?? SmartFieldDataTypeEnum.Text;
        bool valid = true;
        switch (dataType)
        {
            case SmartFieldDataTypeEnum.Number:
                valid = decimal.TryParse(text, out decimal number);
                _typedValue = number;
                break;
            case SmartFieldDataTypeEnum.Boolean:
                // Only true or false, in any letter case, is accepted.
                valid = bool.TryParse(text, out bool yes);
                _typedValue = yes;
                break;
            case SmartFieldDataTypeEnum.Date:
                valid = DateTime.TryParse(text, out DateTime date);
                _typedValue = date;
                break;
            default:
                _typedValue = text;
                break;
        }

        // Empty text passes without a message and gives the condition no typed value. For a number
        // field, '12.5' gives the decimal 12.5, while 'abc' keeps the edit open with a warning.
        if (!valid && !string.IsNullOrEmpty(text))
        {
            e.Cancel = true;
            Feedback.UIMessage($"'{text}' is not a valid {dataType.ToString().ToLower()} value.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        if (!valid)
            _typedValue = null;
    }

    /// <summary>
    /// The grid takes the text as it was typed; the condition gets the value of its field's type.
    /// </summary>
    private void dgvConditions_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
        // Also runs after edits to the field and comparison columns, where _typedValue is null.
        if (_typedValue == null || !(dgvConditions.Rows[e.RowIndex].DataBoundItem is SmartCondition condition))
            return;

        if (dgvConditions.Columns[e.ColumnIndex] == colValue1)
            condition.Value1Bind = _typedValue;
        else
            condition.Value2Bind = _typedValue;
        _typedValue = null;
    }

    /// <summary>
    /// Adds a row to the grid of the button, and focuses it.
    /// </summary>
    private void cmdAdd_Click(object sender, EventArgs e)
    {
        // The three Add buttons share this handler; any sender other than the condition and split
        // buttons means the rate grid.
        DataGridView grid = sender == cmdAddCondition ? dgvConditions : sender == cmdAddSplit ? dgvSplitOverrides : dgvRateOverrides;
        BindingSource rows = (BindingSource)grid.DataSource;
        // EndEdit commits the added item, so it is no longer a pending addition that a cancelled
        // edit would drop.
        rows.AddNew();
        rows.EndEdit();
        // The new item is the last row, and its first cell gets the focus.
        grid.CurrentCell = grid.Rows[grid.Rows.Count - 1].Cells[0];
    }

    private void cmdRemove_Click(object sender, EventArgs e)
    {
        DataGridView grid = sender == cmdRemoveCondition ? dgvConditions : sender == cmdRemoveSplit ? dgvSplitOverrides : dgvRateOverrides;
        BindingSource rows = (BindingSource)grid.DataSource;
        // An empty grid has no current row, and RemoveCurrent would throw.
        if (rows.Current != null)
            rows.RemoveCurrent();
    }

    private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
        // A value the grid cannot format or parse is reported here rather than in the grid's own
        // error dialog.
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
            // Read through NumberBox, so a number still being typed is counted.
            Rule.EvaluationOrder = (int)numEvaluationOrder.Value;

            // Cancel closes with the DialogResult set on its button in the designer; the grid
            // edits stay in the rule either way.
            DialogResult = DialogResult.OK;
            Close();
        }
        catch (Exception ex)
        {
            ex.ReportErrors();
        }
    }

    /// <summary>
    /// Takes the typed number when its value is read, as .NET's box does; Mono's box misses a number typed as its
    /// first change.
    /// </summary>
    internal class NumberBox : NumericUpDown
    {
        /// <summary>
        /// Hides the base Value rather than overriding it, so only reads through a NumberBox
        /// reference, as numEvaluationOrder is declared, run this getter.
        /// </summary>
        public new decimal Value
        {
            get
            {
                ValidateEditText();
                return base.Value;
            }
            set => base.Value = value;
        }
    }

    /// <summary>
    /// The grids refuse rows added or deleted by the user, so rows change only through the shared
    /// Add and Remove handlers.
    /// </summary>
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
        numEvaluationOrder = new NumberBox();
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
        cmdAddCondition = new DevExpress.XtraEditors.SimpleButton();
        cmdRemoveCondition = new DevExpress.XtraEditors.SimpleButton();
        cmdAddSplit = new DevExpress.XtraEditors.SimpleButton();
        cmdRemoveSplit = new DevExpress.XtraEditors.SimpleButton();
        cmdAddRate = new DevExpress.XtraEditors.SimpleButton();
        cmdRemoveRate = new DevExpress.XtraEditors.SimpleButton();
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
        dgvConditions.AllowUserToAddRows = false;
        dgvConditions.AllowUserToDeleteRows = false;
        dgvConditions.AutoGenerateColumns = false;
        dgvConditions.Columns.AddRange(new DataGridViewColumn[] { colField, colComparison, colValue1, colValue2 });
        dgvConditions.Location = new System.Drawing.Point(12, 114);
        dgvConditions.Name = "dgvConditions";
        dgvConditions.Size = new System.Drawing.Size(670, 160);
        dgvConditions.TabIndex = 3;
        dgvConditions.CellValidating += dgvConditions_CellValidating;
        dgvConditions.CellEndEdit += dgvConditions_CellEndEdit;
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
        dgvSplitOverrides.AllowUserToAddRows = false;
        dgvSplitOverrides.AllowUserToDeleteRows = false;
        dgvSplitOverrides.AutoGenerateColumns = false;
        dgvSplitOverrides.Columns.AddRange(new DataGridViewColumn[] { colSplitSalesPerson, colSplitPercentage });
        dgvSplitOverrides.Location = new System.Drawing.Point(12, 302);
        dgvSplitOverrides.Name = "dgvSplitOverrides";
        dgvSplitOverrides.Size = new System.Drawing.Size(375, 130);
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
        dgvRateOverrides.AllowUserToAddRows = false;
        dgvRateOverrides.AllowUserToDeleteRows = false;
        dgvRateOverrides.AutoGenerateColumns = false;
        dgvRateOverrides.Columns.AddRange(new DataGridViewColumn[] { colRateSalesPerson, colRateTable });
        dgvRateOverrides.Location = new System.Drawing.Point(397, 302);
        dgvRateOverrides.Name = "dgvRateOverrides";
        dgvRateOverrides.Size = new System.Drawing.Size(375, 130);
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
        // cmdAddCondition
        // 
        cmdAddCondition.Location = new System.Drawing.Point(690, 114);
        cmdAddCondition.Name = "cmdAddCondition";
        cmdAddCondition.Size = new System.Drawing.Size(85, 23);
        cmdAddCondition.TabIndex = 8;
        cmdAddCondition.Text = "Add";
        cmdAddCondition.Click += cmdAdd_Click;
        // 
        // cmdRemoveCondition
        // 
        cmdRemoveCondition.Location = new System.Drawing.Point(690, 143);
        cmdRemoveCondition.Name = "cmdRemoveCondition";
        cmdRemoveCondition.Size = new System.Drawing.Size(85, 23);
        cmdRemoveCondition.TabIndex = 9;
        cmdRemoveCondition.Text = "Remove";
        cmdRemoveCondition.Click += cmdRemove_Click;
        // 
        // cmdAddSplit
        // 
        cmdAddSplit.Location = new System.Drawing.Point(12, 437);
        cmdAddSplit.Name = "cmdAddSplit";
        cmdAddSplit.Size = new System.Drawing.Size(85, 23);
        cmdAddSplit.TabIndex = 10;
        cmdAddSplit.Text = "Add";
        cmdAddSplit.Click += cmdAdd_Click;
        // 
        // cmdRemoveSplit
        // 
        cmdRemoveSplit.Location = new System.Drawing.Point(103, 437);
        cmdRemoveSplit.Name = "cmdRemoveSplit";
        cmdRemoveSplit.Size = new System.Drawing.Size(85, 23);
        cmdRemoveSplit.TabIndex = 11;
        cmdRemoveSplit.Text = "Remove";
        cmdRemoveSplit.Click += cmdRemove_Click;
        // 
        // cmdAddRate
        // 
        cmdAddRate.Location = new System.Drawing.Point(397, 437);
        cmdAddRate.Name = "cmdAddRate";
        cmdAddRate.Size = new System.Drawing.Size(85, 23);
        cmdAddRate.TabIndex = 12;
        cmdAddRate.Text = "Add";
        cmdAddRate.Click += cmdAdd_Click;
        // 
        // cmdRemoveRate
        // 
        cmdRemoveRate.Location = new System.Drawing.Point(488, 437);
        cmdRemoveRate.Name = "cmdRemoveRate";
        cmdRemoveRate.Size = new System.Drawing.Size(85, 23);
        cmdRemoveRate.TabIndex = 13;
        cmdRemoveRate.Text = "Remove";
        cmdRemoveRate.Click += cmdRemove_Click;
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
        Controls.Add(cmdRemoveRate);
        Controls.Add(cmdAddRate);
        Controls.Add(cmdRemoveSplit);
        Controls.Add(cmdAddSplit);
        Controls.Add(cmdRemoveCondition);
        Controls.Add(cmdAddCondition);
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
