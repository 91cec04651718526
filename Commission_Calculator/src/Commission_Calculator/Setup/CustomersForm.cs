/*
 * Shows customers and lets the user edit which sales persons share each one and at what
 * percentage, then save or discard all edits through one database context. Load takes the context
 * from Factory and binds the customer grid. It also binds a split grid chained to the customer
 * binding, so the splits shown follow the selected customer. OK checks the splits before saving,
 * Cancel rolls back, and closing hands the form back to Factory.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using DataAccess;
using Helpers;

namespace Commission_Calculator.Setup
{
    public partial class CustomersForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set in Load and used later by both the OK and Cancel handlers.
        /// </summary>
        private CCContext _context;
        private BindingList<Model.Setup.Customer> _customers;

        public CustomersForm()
        {
            InitializeComponent();
        }

        private void CustomersForm_Load(object sender, EventArgs e)
        {
            try
            {
                _context = Factory.GetDbContext();

                _customers = _context.GetCustomersBindingList();

                var customers = new BindingSource();
                customers.DataSource = _customers;

                dgvCustomers.AutoGenerateColumns = false;
                dgvCustomers.DataSource = customers;

                var salesSplits = new BindingSource();
                // Binding to the customer BindingSource rather than the list, with DataMember
                // SalesSplits, makes this a detail view of the current customer's splits that
                // switches as the selection moves.
                salesSplits.DataSource = customers;
                salesSplits.DataMember = "SalesSplits";

                dgvSalesSplit.AutoGenerateColumns = false;
                dgvSalesSplit.DataSource = salesSplits;

                // Sales person dropdown
                var salesPersonColumn = (DataGridViewComboBoxColumn)dgvSalesSplit.Columns["SalesPerson"];
                // The dropdown stores a sales person's Id into the split's SalesPersonId and shows
                // Name; the list is sorted by name and read once at load.
                salesPersonColumn.DataSource = _context.SalesPersons.OrderBy(sp => sp.Name).ToList();
                salesPersonColumn.DisplayMember = "Name";
                salesPersonColumn.ValueMember = "Id";
            }
            catch (Exception ex)
            {
                General.ReportErrors(ex);
                // A failed load closes the form rather than leaving unbound grids open.
                Close();
            }
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            try
            {
                _context.RollBack();
                Close();
            }
            catch (Exception ex)
            {
                General.ReportErrors(ex);
            }
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            try
            {
                //// Validate that the split percentages equal 100 per customer
                var badCustomers = _customers.Where(c => c.SalesSplits.Count > 0).Where(c => c.SalesSplits.Sum(sp => sp.SplitPercentage) != 100);
                // Customers with no splits pass. Otherwise the sum must be exactly 100: 60 and 40
                // pass, 60 and 30 fail, and three splits of 33.333333 total 99.999999 and fail.
                if (badCustomers.Any())
                {
                    Feedback.UIMessage("The following customers have salespersons assigned to them, but the sales split does not add up to 100%: " + badCustomers.Select(c => c.ExternalId + "-" + c.Name).ToString(", ", "'", "'"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false, TraceEventType.Information);
                    return;
                }

                //// Validate that sales persons are not duplicated within a customer
                var repeatingCustomers = _customers.Where(c => !(c.SalesSplits.Select(sp => sp.SalesPersonId).Count() ==
                    c.SalesSplits.Select(sp => sp.SalesPersonId).Distinct().Count()));
                // A customer repeats a sales person when its id count exceeds its distinct id
                // count, e.g. ids 1, 1, 2 give 3 against 2.
                if (repeatingCustomers.Any())
                {
                    Feedback.UIMessage("The following customers have the same sales person assigned multiple times: " + repeatingCustomers.Select(c => c.ExternalId + "-" + c.Name).ToString(", ", "'", "'"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false, TraceEventType.Information);
                    return;
                }

                // Reached only when both checks pass; a failed check returns and leaves the form
                // open with edits kept.
                _context.SaveChanges();
                Close();
            }
            catch (Exception ex)
            {
                General.ReportErrors(ex);
            }
        }

        /// <summary>
        /// Handling DataError reports the exception through General.ReportErrors instead of the
        /// grid's default error dialog.
        /// </summary>
        private void dgvCustomers_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            General.ReportErrors(e.Exception);
        }

        private void dgvSalesSplit_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            General.ReportErrors(e.Exception);
        }

        private void dgvSalesSplit_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
        {
            // Base scaling runs first, then both grids' columns are scaled by the same factor.
            base.ScaleControl(factor, specified);
            dgvCustomers.ScaleColumns(factor);
            dgvSalesSplit.ScaleColumns(factor);
        }

        // Ensure that the form is removed from the factory when it closes.
        private void CustomersForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Factory.DisposeForm(this);
        }
    }
}
