/*
 * Lists smart rules in a read-only grid and lets the user add, edit or delete them through a modal
 * SmartRuleEditForm. Load creates one CCContext and binds the grid to the binding list it returns,
 * and every button handler then works through that same context and list. Each accepted change is
 * followed by SaveChanges and then HandleSmartRuleOrphans, in that order. Exceptions in the
 * handlers go to General.ReportErrors instead of propagating.
 */
using DataAccess;
using Helpers;
using Microsoft.EntityFrameworkCore;
using Model.Smart;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Commission_Calculator.Smart;

public class SmartRulesListForm : DevExpress.XtraEditors.XtraForm
{
    /// <summary>
    /// Set in Load and disposed in Dispose; it stays null if Load has not run or failed before the
    /// assignment, which is why Dispose uses a null-conditional call.
    /// </summary>
    private CCContext _context;
    /// <summary>
    /// Data source of the grid; row indexes from GetDataSourceRowIndex are positions in this list,
    /// and the edit and delete handlers index it directly.
    /// </summary>
    private BindingList<SmartRule> _rules;

    private DevExpress.XtraEditors.SimpleButton cmdClose;
    private DevExpress.XtraGrid.GridControl dxgSmartRules;
    private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
    private DevExpress.XtraGrid.Columns.GridColumn colCode;
    private DevExpress.XtraGrid.Columns.GridColumn colDescription;
    private DevExpress.XtraGrid.Columns.GridColumn colConditionsCount;
    private DevExpress.XtraGrid.Columns.GridColumn colSplitOverridesCount;
    private DevExpress.XtraGrid.Columns.GridColumn colRateOverridesCount;
    private DevExpress.XtraGrid.Columns.GridColumn colEvaluationOrder;
    
    private DevExpress.XtraEditors.SimpleButton cmdAdd;
    private DevExpress.XtraEditors.SimpleButton cmdEdit;
    private DevExpress.XtraEditors.SimpleButton cmdDelete;

    private System.ComponentModel.IContainer components = null;

    public SmartRulesListForm()
    {
        InitializeComponent();
    }

    #region Form methods
    /// <summary>
    /// Also called again from the cancel path of the edit handler, where it replaces both _context
    /// and _rules and rebinds the grid. A failure here is reported, not thrown.
    /// </summary>
    private void SmartRulesListForm_Load(object sender, EventArgs e)
    {
        try
        {
            // One context serves the whole form lifetime and is disposed with the form; add, edit
            // and delete all save through it, so the binding list stays tracked.
            _context = Factory.GetDbContext();
            _rules = _context.GetSmartRulesBindingList();

            dxgSmartRules.DataSource = _rules;
            gridView1.BestFitColumns();
        }
        catch (Exception ex)
        {
            General.ReportErrors(ex);
        }
    }

    private void SmartRulesListForm_FormClosed(object sender, FormClosedEventArgs e)
    {
        try
        {
            // Closing hands the form to the factory for disposal.
            Factory.DisposeForm(this);
        }
        catch (Exception ex)
        {
            General.ReportErrors(ex);
        }
    }

