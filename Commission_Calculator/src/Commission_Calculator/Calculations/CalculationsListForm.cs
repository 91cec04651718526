/*
 * Lists commission calculations with the totals of the selected one, all through one EF Core
 * context that the Load handler opens, so the buttons depend on Load having run. New reads the
 * saved setup on a separate context, fetches the period's documents through the ERP interface, has
 * the calculation engine build the calculation, trims it to the sales person range and saves it.
 * Report loads the details and hands the calculation to the report engine. Post pays the unposted
 * totals through the ERP interface and updates the status. Delete removes the calculation from the
 * bound list and saves. When an action fails, its error is reported, and New also calls RollBack
 * on the context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DataAccess;
using ErpInterface;
using Helpers;
using Microsoft.EntityFrameworkCore;
using Model.ERP;
using Model.Report;
using Model.Setup;

namespace Commission_Calculator.Calculations
{
    /// <summary>
    /// The calculations with their totals: a new one is calculated from the accounting system's documents of a period,
    /// and a calculation can be reported to Excel, posted as bills or timecards, and deleted.
    /// </summary>
    public class CalculationsListForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// The screen's only long-lived context, opened on load; the list, new calculations,
        /// reporting, posting and deleting all go through its change tracker.
        /// </summary>
        private CCContext _context;
        /// <summary>
        /// The context's local view of calculations as a binding list kept in step with it, so
        /// entities added to the context appear in the grid and rows removed from the list are
        /// tracked for deletion.
        /// </summary>
        private BindingList<Calculation> _calculations;

        internal DataGridView dgvCalculations;
        internal DataGridView dgvTotals;
        private DataGridViewTextBoxColumn colDescription;
        private DataGridViewTextBoxColumn colDateFrom;
        private DataGridViewTextBoxColumn colDateTo;
        private DataGridViewTextBoxColumn colStatus;
        private DataGridViewTextBoxColumn colNumberOfSalesPersons;
        private DataGridViewTextBoxColumn colTotalDue;
        private DataGridViewTextBoxColumn colCreatedBy;
        private DataGridViewTextBoxColumn colCreatedOn;
        private DataGridViewTextBoxColumn colSalesPerson;
        private DataGridViewTextBoxColumn colSalesPersonName;
        private DataGridViewTextBoxColumn colBracketFrom;
        private DataGridViewTextBoxColumn colBracketUpTo;
        private DataGridViewTextBoxColumn colAmountDue;
        private DataGridViewTextBoxColumn colPostingStatus;
        private DataGridViewTextBoxColumn colErpDocumentId;
        private DataGridViewTextBoxColumn colErrorMessages;
        private DevExpress.XtraEditors.SimpleButton cmdNew;
        private DevExpress.XtraEditors.SimpleButton cmdReport;
        private DevExpress.XtraEditors.SimpleButton cmdPost;
        internal DevExpress.XtraEditors.SimpleButton cmdDelete;
        private DevExpress.XtraEditors.SimpleButton cmdClose;

        public CalculationsListForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The calculation bound to the grid's current row, or null when no row is current; each
        /// action checks for null before using it.
        /// </summary>
        private Calculation Current => dgvCalculations.CurrentRow?.DataBoundItem as Calculation;

        private void CalculationsListForm_Load(object sender, EventArgs e)
        {
            try
            {
                _context = Factory.GetDbContext();
                // Only the totals are loaded with the list, not the details; ReportAsync loads the
                // details when a report needs them.
                _context.Calculations.Include(c => c.Totals).Load();
                _calculations = _context.Calculations.Local.ToBindingList();

                BindingSource calculations = new BindingSource { DataSource = _calculations };
                // The current calculation's totals. When the first calculation is added, Mono raises only PositionChanged,
                // which a detail source does not follow.
                EventHandler showTotals = (o, args) => dgvTotals.DataSource = (calculations.Current as Calculation)?.Totals;
                calculations.CurrentChanged += showTotals;
                calculations.PositionChanged += showTotals;
                dgvCalculations.DataSource = calculations;
                // Fills the totals grid for the starting position at once, instead of waiting for
                // a change event.
                showTotals(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // If the context cannot be opened or loaded, the form closes, so no button can run
                // without _context.
                ex.ReportErrors();
                Close();
            }
        }

        private async void cmdNew_Click(object sender, EventArgs e)
        {
            try
            {
                // Both range boxes are offered every sales person's external id, sorted by that
                // id.
                using (NewCalculationForm frm = new NewCalculationForm(_context.SalesPersons.OrderBy(s => s.ExternalId).Select(s => s.ExternalId).ToList()))
                {
                    if (frm.ShowDialog(this) != DialogResult.OK)
                        return;

                    // Only the date parts of the pickers are passed on, so the time of day is
                    // dropped from both ends of the period.
                    await CreateCalculationAsync(frm.txtDescription.Text, frm.dtpDateFrom.Value.Date, frm.dtpDateTo.Value.Date,
                        frm.chkFilterBySalesPerson.Checked, frm.cboSalesPersonFrom.Text, frm.cboSalesPersonTo.Text);
                }
            }
            catch (Exception ex)
            {
                _context.RollBack<Calculation, CalculationDetail, CalculationTotal>();
                ex.ReportErrors();
            }
            finally
            {
                // Runs on every way out of the handler, including a cancelled dialog and an error.
                Feedback.Hide();
            }
        }

        /// <summary>
        /// Calculates the commissions of the period on the current setup and saves them as a draft. With the sales
        /// person filter, details and totals of sales persons outside the range are left out.
        /// </summary>
        internal async Task<Calculation> CreateCalculationAsync(string description, DateTime dateFrom, DateTime dateTo, bool filterBySalesPerson, string salesPersonFrom, string salesPersonTo)
        {
            // The setup as saved now, read on a context of its own: the screen's context keeps what it read before.
            using CCContext setupContext = Factory.GetDbContext();
            SetupData setup = setupContext.GetSetupData();

            IErpInterface erp = Factory.GetErpInterface();
            // The selection handed to the ERP interface is a JSON object with two properties,
            // FromDate and ToDate, holding the two dates.
            erp.SelectionJson = System.Text.Json.JsonSerializer.Serialize(new { FromDate = dateFrom, ToDate = dateTo });
            ErpData data = await erp.GetDataAsync(setup);

            // The fields set below come after the engine has run, so they replace any values the
            // engine put in them.
            Calculation calculation = Factory.GetCalcEngine().Calculate(setup, data);
            calculation.Description = description;
            calculation.DateFrom = dateFrom;
            calculation.DateTo = dateTo;
            calculation.FilterBySalesPerson = filterBySalesPerson;
            if (filterBySalesPerson)
            {
                // A blank bound becomes null, which leaves that side of the range open.
                calculation.SalesPersonExternalIdFrom = string.IsNullOrWhiteSpace(salesPersonFrom) ? null : salesPersonFrom;
                calculation.SalesPersonExternalIdTo = string.IsNullOrWhiteSpace(salesPersonTo) ? null : salesPersonTo;
                // Ordinal, case-sensitive comparison: with From "B" and To "D", "A" and "E" are
                // dropped while "B", "C12" and "D" stay, and "b" is dropped because lowercase
                // sorts after "D". A null id sorts before any string, so it is dropped when From
                // is set.
                bool outside(string id) =>
                    (calculation.SalesPersonExternalIdFrom != null && string.CompareOrdinal(id, calculation.SalesPersonExternalIdFrom) < 0) ||
                    (calculation.SalesPersonExternalIdTo != null && string.CompareOrdinal(id, calculation.SalesPersonExternalIdTo) > 0);
                // Details and totals are filtered by the same rule.
                calculation.Details.RemoveAll(d => outside(d.SalesPersonExternalId));
                calculation.Totals.RemoveAll(t => outside(t.SalesPersonExternalId));
            }

            // Stamped with the login name of the current Windows user and the UTC time.
            calculation.CreatedBy = Environment.UserName;
            calculation.CreatedOnUtc = DateTime.UtcNow;
            // The options in force now are copied onto the calculation, so it carries the rules it
            // was calculated under even if the setup changes later.
            calculation.CommissionBase = setup.Options.CommissionBase;
            calculation.CommissionPaidOn = setup.Options.CommissionPaidOn;
            calculation.RateTableRangeType = setup.Options.RateTableRangeType;
            calculation.RateTableRangeBase = setup.Options.RateTableRangeBase;
            calculation.RateApplyTo = setup.Options.RateApplyTo;
            calculation.SalesSplitPriority = setup.Options.SalesSplitPriority;
            calculation.Status = CalculationStatusEnum.Draft;
            // Runs after the filtering and stamping, so it works on the final set of totals.
            calculation.UpdateTotals();

            // Added with its details and totals; the tracked list the grid shows gets it too.
            _context.Calculations.Add(calculation);
            // Only the screen's context saves; the setup context is disposed at the end of the
            // method without saving.
            _context.SaveChanges();
            return calculation;
        }

        private async void cmdReport_Click(object sender, EventArgs e)
        {
            try
            {
                Calculation calculation = Current;
                if (calculation == null)
                {
                    Feedback.UIMessage("There is nothing to report.");
                    return;
                }

                // The suggested file name carries the calculation's id, and the filter limits the
                // dialog to .xlsx files.
                using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Excel workbook (*.xlsx)|*.xlsx", FileName = $"Commissions {calculation.Id}.xlsx" })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return;

                    await ReportAsync(calculation, dialog.FileName);
                }
                // Reached only after a successful save; a cancelled dialog returns earlier,
                // without the message.
                Feedback.UIMessage("The report has been saved.");
            }
            catch (Exception ex)
            {
                ex.ReportErrors();
            }
            finally
            {
                Feedback.Hide();
            }
        }

        internal async Task ReportAsync(Calculation calculation, string fileName)
        {
            // The list was loaded without details, so they are loaded here on the screen's context
            // before the report engine reads the calculation.
            _context.Entry(calculation).Collection(c => c.Details).Load();
            await Factory.GetReportEngine().ReportAsync(calculation, fileName);
        }

        private async void cmdPost_Click(object sender, EventArgs e)
        {
            try
            {
                Calculation calculation = Current;
                // A Posted calculation is refused, but Draft and Partially Posted ones can be
                // posted, and PostAsync then pays only the totals that are not yet Success.
                if (calculation == null || calculation.Status == CalculationStatusEnum.Posted)
                {
                    Feedback.UIMessage("There is nothing to post.");
                    return;
                }

                using (PostCalculationForm frm = new PostCalculationForm())
                {
                    if (frm.ShowDialog(this) != DialogResult.OK)
                        return;

                    // The time of day is dropped from the payment date.
                    await PostAsync(calculation, frm.dtpPaymentDate.Value.Date);
                }
                // The message uses the status PostAsync left on the calculation.
                Feedback.UIMessage($"The calculation is {calculation.StatusString.ToLower()}.");
            }
            catch (Exception ex)
            {
                ex.ReportErrors();
            }
            finally
            {
                Feedback.Hide();
                // Both grids are refreshed on every path, because posting may have changed the
                // totals and the status even when it later failed.
                dgvCalculations.Refresh();
                dgvTotals.Refresh();
            }
        }

        /// <summary>
        /// Pays the totals not posted yet; the ones paid now are stamped, and the calculation is Posted once every total
        /// is, Partially Posted when some are, and keeps its status when none is. The options and sales persons are read
        /// as saved now; the bill numbers the payments took are saved, then the calculation.
        /// </summary>
        internal async Task PostAsync(Calculation calculation, DateTime paymentDate)
        {
            using CCContext setupContext = Factory.GetDbContext();
            // The first options row, read fresh on its own context; First throws when the table is
            // empty.
            Options options = setupContext.Options.First();
            // Captured before paying, so that afterwards only totals that moved to Success in this
            // run are stamped, and totals paid earlier keep their stamps.
            List<CalculationTotal> unposted = calculation.Totals.Where(t => t.PostingStatus != PostingStatusEnum.Success).ToList();

            // The code below relies on this call having set each total's PostingStatus.
            await Factory.GetErpInterface().CreatePaymentsAsync(calculation, options, setupContext.GetSalesPersons(), paymentDate);

            // For example, with three totals, one already Success and two unposted of which one
            // succeeds now, only that one is stamped and the calculation becomes Partially Posted.
            foreach (CalculationTotal total in unposted.Where(t => t.PostingStatus == PostingStatusEnum.Success))
            {
                total.PostedBy = Environment.UserName;
                total.PostedOnUtc = DateTime.UtcNow;
                total.ErpDocumentDate = paymentDate;
            }
            if (calculation.Totals.Any(t => t.PostingStatus == PostingStatusEnum.Success))
                calculation.Status = calculation.Totals.All(t => t.PostingStatus == PostingStatusEnum.Success) ? CalculationStatusEnum.Posted : CalculationStatusEnum.PartiallyPosted;
            setupContext.SaveChanges();
            _context.SaveChanges();
        }

        private void cmdDelete_Click(object sender, EventArgs e)
        {
            try
            {
                Calculation calculation = Current;
                if (calculation == null)
                {
                    Feedback.UIMessage("There is nothing to delete.");
                    return;
                }

                // Nothing is removed unless the user answers Yes.
                if (Feedback.UIMessage($"Are you sure you want to delete the calculation '{calculation.Description}'?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;

                // Removing from the tracked binding list marks the calculation as deleted in
                // _context and drops its row from the grid; SaveChanges then deletes it from the
                // database.
                _calculations.Remove(calculation);
                _context.SaveChanges();
            }
            catch (Exception ex)
            {
                ex.ReportErrors();
            }
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void CalculationsListForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.DisposeForm();
        }

        /// <summary>
        /// Builds a bound text column. A format starting with "#" marks a number and is
        /// right-aligned: "#,##0.00" shows 1234.5 as 1,234.50 in an English culture, while the "d"
        /// and "g" date columns stay left-aligned.
        /// </summary>
        private static DataGridViewTextBoxColumn Column(string name, string property, string header, string format = null)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn { Name = name, DataPropertyName = property, HeaderText = header };
            column.DefaultCellStyle.Format = format;
            if (format != null && format.StartsWith("#"))
                column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            return column;
        }

        /// <summary>
        /// AutoGenerateColumns is off for both grids, so only the listed columns appear. The Load,
        /// FormClosed and click handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            dgvCalculations = new DataGridView();
            dgvTotals = new DataGridView();
            colDescription = Column("colDescription", "Description", "Description");
            colDateFrom = Column("colDateFrom", "DateFrom", "Date From", "d");
            colDateTo = Column("colDateTo", "DateTo", "Date To", "d");
            colStatus = Column("colStatus", "StatusString", "Status");
            colNumberOfSalesPersons = Column("colNumberOfSalesPersons", "NumberOfSalesPersons", "Sales Persons");
            colTotalDue = Column("colTotalDue", "TotalDue", "Total Due", "#,##0.00");
            colCreatedBy = Column("colCreatedBy", "CreatedBy", "Created By");
            colCreatedOn = Column("colCreatedOn", "CreatedOnLocal", "Created On", "g");
            colSalesPerson = Column("colSalesPerson", "SalesPersonExternalId", "Sales Person");
            colSalesPersonName = Column("colSalesPersonName", "SalesPersonName", "Name");
            colBracketFrom = Column("colBracketFrom", "CommissionBracketFrom", "Bracket From", "#,##0.00");
            colBracketUpTo = Column("colBracketUpTo", "CommissionBracketUpTo", "Bracket Up To", "#,##0.00");
            colAmountDue = Column("colAmountDue", "CommissionAmountDue", "Amount Due", "#,##0.00");
            colPostingStatus = Column("colPostingStatus", "PostingStatus", "Posting");
            colErpDocumentId = Column("colErpDocumentId", "ErpDocumentId", "Document");
            colErrorMessages = Column("colErrorMessages", "ErrorMessages", "Errors");
            cmdNew = new DevExpress.XtraEditors.SimpleButton();
            cmdReport = new DevExpress.XtraEditors.SimpleButton();
            cmdPost = new DevExpress.XtraEditors.SimpleButton();
            cmdDelete = new DevExpress.XtraEditors.SimpleButton();
            cmdClose = new DevExpress.XtraEditors.SimpleButton();
            ((ISupportInitialize)dgvCalculations).BeginInit();
            ((ISupportInitialize)dgvTotals).BeginInit();
            SuspendLayout();
            // 
            // dgvCalculations
            // 
            dgvCalculations.AllowUserToAddRows = false;
            dgvCalculations.AllowUserToDeleteRows = false;
            dgvCalculations.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            dgvCalculations.AutoGenerateColumns = false;
            dgvCalculations.Columns.AddRange(new DataGridViewColumn[] { colDescription, colDateFrom, colDateTo, colStatus, colNumberOfSalesPersons, colTotalDue, colCreatedBy, colCreatedOn });
            dgvCalculations.Location = new System.Drawing.Point(12, 12);
            dgvCalculations.MultiSelect = false;
            dgvCalculations.Name = "dgvCalculations";
            dgvCalculations.ReadOnly = true;
            dgvCalculations.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvCalculations.Size = new System.Drawing.Size(900, 220);
            dgvCalculations.TabIndex = 0;
            // 
            // dgvTotals
            // 
            dgvTotals.AllowUserToAddRows = false;
            dgvTotals.AllowUserToDeleteRows = false;
            dgvTotals.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvTotals.AutoGenerateColumns = false;
            dgvTotals.Columns.AddRange(new DataGridViewColumn[] { colSalesPerson, colSalesPersonName, colBracketFrom, colBracketUpTo, colAmountDue, colPostingStatus, colErpDocumentId, colErrorMessages });
            dgvTotals.Location = new System.Drawing.Point(12, 238);
            dgvTotals.Name = "dgvTotals";
            dgvTotals.ReadOnly = true;
            dgvTotals.Size = new System.Drawing.Size(900, 220);
            dgvTotals.TabIndex = 1;
            // 
            // cmdNew
            // 
            cmdNew.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cmdNew.Location = new System.Drawing.Point(12, 468);
            cmdNew.Name = "cmdNew";
            cmdNew.Size = new System.Drawing.Size(85, 23);
            cmdNew.TabIndex = 2;
            cmdNew.Text = "New...";
            cmdNew.Click += cmdNew_Click;
            // 
            // cmdReport
            // 
            cmdReport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cmdReport.Location = new System.Drawing.Point(103, 468);
            cmdReport.Name = "cmdReport";
            cmdReport.Size = new System.Drawing.Size(85, 23);
            cmdReport.TabIndex = 3;
            cmdReport.Text = "Report...";
            cmdReport.Click += cmdReport_Click;
            // 
            // cmdPost
            // 
            cmdPost.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cmdPost.Location = new System.Drawing.Point(194, 468);
            cmdPost.Name = "cmdPost";
            cmdPost.Size = new System.Drawing.Size(85, 23);
            cmdPost.TabIndex = 4;
            cmdPost.Text = "Post...";
            cmdPost.Click += cmdPost_Click;
            // 
            // cmdDelete
            // 
            cmdDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cmdDelete.Location = new System.Drawing.Point(285, 468);
            cmdDelete.Name = "cmdDelete";
            cmdDelete.Size = new System.Drawing.Size(85, 23);
            cmdDelete.TabIndex = 5;
            cmdDelete.Text = "Delete";
            cmdDelete.Click += cmdDelete_Click;
            // 
            // cmdClose
            // 
            cmdClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdClose.Location = new System.Drawing.Point(827, 468);
            cmdClose.Name = "cmdClose";
            cmdClose.Size = new System.Drawing.Size(85, 23);
            cmdClose.TabIndex = 6;
            cmdClose.Text = "Close";
            cmdClose.Click += cmdClose_Click;
            // 
            // CalculationsListForm
            // 
            CancelButton = cmdClose;
            ClientSize = new System.Drawing.Size(924, 503);
            Controls.Add(cmdClose);
            Controls.Add(cmdDelete);
            Controls.Add(cmdPost);
            Controls.Add(cmdReport);
            Controls.Add(cmdNew);
            Controls.Add(dgvTotals);
            Controls.Add(dgvCalculations);
            Name = "CalculationsListForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Calculations";
            FormClosed += CalculationsListForm_FormClosed;
            Load += CalculationsListForm_Load;
            ((ISupportInitialize)dgvCalculations).EndInit();
            ((ISupportInitialize)dgvTotals).EndInit();
            ResumeLayout(false);
        }
    }
}
