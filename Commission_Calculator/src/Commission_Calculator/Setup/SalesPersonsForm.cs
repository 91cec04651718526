/*
 * Lets the user edit sales persons in a grid and save or discard the edits as one batch. On load,
 * one database context fills the rate table and payment method drop-downs and binds the grid to
 * the context's sales person list. That context then stays open for the life of the form, so grid
 * edits collect in it. OK saves them through the context, Cancel rolls them back, and closing the
 * form hands it to Factory.DisposeForm.
 */
using Model;
using Model.Setup;
using DataAccess;
using Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace Commission_Calculator.Setup
{
    using System.Windows.Forms.VisualStyles;
    using ComboBox = System.Windows.Forms.ComboBox;
    using DataGridView = System.Windows.Forms.DataGridView;
    using DataGridViewCell = System.Windows.Forms.DataGridViewCell;
    using DataGridViewColumn = System.Windows.Forms.DataGridViewColumn;
    using DataGridViewTextBoxColumn = System.Windows.Forms.DataGridViewTextBoxColumn;

    /// <summary>
    /// Sales persons form.
    /// </summary>
    public partial class SalesPersonsForm : Form
    {
        /// <summary>
        /// Shared by Load, OK and Cancel, so every edit in the grid goes through this one context.
        /// </summary>
        private CCContext _context;
        private List<RateTable> _rateTables;

        public SalesPersonsForm()
        {
            InitializeComponent();
        }

        private void SalesPersonsForm_Load(object sender, EventArgs e)
        {
            try
            {
                _context = Factory.GetDbContext();
                // Sorting by Description puts the rate table drop-down in alphabetical order.
                _rateTables = _context.RateTables.OrderBy(t => t.Description).ToList();
                var rateTableColumn = (DataGridViewComboBoxColumn)dgv.Columns["RateTable"]!;
                rateTableColumn.DataSource = _rateTables;
                rateTableColumn.DisplayMember = "Description";
                // The cell stores the selected table's Id, which is what the column's RateTableId
                // binding expects.
                rateTableColumn.ValueMember = "Id";

                var paymentMethodColumn = (DataGridViewComboBoxColumn)dgv.Columns["PaymentMethod"]!;
                paymentMethodColumn.DataSource = EnumHelper.GetDescriptionsAndValues(
                    typeof(PaymentMethodEnum));
                paymentMethodColumn.DisplayMember = "Name";
                // Cells hold the enum value while the list shows each value's description.
                paymentMethodColumn.ValueMember = "Value";
                dgv.ShowLookupNames();

                // Set before DataSource so the grid keeps only the designer columns and adds none
                // of its own.
                dgv.AutoGenerateColumns = false;
                dgv.DataSource = _context.GetSalesPersonsBindingList();
            }
            catch (Exception ex)
            {
                General.ReportErrors(ex);
                // If loading fails, the form closes rather than showing a grid with no data.
                Close();
            }
        }


        #region event handlers


        private void cmdCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Discards the pending grid edits in the context before the form closes.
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
                // If saving throws, the error is reported and the form stays open with the edits
                // still in place.
                _context.SaveChanges();
                Close();
            }
            catch (Exception ex)
            {
                General.ReportErrors(ex);
            }
        }
        #endregion

        private void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
        }

        private void dgv_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
        }

        private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling this event replaces the grid's default error dialog with the program's own
            // error report.
            General.ReportErrors(e.Exception!);
        }

        private void dgv_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            Debug.Print(e.FormattedValue?.ToString());
            
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // Column widths are scaled by the same factor as the form, so the columns keep their
            // size relative to the grid.
            dgv.ScaleColumns(factor);
        }

        private void SalesPersonsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Factory.DisposeForm(this);
        }

    }
}