    private void cmdClose_Click(object sender, EventArgs e)    
    {
        Close();
    }
    private void cmdAdd_Click(object sender, EventArgs e)
    {
        try
        {
            // The dialog receives the shared context; if it is cancelled, this handler adds and
            // saves nothing.
            using (var frm = new SmartRuleEditForm(_context))
            {
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    // The new rule is added to the context with its conditions and overrides, which
                    // puts it in the tracked binding list the grid shows; SaveChanges inserts them all.
                    _context.SmartRules.Add(frm.Rule);
                    _context.SaveChanges();
                    // Runs after SaveChanges so that children left without a rule are handled
                    // against the committed state.
                    _context.HandleSmartRuleOrphans();
                }
            }
        }
        catch (Exception ex)
        {
            General.ReportErrors(ex);
        }
    }

    private void cmdEdit_Click(object sender, EventArgs e)
    {
        try
        {
            var viewRowHandle = gridView1.FocusedRowHandle;
            // The focused handle is a view row, not a list index; mapping it gives the position in
            // _rules, and a negative result means no data row is focused.
            var ruleIndex = gridView1.GetDataSourceRowIndex(viewRowHandle);

            if (ruleIndex < 0)
            {
                Feedback.UIMessage("There is nothing to edit.");
                return;
            }

            using (var frm = new SmartRuleEditForm(_context))
            {
                // The dialog edits the tracked entity from _rules directly, so changes show in the
                // grid before OK or Cancel is chosen.
                frm.Rule = _rules[ruleIndex];
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    _context.SaveChanges();
                    _context.HandleSmartRuleOrphans();
                }
                else
                {
                    // Cancelling the dialog discards in-memory edits to the rule and its
                    // conditions and overrides, so a later SaveChanges elsewhere does not persist
                    // them.
                    _context.RollBack<SmartRule, SmartCondition, SmartOverrideRate, SmartOverrideSplit>();
                    // Rows added in the dialog stay in the rule's lists after the rollback, so the rules are read again.
                    SmartRulesListForm_Load(this, EventArgs.Empty);
                }
            }
        }
        catch (Exception ex)
        {
            General.ReportErrors(ex);
        }
    }

    private void cmdDelete_Click(object sender, EventArgs e)
    {
        try
        {
            var viewRowHandle = gridView1.FocusedRowHandle;
            // Same view-to-list mapping as in the edit handler; with no focused data row the user
            // is told and nothing is removed.
            var ruleIndex = gridView1.GetDataSourceRowIndex(viewRowHandle);

            if (ruleIndex < 0)
            {
                Feedback.UIMessage("There is nothing to delete.");
                return;
            }
 
            // Any answer other than Yes returns before the list or database is touched.
            if (Feedback.UIMessage("Are you sure you want to delete the selected rule?", 
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            
            // Removing from the binding list refreshes the grid, and the following SaveChanges
            // applies the removal to the database.
            _rules.Remove(_rules[ruleIndex]);
            _context.SaveChanges();
            _context.HandleSmartRuleOrphans();
        }
        catch (Exception ex)
        {
            General.ReportErrors(ex);
        }
    }
    #endregion

    #region Component methods
    /// <summary>
    /// The form's CCContext is disposed together with the designer components, and only when
    /// disposing is true, so a finalizer call touches neither.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        if (disposing)
            _context?.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer-built layout. The grid is not editable and sorting and grouping are off, so all
    /// changes go through the buttons. Each column's FieldName must match a SmartRule property for
    /// its cells to fill. Load and FormClosed are wired here, so the context exists only once the
    /// form is first shown.
    /// </summary>
    private void InitializeComponent()
    {
        cmdClose = new DevExpress.XtraEditors.SimpleButton();
        dxgSmartRules = new DevExpress.XtraGrid.GridControl();
        gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
        colEvaluationOrder = new DevExpress.XtraGrid.Columns.GridColumn();
        colCode = new DevExpress.XtraGrid.Columns.GridColumn();
        colDescription = new DevExpress.XtraGrid.Columns.GridColumn();
        colConditionsCount = new DevExpress.XtraGrid.Columns.GridColumn();
        colSplitOverridesCount = new DevExpress.XtraGrid.Columns.GridColumn();
        colRateOverridesCount = new DevExpress.XtraGrid.Columns.GridColumn();
        cmdAdd = new DevExpress.XtraEditors.SimpleButton();
        cmdEdit = new DevExpress.XtraEditors.SimpleButton();
        cmdDelete = new DevExpress.XtraEditors.SimpleButton();
        ((System.ComponentModel.ISupportInitialize)dxgSmartRules).BeginInit();
        ((System.ComponentModel.ISupportInitialize)gridView1).BeginInit();
        SuspendLayout();
        // 
        // cmdClose
        // 
        cmdClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        cmdClose.Location = new System.Drawing.Point(842, 469);
        cmdClose.Margin = new System.Windows.Forms.Padding(2);
        cmdClose.Name = "cmdClose";
        cmdClose.Size = new System.Drawing.Size(85, 23);
        cmdClose.TabIndex = 100;
        cmdClose.Text = "Close";
        cmdClose.Click += cmdClose_Click;
        // 
        // dxgSmartRules
        // 
        dxgSmartRules.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        dxgSmartRules.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(2);
        dxgSmartRules.Location = new System.Drawing.Point(6, 6);
        dxgSmartRules.MainView = gridView1;
        dxgSmartRules.Margin = new System.Windows.Forms.Padding(2);
        dxgSmartRules.Name = "dxgSmartRules";
        dxgSmartRules.Size = new System.Drawing.Size(922, 460);
        dxgSmartRules.TabIndex = 0;
        dxgSmartRules.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView1 });
        // 
        // gridView1
        // 
        gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { colEvaluationOrder, colCode, colDescription, colConditionsCount, colSplitOverridesCount, colRateOverridesCount });
        gridView1.DetailHeight = 182;
        gridView1.GridControl = dxgSmartRules;
        gridView1.LevelIndent = 0;
        gridView1.Name = "gridView1";
        gridView1.OptionsBehavior.Editable = false;
        gridView1.OptionsCustomization.AllowGroup = false;
        gridView1.OptionsCustomization.AllowSort = false;
        gridView1.OptionsDetail.EnableMasterViewMode = false;
        gridView1.OptionsEditForm.PopupEditFormWidth = 400;
        gridView1.OptionsView.ShowGroupPanel = false;
        gridView1.PreviewIndent = 0;
        // 
        // colEvaluationOrder
        // 
        colEvaluationOrder.Caption = "Order";
        colEvaluationOrder.FieldName = "EvaluationOrder";
        colEvaluationOrder.Name = "colEvaluationOrder";
        colEvaluationOrder.Visible = true;
        colEvaluationOrder.VisibleIndex = 0;
        // 
        // colCode
        // 
        colCode.Caption = "Code";
        colCode.FieldName = "Code";
        colCode.Name = "colCode";
        colCode.Visible = true;
        colCode.VisibleIndex = 1;
        colCode.Width = 150;
        // 
        // colDescription
        // 
        colDescription.Caption = "Description";
        colDescription.FieldName = "Description";
        colDescription.Name = "colDescription";
        colDescription.Visible = true;
        colDescription.VisibleIndex = 2;
        colDescription.Width = 350;
        // 
        // colConditionsCount
        // 
        colConditionsCount.Caption = "# Conditions";
        colConditionsCount.FieldName = "ConditionsCount";
        colConditionsCount.Name = "colConditionsCount";
        colConditionsCount.Visible = true;
        colConditionsCount.VisibleIndex = 3;
        colConditionsCount.Width = 100;
        // 
        // colSplitOverridesCount
        // 
        colSplitOverridesCount.Caption = "# Split Overrides";
        colSplitOverridesCount.FieldName = "SplitOverridesCount";
        colSplitOverridesCount.Name = "colSplitOverridesCount";
        colSplitOverridesCount.Visible = true;
        colSplitOverridesCount.VisibleIndex = 4;
        colSplitOverridesCount.Width = 100;
        // 
        // colRateOverridesCount
        // 
        colRateOverridesCount.Caption = "# Rate Overrides";
        colRateOverridesCount.FieldName = "RateOverridesCount";
        colRateOverridesCount.Name = "colRateOverridesCount";
        colRateOverridesCount.Visible = true;
        colRateOverridesCount.VisibleIndex = 5;
        colRateOverridesCount.Width = 196;
        // 
        // cmdAdd
        // 
        cmdAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        cmdAdd.Location = new System.Drawing.Point(6, 469);
        cmdAdd.Margin = new System.Windows.Forms.Padding(2);
        cmdAdd.Name = "cmdAdd";
        cmdAdd.Size = new System.Drawing.Size(85, 23);
        cmdAdd.TabIndex = 20;
        cmdAdd.Text = "Add...";
        cmdAdd.Click += cmdAdd_Click;
        // 
        // cmdEdit
        // 
        cmdEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        cmdEdit.Location = new System.Drawing.Point(94, 469);
        cmdEdit.Margin = new System.Windows.Forms.Padding(2);
        cmdEdit.Name = "cmdEdit";
        cmdEdit.Size = new System.Drawing.Size(85, 23);
        cmdEdit.TabIndex = 30;
        cmdEdit.Text = "Edit...";
        cmdEdit.Click += cmdEdit_Click;
        // 
        // cmdDelete
        // 
        cmdDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        cmdDelete.Location = new System.Drawing.Point(182, 469);
        cmdDelete.Margin = new System.Windows.Forms.Padding(2);
        cmdDelete.Name = "cmdDelete";
        cmdDelete.Size = new System.Drawing.Size(85, 23);
        cmdDelete.TabIndex = 40;
        cmdDelete.Text = "Delete...";
        cmdDelete.Click += cmdDelete_Click;
        // 
        // SmartRulesListForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(934, 499);
        Controls.Add(cmdDelete);
        Controls.Add(cmdEdit);
        Controls.Add(cmdAdd);
        Controls.Add(dxgSmartRules);
        Controls.Add(cmdClose);
        Margin = new System.Windows.Forms.Padding(2);
        Name = "SmartRulesListForm";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        Text = "Smart Rules List";
        FormClosed += SmartRulesListForm_FormClosed;
        Load += SmartRulesListForm_Load;
        ((System.ComponentModel.ISupportInitialize)dxgSmartRules).EndInit();
        ((System.ComponentModel.ISupportInitialize)gridView1).EndInit();
        ResumeLayout(false);
    }
#endregion
}
