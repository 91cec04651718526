/*
 * Reads customers and salespersons through the ERP interface and merges them into the local
 * database by ExternalId. Clicking Synchronize disables the button while SynchronizeAsync runs,
 * then re-enables it whatever the outcome. Records with no local match are added; matched records
 * get their name, and for customers their group, copied over. All changes are saved together, and
 * a line per change plus a summary appears in the log box. The context opened on Load lives until
 * close, when unsaved customer and salesperson changes are rolled back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DataAccess;
using ErpInterface;
using Helpers;
using Model.Setup;

namespace Commission_Calculator.Setup
{
    /// <summary>
    /// Reads the customers and salespersons of the accounting system: new ones are added, and the names and groups of
    /// known ones (by ExternalId) are updated.
    /// </summary>
    public class SynchronizeForm : DevExpress.XtraEditors.XtraForm
    {
        private CCContext _context;

        private DevExpress.XtraEditors.LabelControl lblHelp;
        internal TextBox txtLog;
        internal DevExpress.XtraEditors.SimpleButton cmdSynchronize;
        private DevExpress.XtraEditors.SimpleButton cmdClose;

        public SynchronizeForm()
        {
            InitializeComponent();
        }

        private void SynchronizeForm_Load(object sender, EventArgs e)
        {
            try
            {
                _context = Factory.GetDbContext();
            }
            catch (Exception ex)
            {
                ex.ReportErrors();
                Close();
            }
        }

        private async void cmdSynchronize_Click(object sender, EventArgs e)
        {
            try
            {
                // Disabled so that a second click cannot start an overlapping run on the same
                // context.
                cmdSynchronize.Enabled = false;
                await SynchronizeAsync();
            }
            catch (Exception ex)
            {
                ex.ReportErrors();
            }
            finally
            {
                Feedback.Hide();
                cmdSynchronize.Enabled = true;
            }
        }

        internal async Task SynchronizeAsync()
        {
            IErpInterface erp = Factory.GetErpInterface();
            // Both lists are read before anything is changed, so a failure while reading leaves
            // the context untouched.
            List<Customer> erpCustomers = await erp.GetCustomersAsync();
            List<SalesPerson> erpSalesPersons = await erp.GetSalesPersonsAsync();

            List<string> log = new List<string>();
            // Local rows are loaded once; rows added in the loop are not in this list, so an
            // ExternalId repeated in the ERP list is added once per occurrence.
            List<Customer> customers = _context.Customers.ToList();
            foreach (Customer erpCustomer in erpCustomers)
            {
                Customer customer = customers.FirstOrDefault(c => c.ExternalId == erpCustomer.ExternalId);
                if (customer == null)
                {
                    // The ERP object itself becomes the new row, with every field as read.
                    _context.Customers.Add(erpCustomer);
                    log.Add($"Added customer {erpCustomer.ExternalId} - {erpCustomer.Name}");
                }
                else if (customer.Name != erpCustomer.Name || customer.GroupID != erpCustomer.GroupID)
                {
                    customer.Name = erpCustomer.Name;
                    customer.GroupID = erpCustomer.GroupID;
                    log.Add($"Updated customer {customer.ExternalId} - {customer.Name}");
                }
            }

            List<SalesPerson> salesPersons = _context.SalesPersons.ToList();
            foreach (SalesPerson erpSalesPerson in erpSalesPersons)
            {
                SalesPerson salesPerson = salesPersons.FirstOrDefault(s => s.ExternalId == erpSalesPerson.ExternalId);
                if (salesPerson == null)
                {
                    _context.SalesPersons.Add(erpSalesPerson);
                    log.Add($"Added sales person {erpSalesPerson.ExternalId} - {erpSalesPerson.Name}");
                }
                else if (salesPerson.Name != erpSalesPerson.Name)
                {
                    salesPerson.Name = erpSalesPerson.Name;
                    log.Add($"Updated sales person {salesPerson.ExternalId} - {salesPerson.Name}");
                }
            }

            // One save covers both lists; if it throws, the log box is not refilled and the
            // pending changes stay in the context until close rolls them back.
            _context.SaveChanges();

            // log.Count is read before the summary is added, so it counts only change lines: 3
            // additions and 2 updates give "5 changes saved".
            log.Add($"{erpCustomers.Count} customers and {erpSalesPersons.Count} sales persons read; {log.Count} changes saved.");
            txtLog.Lines = log.ToArray();
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void SynchronizeForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // _context is null only when opening it on Load failed.
            _context?.RollBack<Customer, SalesPerson>();
            this.DisposeForm();
        }

        /// <summary>
        /// The log box is multiline and read-only and is anchored on all sides, so it grows with
        /// the form; Esc is mapped to Close.
        /// </summary>
        private void InitializeComponent()
        {
            lblHelp = new DevExpress.XtraEditors.LabelControl();
            txtLog = new TextBox();
            cmdSynchronize = new DevExpress.XtraEditors.SimpleButton();
            cmdClose = new DevExpress.XtraEditors.SimpleButton();
            SuspendLayout();
            // 
            // lblHelp
            // 
            lblHelp.Location = new System.Drawing.Point(12, 12);
            lblHelp.Name = "lblHelp";
            lblHelp.Text = "Reads the customers and sales persons from Sage 300, adds the new ones and updates the others.";
            // 
            // txtLog
            // 
            txtLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtLog.Location = new System.Drawing.Point(12, 36);
            txtLog.Multiline = true;
            txtLog.Name = "txtLog";
            txtLog.ReadOnly = true;
            txtLog.ScrollBars = ScrollBars.Vertical;
            txtLog.Size = new System.Drawing.Size(560, 300);
            txtLog.TabIndex = 0;
            // 
            // cmdSynchronize
            // 
            cmdSynchronize.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdSynchronize.Location = new System.Drawing.Point(396, 346);
            cmdSynchronize.Name = "cmdSynchronize";
            cmdSynchronize.Size = new System.Drawing.Size(85, 23);
            cmdSynchronize.TabIndex = 1;
            cmdSynchronize.Text = "Synchronize";
            cmdSynchronize.Click += cmdSynchronize_Click;
            // 
            // cmdClose
            // 
            cmdClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdClose.Location = new System.Drawing.Point(487, 346);
            cmdClose.Name = "cmdClose";
            cmdClose.Size = new System.Drawing.Size(85, 23);
            cmdClose.TabIndex = 2;
            cmdClose.Text = "Close";
            cmdClose.Click += cmdClose_Click;
            // 
            // SynchronizeForm
            // 
            CancelButton = cmdClose;
            ClientSize = new System.Drawing.Size(584, 381);
            Controls.Add(cmdClose);
            Controls.Add(cmdSynchronize);
            Controls.Add(txtLog);
            Controls.Add(lblHelp);
            Name = "SynchronizeForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Synchronize";
            FormClosed += SynchronizeForm_FormClosed;
            Load += SynchronizeForm_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
