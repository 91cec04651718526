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
        /// Shows a lookup cell by its item's display member. Mono draws the cell's value itself, an Id for instance.
        /// </summary>
        public static void ShowLookupNames(this DataGridView grid)
        {
            grid.CellFormatting += (sender, e) =>
            {
                if (e.RowIndex < 0 || e.Value == null || !(grid.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn column) || !(column.DataSource is System.Collections.IEnumerable items))
                    return;

                object item = items.Cast<object>().FirstOrDefault(i => Equals(string.IsNullOrEmpty(column.ValueMember) ? i : TypeDescriptor.GetProperties(i)[column.ValueMember].GetValue(i), e.Value));
                if (item != null)
                {
                    e.Value = TypeDescriptor.GetProperties(item)[column.DisplayMember].GetValue(item);
                    e.FormattingApplied = true;
                }
            };
        }
    }
}
