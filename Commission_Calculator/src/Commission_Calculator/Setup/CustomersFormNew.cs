/*
 * A Windows Forms editor for customers and their sales splits, working on one database context for
 * the form's lifetime. Load fills the left grid with customers and chains a second binding source,
 * so the right grid edits the splits of whichever customer is selected. OK checks the splits:
 * totals must be 100 in the Standard edition, and no salesperson may repeat in any edition. It
 * then saves and closes. Every close, whether after a save or a cancel, calls RollBack on the
 * context before the form is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Commission_Calculator.License;
using DataAccess;
using DevExpress.XtraEditors;
using Helpers;
using Model.Setup;

namespace Commission_Calculator.Setup
{
    public class CustomersFormNew : XtraForm
    {
        /// <summary>
        /// Created in Load and shared with OK and FormClosed; grid edits build up in this context
        /// until SaveChanges or RollBack runs.
        /// </summary>
        private CCContext _context;
        /// <summary>
        /// This is the same list that backs the customer grid, so OK's checks read the user's
        /// unsaved split edits directly.
        /// </summary>
        private BindingList<Customer> _customers;

        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraEditors.SimpleButton cmdCancel;
        private DevExpress.XtraEditors.SimpleButton cmdOK;
        private DevExpress.XtraGrid.GridControl dxgCustomers;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.GridControl dxgSalesSplit;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private DevExpress.XtraGrid.Columns.GridColumn colExternalId;
        private DevExpress.XtraGrid.Columns.GridColumn colGroupID;
        private DevExpress.XtraGrid.Columns.GridColumn colName;
        private DevExpress.XtraGrid.Columns.GridColumn colSalesPerson;
        private DevExpress.XtraGrid.Columns.GridColumn colSalesSplit;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositorySalesPersonLookUpEdit;
        private System.ComponentModel.IContainer components = null;

        public CustomersFormNew()
        {
            InitializeComponent();
        }

        private void CustomersFormNew_Load(object sender, EventArgs e)
        {
            try
            {
                _context = Factory.GetDbContext();

                _customers = _context.GetCustomersBindingList();

                // The BindingSource tracks the current row. The split source below binds to this
                // object rather than to the list, which is what makes the right grid follow the
                // selection.
                var customers = new BindingSource {DataSource = _customers};

                dxgCustomers.DataSource = customers;

                // Because this source is chained to customers through "SalesSplits", the split grid
                // always shows the customer currently selected in the left grid.
                var salesSplits = new BindingSource {DataSource = customers, DataMember = "SalesSplits"};

                dxgSalesSplit.DataSource = salesSplits;

                // The lookup stores a salesperson's Id and shows the Name. Its list is loaded
                // once, when the form opens.
                repositorySalesPersonLookUpEdit.DataSource = _context.SalesPersons.OrderBy(s => s.Name).ToList();

                // Sizes columns to the loaded rows, so this must come after the data sources are
                // assigned.
                gridView1.BestFitColumns();
                gridView2.BestFitColumns();
            }
            catch (Exception ex)
            {
                // When loading fails the error is reported and the form closes rather than staying
                // open with empty grids.
                ex.ReportErrors();
                Close();
            }
        }

        private void CustomersFormNew_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // This runs on every close, after OK as well as Cancel. Cancel only calls Close,
                // so it depends on this rollback to discard the edits.
                _context.RollBack<Customer, CustomerSalesSplit>();
                this.DisposeForm();
            }
            catch (Exception ex)
            {
                ex.ReportErrors();
            }
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Validate
                if (LicenseHelper.Edition == EditionEnum.Standard)
                {
                    // Customers with no salespeople are skipped, so an empty split is allowed. The
                    // total must equal 100 exactly: three shares of 33.333333 add up to 99.999999
                    // and are rejected.
                    var badCustomers = _customers.Where(c => c.SalesSplits.Count > 0)
                        .Where(c => c.SalesSplits.Sum(sp => sp.SplitPercentage) != 100)
                        .ToList();

                    if (badCustomers.Any())
                    {
                        ("The Standard edition only allows sales split of 100%. The following customers have salespersons assigned to them, but the sales split does not add up to 100%: "
                         + badCustomers.Select(c => c.ExternalId + "-" + c.Name).ToString(", ", "'", "'"))
                            .UIMessage(MessageBoxButtons.OK, MessageBoxIcon.Warning, false, TraceEventType.Information);
                        return;
                    }
                }

                // This check applies in every edition. Salesperson ids 4, 4 and 7 give a count of
                // 3 against 2 distinct ids, so that customer is listed.
                var repeatingCustomers =
                    _customers.Where(c => c.SalesSplits.Select(sp => sp.SalesPersonId).Count() !=
                                          c.SalesSplits.Select(sp => sp.SalesPersonId).Distinct().Count())
                        .ToList();

                // A customer with no splits compares 0 to 0 and passes. A customer that fails both
                // checks sees only the Standard-edition message, because that check returns first.
                if (repeatingCustomers.Any())
                {
                    ("The following customers have the same sales person assigned multiple times: "
                     + repeatingCustomers.Select(c => c.ExternalId + "-" + c.Name).ToString(", ", "'", "'"))
                        .UIMessage(MessageBoxButtons.OK, MessageBoxIcon.Warning, false, TraceEventType.Information);
                    return;
                }

                // Saving happens only after both checks pass. The early returns above keep the
                // form open with the user's edits intact.
                _context.SaveChanges();
                // Closing raises FormClosed, so its rollback always runs after SaveChanges.
                Close();
            }
            catch (Exception ex)
            {
                // If the save throws, Close is never reached, and the form stays open with the
                // edits still in place.
                ex.ReportErrors();
            }
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // The form's CancelButton points here, so pressing Esc takes this path too.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The customer view is read-only, so edits happen only in the split view. Its footer sums
        /// SplitPercentage to six decimals, the same value OK compares with exactly 100.
        /// AllowNullInput is false on the salesperson lookup.
        /// </summary>
        private void InitializeComponent()
        {
            splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            dxgCustomers = new DevExpress.XtraGrid.GridControl();
            gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            colExternalId = new DevExpress.XtraGrid.Columns.GridColumn();
            colGroupID = new DevExpress.XtraGrid.Columns.GridColumn();
            colName = new DevExpress.XtraGrid.Columns.GridColumn();
            dxgSalesSplit = new DevExpress.XtraGrid.GridControl();
            gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            colSalesPerson = new DevExpress.XtraGrid.Columns.GridColumn();
            repositorySalesPersonLookUpEdit = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            colSalesSplit = new DevExpress.XtraGrid.Columns.GridColumn();
            cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            cmdOK = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(splitContainerControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(splitContainerControl1.Panel1)).BeginInit();
            splitContainerControl1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainerControl1.Panel2)).BeginInit();
            splitContainerControl1.Panel2.SuspendLayout();
            splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dxgCustomers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dxgSalesSplit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(gridView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(repositorySalesPersonLookUpEdit)).BeginInit();
            SuspendLayout();
            // 
            // splitContainerControl1
            // 
            splitContainerControl1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
            splitContainerControl1.Location = new System.Drawing.Point(6, 6);
            splitContainerControl1.Margin = new System.Windows.Forms.Padding(2);
            splitContainerControl1.Name = "splitContainerControl1";
            // 
            // splitContainerControl1.Panel1
            // 
            splitContainerControl1.Panel1.Controls.Add(dxgCustomers);
            splitContainerControl1.Panel1.Text = "Panel1";
            // 
            // splitContainerControl1.Panel2
            // 
            splitContainerControl1.Panel2.Controls.Add(dxgSalesSplit);
            splitContainerControl1.Panel2.Text = "Panel2";
            splitContainerControl1.Size = new System.Drawing.Size(856, 462);
            splitContainerControl1.SplitterPosition = 498;
            splitContainerControl1.TabIndex = 0;
            // 
            // dxgCustomers
            // 
            dxgCustomers.Dock = System.Windows.Forms.DockStyle.Fill;
            dxgCustomers.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(2);
            dxgCustomers.Location = new System.Drawing.Point(0, 0);
            dxgCustomers.MainView = gridView1;
            dxgCustomers.Margin = new System.Windows.Forms.Padding(2);
            dxgCustomers.Name = "dxgCustomers";
            dxgCustomers.Size = new System.Drawing.Size(498, 462);
            dxgCustomers.TabIndex = 0;
            dxgCustomers.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            gridView1});
            // 
            // gridView1
            // 
            gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            colExternalId,
            colGroupID,
            colName});
            gridView1.DetailHeight = 182;
            gridView1.GridControl = dxgCustomers;
            gridView1.LevelIndent = 0;
            gridView1.Name = "gridView1";
            gridView1.OptionsBehavior.Editable = false;
            gridView1.OptionsDetail.EnableMasterViewMode = false;
            gridView1.OptionsEditForm.PopupEditFormWidth = 400;
            gridView1.OptionsView.ShowGroupPanel = false;
            gridView1.PreviewIndent = 0;
            // 
            // colExternalId
            // 
            colExternalId.Caption = "External ID";
            colExternalId.FieldName = "ExternalId";
            colExternalId.Name = "colExternalId";
            colExternalId.OptionsEditForm.Caption = "External ID";
            colExternalId.Visible = true;
            colExternalId.VisibleIndex = 0;
            // 
            // colGroupID
            // 
            colGroupID.Caption = "Group ID";
            colGroupID.FieldName = "GroupID";
            colGroupID.Name = "colGroupID";
            colGroupID.OptionsEditForm.Caption = "Group ID";
            colGroupID.Visible = true;
            colGroupID.VisibleIndex = 1;
            // 
            // colName
            // 
            colName.Caption = "Name";
            colName.FieldName = "Name";
            colName.Name = "colName";
            colName.OptionsEditForm.Caption = "Name";
            colName.Visible = true;
            colName.VisibleIndex = 2;
            // 
            // dxgSalesSplit
            // 
            dxgSalesSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            dxgSalesSplit.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(2);
            dxgSalesSplit.Location = new System.Drawing.Point(0, 0);
            dxgSalesSplit.MainView = gridView2;
            dxgSalesSplit.Margin = new System.Windows.Forms.Padding(2);
            dxgSalesSplit.Name = "dxgSalesSplit";
            dxgSalesSplit.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            repositorySalesPersonLookUpEdit});
            dxgSalesSplit.Size = new System.Drawing.Size(348, 462);
            dxgSalesSplit.TabIndex = 0;
            dxgSalesSplit.UseEmbeddedNavigator = true;
            dxgSalesSplit.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            gridView2});
            // 
            // gridView2
            // 
            gridView2.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            colSalesPerson,
            colSalesSplit});
            gridView2.DetailHeight = 182;
            gridView2.GridControl = dxgSalesSplit;
            gridView2.LevelIndent = 0;
            gridView2.Name = "gridView2";
            gridView2.OptionsEditForm.PopupEditFormWidth = 400;
            gridView2.OptionsView.ShowFooter = true;
            gridView2.OptionsView.ShowGroupPanel = false;
            gridView2.PreviewIndent = 0;
            // 
            // colSalesPerson
            // 
            colSalesPerson.Caption = "Sales Person";
            colSalesPerson.ColumnEdit = repositorySalesPersonLookUpEdit;
            colSalesPerson.FieldName = "SalesPersonId";
            colSalesPerson.Name = "colSalesPerson";
            colSalesPerson.Visible = true;
            colSalesPerson.VisibleIndex = 0;
            // 
            // repositorySalesPersonLookUpEdit
            // 
            repositorySalesPersonLookUpEdit.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            repositorySalesPersonLookUpEdit.AutoHeight = false;
            repositorySalesPersonLookUpEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            repositorySalesPersonLookUpEdit.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] { new DevExpress.XtraEditors.Controls.LookUpColumnInfo("ExternalId", "External ID", 10, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Default, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default), new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name", "Name") });
            repositorySalesPersonLookUpEdit.DisplayMember = "Name";
            repositorySalesPersonLookUpEdit.Name = "repositorySalesPersonLookUpEdit";
            repositorySalesPersonLookUpEdit.NullText = "<Select Sales Person>";
            repositorySalesPersonLookUpEdit.ValueMember = "Id";
            // 
            // colSalesSplit
            // 
            colSalesSplit.AppearanceCell.Options.UseTextOptions = true;
            colSalesSplit.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            colSalesSplit.AppearanceHeader.Options.UseTextOptions = true;
            colSalesSplit.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            colSalesSplit.Caption = "Sales Split";
            colSalesSplit.DisplayFormat.FormatString = "0.000000";
            colSalesSplit.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            colSalesSplit.FieldName = "SplitPercentage";
            colSalesSplit.Name = "colSalesSplit";
            colSalesSplit.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem(DevExpress.Data.SummaryItemType.Sum, "SplitPercentage", "SUM={0:0.000000}")});
            colSalesSplit.Visible = true;
            colSalesSplit.VisibleIndex = 1;
            // 
            // cmdCancel
            // 
            cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            cmdCancel.Location = new System.Drawing.Point(778, 472);
            cmdCancel.Margin = new System.Windows.Forms.Padding(2);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new System.Drawing.Size(85, 23);
            cmdCancel.TabIndex = 6;
            cmdCancel.Text = "Cancel";
            cmdCancel.Click += cmdCancel_Click;
            // 
            // cmdOK
            // 
            cmdOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            cmdOK.Location = new System.Drawing.Point(690, 472);
            cmdOK.Margin = new System.Windows.Forms.Padding(2);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new System.Drawing.Size(85, 23);
            cmdOK.TabIndex = 5;
            cmdOK.Text = "OK";
            cmdOK.Click += cmdOK_Click;
            // 
            // CustomersFormNew
            // 
            AcceptButton = cmdOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = cmdCancel;
            ClientSize = new System.Drawing.Size(868, 501);
            Controls.Add(cmdCancel);
            Controls.Add(cmdOK);
            Controls.Add(splitContainerControl1);
            Margin = new System.Windows.Forms.Padding(2);
            Name = "CustomersFormNew";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Customers";
            FormClosed += CustomersFormNew_FormClosed;
            Load += CustomersFormNew_Load;
            ((System.ComponentModel.ISupportInitialize)(splitContainerControl1.Panel1)).EndInit();
            splitContainerControl1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(splitContainerControl1.Panel2)).EndInit();
            splitContainerControl1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(splitContainerControl1)).EndInit();
            splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dxgCustomers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dxgSalesSplit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(gridView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(repositorySalesPersonLookUpEdit)).EndInit();
            ResumeLayout(false);
        }
    }
}
