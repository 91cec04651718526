
namespace Commission_Calculator.Setup
{
    partial class SalesPersonsForm
    {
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
        ///  <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            dgv = new System.Windows.Forms.DataGridView();
            ExternalId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            SPName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            RateTable = new System.Windows.Forms.DataGridViewComboBoxColumn();
            PaymentMethod = new System.Windows.Forms.DataGridViewComboBoxColumn();
            VendorId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            EmployeeId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            LiabilityAccount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            EarningCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            cmdOK = new System.Windows.Forms.Button();
            cmdCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)dgv).BeginInit();
            SuspendLayout();
            // 
            // dgv
            // 
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { ExternalId, SPName, RateTable, PaymentMethod, VendorId, EmployeeId, LiabilityAccount, EarningCode });
            dgv.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            dgv.Location = new System.Drawing.Point(14, 14);
            dgv.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            dgv.Name = "dgv";
            dgv.Size = new System.Drawing.Size(896, 352);
            dgv.TabIndex = 0;
            dgv.CellParsing += dgv_CellParsing;
            dgv.CellValidating += dgv_CellValidating;
            dgv.DataError += dgv_DataError;
            dgv.EditingControlShowing += dgv_EditingControlShowing;
            // 
            // ExternalId
            // 
            ExternalId.DataPropertyName = "ExternalId";
            ExternalId.HeaderText = "External ID";
            ExternalId.Name = "ExternalId";
            ExternalId.ReadOnly = true;
            ExternalId.Width = 101;
            // 
            // SPName
            // 
            SPName.DataPropertyName = "Name";
            SPName.HeaderText = "Name";
            SPName.Name = "SPName";
            SPName.ReadOnly = true;
            SPName.Width = 200;
            // 
            // RateTable
            // 
            RateTable.DataPropertyName = "RateTableId";
            RateTable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            RateTable.HeaderText = "RateTable";
            RateTable.Name = "RateTable";
            RateTable.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            RateTable.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            RateTable.Width = 150;
            // 
            // PaymentMethod
            // 
            PaymentMethod.DataPropertyName = "PaymentMethod";
            PaymentMethod.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            PaymentMethod.HeaderText = "Payment Method";
            PaymentMethod.Name = "PaymentMethod";
            PaymentMethod.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            PaymentMethod.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            PaymentMethod.Width = 150;
            // 
            // VendorId
            // 
            VendorId.DataPropertyName = "VendorId";
            VendorId.HeaderText = "Vendor ID";
            VendorId.Name = "VendorId";
            // 
            // EmployeeId
            // 
            EmployeeId.DataPropertyName = "EmployeeId";
            EmployeeId.HeaderText = "Employee ID";
            EmployeeId.Name = "EmployeeId";
            // 
            // LiabilityAccount
            // 
            LiabilityAccount.DataPropertyName = "LiabilityAccount";
            LiabilityAccount.HeaderText = "Liability Account";
            LiabilityAccount.Name = "LiabilityAccount";
            LiabilityAccount.Width = 150;
            // 
            // EarningCode
            // 
            EarningCode.DataPropertyName = "EarningCode";
            EarningCode.HeaderText = "Earning Code";
            EarningCode.Name = "EarningCode";
            EarningCode.Width = 150;
            // 
            // cmdOK
            // 
            cmdOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            cmdOK.Location = new System.Drawing.Point(728, 373);
            cmdOK.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new System.Drawing.Size(88, 27);
            cmdOK.TabIndex = 1;
            cmdOK.Text = "OK";
            cmdOK.UseVisualStyleBackColor = true;
            cmdOK.Click += cmdOK_Click;
            // 
            // cmdCancel
            // 
            cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            cmdCancel.Location = new System.Drawing.Point(823, 373);
            cmdCancel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new System.Drawing.Size(88, 27);
            cmdCancel.TabIndex = 2;
            cmdCancel.Text = "Cancel";
            cmdCancel.UseVisualStyleBackColor = true;
            cmdCancel.Click += cmdCancel_Click;
            // 
            // SalesPersonsForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(924, 413);
            Controls.Add(cmdCancel);
            Controls.Add(cmdOK);
            Controls.Add(dgv);
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "SalesPersonsForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Sales Persons";
            FormClosed += SalesPersonsForm_FormClosed;
            Load += SalesPersonsForm_Load;
            ((System.ComponentModel.ISupportInitialize)dgv).EndInit();
            ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExternalId;
        private System.Windows.Forms.DataGridViewTextBoxColumn SPName;
        private System.Windows.Forms.DataGridViewComboBoxColumn RateTable;
        private System.Windows.Forms.DataGridViewComboBoxColumn PaymentMethod;
        private System.Windows.Forms.DataGridViewTextBoxColumn VendorId;
        private System.Windows.Forms.DataGridViewTextBoxColumn EmployeeId;
        private System.Windows.Forms.DataGridViewTextBoxColumn LiabilityAccount;
        private System.Windows.Forms.DataGridViewTextBoxColumn EarningCode;
    }
}
