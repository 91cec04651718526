#nullable disable
namespace Commission_Calculator.Setup
{
    partial class CustomersForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            cmdCancel = new System.Windows.Forms.Button();
            cmdOK = new System.Windows.Forms.Button();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            dgvCustomers = new System.Windows.Forms.DataGridView();
            ExternalId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            GroupID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            CustomerName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dgvSalesSplit = new System.Windows.Forms.DataGridView();
            SalesPerson = new System.Windows.Forms.DataGridViewComboBoxColumn();
            SplitPercentage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvCustomers).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dgvSalesSplit).BeginInit();
            SuspendLayout();

            cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            cmdCancel.Location = new System.Drawing.Point(1874, 1067);
            cmdCancel.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new System.Drawing.Size(163, 58);
            cmdCancel.TabIndex = 5;
            cmdCancel.Text = "Cancel";
            cmdCancel.UseVisualStyleBackColor = true;
            cmdCancel.Click += cmdCancel_Click;

            cmdOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            cmdOK.Location = new System.Drawing.Point(1699, 1067);
            cmdOK.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new System.Drawing.Size(163, 58);
            cmdOK.TabIndex = 4;
            cmdOK.Text = "OK";
            cmdOK.UseVisualStyleBackColor = true;
            cmdOK.Click += cmdOK_Click;

            splitContainer1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            splitContainer1.Location = new System.Drawing.Point(26, 30);
            splitContainer1.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(dgvCustomers);
            splitContainer1.Panel2.Controls.Add(dgvSalesSplit);
            splitContainer1.Size = new System.Drawing.Size(2011, 1022);
            splitContainer1.SplitterDistance = 1082;
            splitContainer1.SplitterWidth = 9;
            splitContainer1.TabIndex = 6;

            dgvCustomers.AllowUserToAddRows = false;
            dgvCustomers.AllowUserToDeleteRows = false;
            dgvCustomers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvCustomers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { ExternalId, GroupID, CustomerName });
            dgvCustomers.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvCustomers.Location = new System.Drawing.Point(0, 0);
            dgvCustomers.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            dgvCustomers.Name = "dgvCustomers";
            dgvCustomers.ReadOnly = true;
            dgvCustomers.RowHeadersWidth = 82;
            dgvCustomers.Size = new System.Drawing.Size(1082, 1022);
            dgvCustomers.TabIndex = 0;
            dgvCustomers.DataError += dgvCustomers_DataError;

            ExternalId.DataPropertyName = "ExternalId";
            ExternalId.HeaderText = "External ID";
            ExternalId.MinimumWidth = 10;
            ExternalId.Name = "ExternalId";
            ExternalId.ReadOnly = true;
            ExternalId.Width = 101;

            GroupID.DataPropertyName = "GroupID";
            GroupID.HeaderText = "Group";
            GroupID.MinimumWidth = 10;
            GroupID.Name = "GroupID";
            GroupID.ReadOnly = true;
            GroupID.Width = 101;

            CustomerName.DataPropertyName = "Name";
            CustomerName.HeaderText = "Name";
            CustomerName.MinimumWidth = 10;
            CustomerName.Name = "CustomerName";
            CustomerName.ReadOnly = true;
            CustomerName.Width = 201;

            dgvSalesSplit.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvSalesSplit.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { SalesPerson, SplitPercentage });
            dgvSalesSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvSalesSplit.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            dgvSalesSplit.Location = new System.Drawing.Point(0, 0);
            dgvSalesSplit.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            dgvSalesSplit.Name = "dgvSalesSplit";
            dgvSalesSplit.RowHeadersWidth = 82;
            dgvSalesSplit.Size = new System.Drawing.Size(920, 1022);
            dgvSalesSplit.TabIndex = 0;
            dgvSalesSplit.DataError += dgvSalesSplit_DataError;
            dgvSalesSplit.EditingControlShowing += dgvSalesSplit_EditingControlShowing;

            SalesPerson.DataPropertyName = "SalesPersonId";
            SalesPerson.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            SalesPerson.HeaderText = "Sales Person";
            SalesPerson.MinimumWidth = 10;
            SalesPerson.Name = "SalesPerson";
            SalesPerson.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            SalesPerson.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            SalesPerson.Width = 200;

            SplitPercentage.DataPropertyName = "SplitPercentage";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "0.000000";
            SplitPercentage.DefaultCellStyle = dataGridViewCellStyle3;
            SplitPercentage.HeaderText = "Split Percent";
            SplitPercentage.MinimumWidth = 10;
            SplitPercentage.Name = "SplitPercentage";
            SplitPercentage.Width = 101;

            AutoScaleDimensions = new System.Drawing.SizeF(13F, 32F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(2063, 1152);
            Controls.Add(splitContainer1);
            Controls.Add(cmdCancel);
            Controls.Add(cmdOK);
            Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            FormClosed += CustomersForm_FormClosed;
            Name = "CustomersForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Customers";
            Load += CustomersForm_Load;
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvCustomers).EndInit();
            ((System.ComponentModel.ISupportInitialize)dgvSalesSplit).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.DataGridView dgvCustomers;
        private System.Windows.Forms.DataGridView dgvSalesSplit;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExternalId;
        private System.Windows.Forms.DataGridViewTextBoxColumn GroupID;
        private System.Windows.Forms.DataGridViewTextBoxColumn CustomerName;
        private System.Windows.Forms.DataGridViewComboBoxColumn SalesPerson;
        private System.Windows.Forms.DataGridViewTextBoxColumn SplitPercentage;
    }
}
