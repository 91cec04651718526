using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Helpers
{
    /// <summary>
    /// Messages to the user, and the progress display the plug-ins report to.
    /// </summary>
    public static class Feedback
    {
        private static ProgressForm _progressForm;

        /// <summary>
        /// Shows a message box and gives the answer; the tests put their own answer here, so that no box waits for a
        /// click.
        /// </summary>
        internal static Func<string, MessageBoxButtons, MessageBoxIcon, DialogResult> ShowMessage =
            (message, buttons, icon) => MessageBox.Show(message, Application.ProductName, buttons, icon);

        public static DialogResult UIMessage(this string message, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.Information,
            bool writeToLog = false, TraceEventType logType = TraceEventType.Information)
        {
            if (writeToLog)
                Trace.WriteLine(message, logType.ToString());
            return ShowMessage(message, buttons, icon);
        }

        /// <summary>
        /// Shows each message in the progress display, on the thread of the program's windows, and writes it to the
        /// trace when asked.
        /// </summary>
        public static IProgress<FeedbackUpdateStatusDataModel> Progress { get; } = new ProgressDisplay();

        public static void Hide()
        {
            _progressForm?.Close();
            _progressForm = null;
        }

        private class ProgressDisplay : IProgress<FeedbackUpdateStatusDataModel>
        {
            public void Report(FeedbackUpdateStatusDataModel value)
            {
                if (value.WriteToLog)
                    Trace.WriteLine(value.Message, value.LogType.ToString());

                Form window = Application.OpenForms.Cast<Form>().FirstOrDefault();
                if (window != null && window.InvokeRequired)
                    window.BeginInvoke((Action)(() => Show(value.Message)));
                else
                    Show(value.Message);
            }

            private static void Show(string message)
            {
                if (_progressForm == null || _progressForm.IsDisposed)
                {
                    _progressForm = new ProgressForm();
                    _progressForm.Show();
                }
                _progressForm.lblMessage.Text = message;
                _progressForm.Refresh();
            }
        }

        private class ProgressForm : DevExpress.XtraEditors.XtraForm
        {
            internal DevExpress.XtraEditors.LabelControl lblMessage;

            public ProgressForm()
            {
                InitializeComponent();
            }

            private void InitializeComponent()
            {
                lblMessage = new DevExpress.XtraEditors.LabelControl();
                SuspendLayout();
                // 
                // lblMessage
                // 
                lblMessage.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
                lblMessage.Dock = DockStyle.Fill;
                lblMessage.Name = "lblMessage";
                lblMessage.Padding = new Padding(12);
                // 
                // ProgressForm
                // 
                ClientSize = new Size(460, 80);
                ControlBox = false;
                Controls.Add(lblMessage);
                FormBorderStyle = FormBorderStyle.FixedDialog;
                Name = "ProgressForm";
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.CenterScreen;
                Text = "Please wait...";
                TopMost = true;
                ResumeLayout(false);
            }
        }
    }

    public static class DataGridViewExtensions
    {
        /// <summary>
        /// Scales the column widths, which form scaling leaves as they are.
        /// </summary>
        public static void ScaleColumns(this DataGridView grid, System.Drawing.SizeF factor)
        {
            foreach (DataGridViewColumn column in grid.Columns)
                column.Width = (int)Math.Round(column.Width * factor.Width);
        }

        /// <summary>
        /// Gives the grid's drop-down columns cells that show an item by its display member and take a picked name back
        /// as its value member, as .NET's do; Mono's show the value, and parse the name as a value of the bound
        /// property's type. Call it before the grid gets its rows: the rows take their cells from the columns then.
        /// </summary>
        public static void ShowLookupNames(this DataGridView grid)
        {
            foreach (DataGridViewComboBoxColumn column in grid.Columns.OfType<DataGridViewComboBoxColumn>())
                column.CellTemplate = new LookupCell { DataSource = column.DataSource, DisplayMember = column.DisplayMember, ValueMember = column.ValueMember, FlatStyle = column.FlatStyle };
        }

        private class LookupCell : DataGridViewComboBoxCell
        {
            private static object Member(object item, string member) => string.IsNullOrEmpty(member) ? item : TypeDescriptor.GetProperties(item)[member].GetValue(item);

            private object Find(string member, object value) => (DataSource as System.Collections.IEnumerable)?.Cast<object>().FirstOrDefault(i => Equals(Member(i, member), value));

            /// <summary>
            /// The item's name; blank where no item has the value.
            /// </summary>
            protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
            {
                object item = Find(ValueMember, value);
                return item == null ? "" : Member(item, DisplayMember)?.ToString();
            }

            /// <summary>
            /// The picked item's value; a cell left with nothing picked keeps its value.
            /// </summary>
            public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
            {
                object item = Find(DisplayMember, formattedValue);
                return item == null ? Value : Member(item, ValueMember);
            }

            /// <summary>
            /// The drop-down opens on the cell's item. Mono's selects the list's first item; with no item to select, the
            /// second -1 clears it.
            /// </summary>
            public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
            {
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
                ComboBox box = (ComboBox)DataGridView.EditingControl;
                int index = box.FindStringExact(initialFormattedValue as string ?? "");
                box.SelectedIndex = index;
                box.SelectedIndex = index;
            }
        }
    }
}
