// Stand-in for the DevExpress WinForms grid (see README): a GridControl shows its main GridView's columns in a plain
// DataGridView bound to the grid's data source, with a footer for column sums. Where the view is editable and the
// embedded navigator is on, the navigator's Append and Remove buttons add and delete rows; an edited value goes
// through ValidatingEditor first. A lookup column shows and takes its items by their display member.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;

        private object _dataSource;

        public GridControl()
        {
            // A value the field cannot take stays in the editor, and the cell shows why, as a refused one does.
            Grid.DataError += (sender, e) =>
            {
                e.ThrowException = false;
                Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = e.Exception.Message;
            };
            Grid.CellValidating += (sender, e) => View?.RaiseValidatingEditor(e);
            // A click on a row's header focuses the row, as a click on DevExpress's row indicator does; Mono raises no
            // RowHeaderMouseClick.
            Grid.MouseClick += (sender, e) =>
            {
                DataGridView.HitTestInfo hit = Grid.HitTest(e.X, e.Y);
                if (hit.Type == DataGridViewHitTestType.RowHeader)
                    Grid.CurrentCell = Grid[Grid.CurrentCell?.ColumnIndex ?? 0, hit.RowIndex];
            };
            Grid.RowsAdded += (sender, e) => UpdateFooter();
            Grid.RowsRemoved += (sender, e) => UpdateFooter();
            Grid.CellValueChanged += (sender, e) => UpdateFooter();
            Grid.DataBindingComplete += (sender, e) => UpdateFooter();
            Navigator.Items.Add(new ToolStripButton("Append", null, (sender, e) => Append()) { Name = "Append" });
            Navigator.Items.Add(new ToolStripButton("Remove", null, (sender, e) => Remove()) { Name = "Remove" });
            Controls.Add(Grid);
            Controls.Add(Footer);
            Controls.Add(Navigator);
        }

        internal DataGridView Grid { get; } = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
        internal ToolStrip Navigator { get; } = new NavigatorStrip { Dock = DockStyle.Bottom, GripStyle = ToolStripGripStyle.Hidden, Visible = false };
        internal Label Footer { get; } = new Label { Dock = DockStyle.Bottom, Visible = false, TextAlign = System.Drawing.ContentAlignment.MiddleRight };
        internal ToolTip ErrorTip { get; } = new ToolTip();

        /// <summary>
        /// The navigator keeps its height when its form is scaled, as its buttons keep their font.
        /// </summary>
        private class NavigatorStrip : ToolStrip
        {
            protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified) => base.ScaleControl(new System.Drawing.SizeF(factor.Width, 1), specified);
        }

        public BaseView MainView { get; set; }
        public ItemCollection<BaseView> ViewCollection { get; } = new ItemCollection<BaseView>();
        public ItemCollection<RepositoryItem> RepositoryItems { get; } = new ItemCollection<RepositoryItem>();
        public NavigatorBase EmbeddedNavigator { get; } = new NavigatorBase();
        public bool UseEmbeddedNavigator { get; set; }

        private GridView View => MainView as GridView;

        /// <summary>
        /// Binds the view's visible columns to the list.
        /// </summary>
        public object DataSource
        {
            get => _dataSource;
            set
            {
                _dataSource = value;
                GridView view = View;
                bool editable = view?.OptionsBehavior.Editable ?? true;
                Grid.ReadOnly = !editable;
                Navigator.Visible = editable && UseEmbeddedNavigator;
                Grid.Columns.Clear();
                foreach (GridColumn column in view?.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex) ?? Enumerable.Empty<GridColumn>())
                    Grid.Columns.Add(column.CreateColumn(view));
                Footer.Visible = view?.OptionsView.ShowFooter ?? false;
                Grid.DataSource = value is BindingSource detail && detail.DataMember.Length > 0 ? Follow(detail) : value;
                UpdateFooter();
            }
        }

        /// <summary>
        /// A detail list (a binding source over a member of its master's current row) is shown through a binding source
        /// of the grid's own over each list its master hands it. Mono's detail source keeps its position when it takes
        /// the next list, which may have fewer rows, and its grid keeps the fields of the list it had while the master
        /// had no rows; the grid would fail on the one and leave its cells unbound with the other.
        /// </summary>
        private BindingSource Follow(BindingSource detail)
        {
            detail.ListChanged += (sender, e) =>
            {
                if (Grid.DataSource is BindingSource rows && rows.List != detail.List)
                    Grid.DataSource = new BindingSource(detail.List, "");
            };
            return new BindingSource(detail.List, "");
        }

        private CurrencyManager Manager => (CurrencyManager)Grid.BindingContext[Grid.DataSource, Grid.DataMember];

        /// <summary>
        /// Adds an item to the list, focuses its first editable cell and raises InitNewRow for it.
        /// </summary>
        private void Append()
        {
            Grid.EndEdit();
            Manager.AddNew();
            Manager.EndCurrentEdit();
            int row = Manager.Position;
            // Mono's binding source does not hand the commit on to its list, which may hold the new item back until then.
            System.Collections.IList list = Manager.List;
            while (list is BindingSource source)
                list = source.List;
            (list as ICancelAddNew)?.EndNew(row);
            Grid.Focus();
            Grid.CurrentCell = Grid.Rows[row].Cells.Cast<DataGridViewCell>().First(c => c.Visible && !c.ReadOnly);
            View?.RaiseInitNewRow(row);
        }

        /// <summary>
        /// Closes the editor, whose text belongs to the focused row, then deletes that row; the row that takes its place
        /// is focused, and the list's position follows it. Mono's grid moves to the next row before it drops the removed
        /// one, and hands the list that row's old index, one past it once the row is gone.
        /// </summary>
        private void Remove()
        {
            Grid.CancelEdit();
            ErrorTip.Hide(Grid);
            if (Manager.Count > 0)
                Manager.RemoveAt(Manager.Position);
            if (Grid.CurrentCell != null)
                Manager.Position = Grid.CurrentCell.RowIndex;
        }

        /// <summary>
        /// Each column's sums over the rows, in the summary's display format.
        /// </summary>
        private void UpdateFooter()
        {
            if (!Footer.Visible)
                return;

            IEnumerable<object> items = Grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.DataBoundItem).Where(i => i != null).ToList();
            Footer.Text = string.Join("   ", View.Columns.SelectMany(c => c.Summary).Select(s =>
                string.Format(s.DisplayFormat ?? "{0}", items.Sum(i => Convert.ToDecimal(TypeDescriptor.GetProperties(i)[s.FieldName]?.GetValue(i) ?? 0m)))));
        }

        /// <summary>
        /// The grid lets go of its list, which may outlive it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Grid.DataSource = null;
                ErrorTip.Dispose();
            }
            base.Dispose(disposing);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class NavigatorBase
    {
        public Padding Margin { get; set; }
    }

    public class GridSummaryItem
    {
        public DevExpress.Data.SummaryItemType SummaryType { get; set; }
        public string FieldName { get; set; }
        public string DisplayFormat { get; set; }
    }

    public class GridColumnSummaryItem : GridSummaryItem
    {
        public GridColumnSummaryItem(DevExpress.Data.SummaryItemType summaryType, string fieldName, string displayFormat)
        {
            SummaryType = summaryType;
            FieldName = fieldName;
            DisplayFormat = displayFormat;
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool ReadOnly { get; set; }
    }

    public class OptionsColumnEditForm
    {
        public string Caption { get; set; }
    }

    public class GridColumn : Component
    {
        private bool _visible;

        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; }
        public int MinWidth { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnEditForm OptionsEditForm { get; } = new OptionsColumnEditForm();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public ItemCollection<GridSummaryItem> Summary { get; } = new ItemCollection<GridSummaryItem>();

        internal DataGridViewColumn Column { get; private set; }

        /// <summary>
        /// Hiding a bound column hides it in the grid too.
        /// </summary>
        public bool Visible
        {
            get => _visible;
            set
            {
                _visible = value;
                if (Column != null)
                    Column.Visible = value;
            }
        }

        internal DataGridViewColumn CreateColumn(GridView view)
        {
            DataGridViewColumn column;
            if (ColumnEdit is RepositoryItemLookUpEdit)
                column = new DataGridViewComboBoxColumn { CellTemplate = new LookUpCell() };
            else
                column = new DataGridViewTextBoxColumn();

            column.DataPropertyName = FieldName;
            column.Name = Name ?? FieldName;
            column.HeaderText = Caption ?? FieldName;
            column.ReadOnly = OptionsColumn.ReadOnly;
            column.SortMode = view.OptionsCustomization.AllowSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            column.MinimumWidth = Math.Max(MinWidth, 2);
            if (Width > 0)
                column.Width = Width;
            column.DefaultCellStyle.Format = DisplayFormat.FormatString;
            if (AppearanceCell.TextOptions.HAlignment == HorzAlignment.Far)
                column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            column.Tag = this;
            return Column = column;
        }
    }

    /// <summary>
    /// A cell of a lookup column: it offers the lookup's list, shows an item by its display member and takes a picked
    /// name back as its value member. Mono's combo box cell shows the value, and parses the name as a value of the
    /// field's type.
    /// </summary>
    internal class LookUpCell : DataGridViewComboBoxCell
    {
        private RepositoryItemLookUpEdit LookUp => (OwningColumn?.Tag as GridColumn)?.ColumnEdit as RepositoryItemLookUpEdit;

        public override object DataSource => LookUp?.DataSource;
        public override string DisplayMember => LookUp?.DisplayMember;
        public override string ValueMember => LookUp?.ValueMember;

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

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class OptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    public class OptionsDetail
    {
        public bool EnableMasterViewMode { get; set; }
    }

    public class OptionsEditForm
    {
        public int PopupEditFormWidth { get; set; }
    }

    public class OptionsView
    {
        public bool ShowGroupPanel { get; set; }
        public bool ShowFooter { get; set; }
    }

    public class OptionsCustomization
    {
        public bool AllowGroup { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
    }

    public class OptionsFilter
    {
        public bool AllowFilterEditor { get; set; } = true;
    }

    public class InitNewRowEventArgs : EventArgs
    {
        public InitNewRowEventArgs(int rowHandle)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; }
    }

    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    /// <summary>
    /// Row handles are row positions in the grid, which follow the list since the grid does not sort a bound list.
    /// </summary>
    public class GridView : BaseView
    {
        public ItemCollection<GridColumn> Columns { get; } = new ItemCollection<GridColumn>();
        public GridControl GridControl { get; set; }
        public int DetailHeight { get; set; }
        public int LevelIndent { get; set; }
        public int PreviewIndent { get; set; }
        public OptionsBehavior OptionsBehavior { get; } = new OptionsBehavior();
        public OptionsDetail OptionsDetail { get; } = new OptionsDetail();
        public OptionsEditForm OptionsEditForm { get; } = new OptionsEditForm();
        public OptionsView OptionsView { get; } = new OptionsView();
        public OptionsCustomization OptionsCustomization { get; } = new OptionsCustomization();
        public OptionsFilter OptionsFilter { get; } = new OptionsFilter();

        public event InitNewRowEventHandler InitNewRow;
        public event BaseContainerValidateEditorEventHandler ValidatingEditor;

        private DataGridView Grid => GridControl.Grid;

        public int FocusedRowHandle => Grid.CurrentCell?.RowIndex ?? GridControl.InvalidRowHandle;

        public GridColumn FocusedColumn
        {
            get => Grid.CurrentCell?.OwningColumn.Tag as GridColumn;
            set
            {
                if (Grid.CurrentCell != null && value?.Column?.DataGridView == Grid)
                    Grid.CurrentCell = Grid[value.Column.Index, Grid.CurrentCell.RowIndex];
            }
        }

        public int GetDataSourceRowIndex(int rowHandle) => rowHandle >= 0 && rowHandle < Grid.Rows.Count ? rowHandle : -1;

        public int GetRowHandle(int dataSourceIndex) => dataSourceIndex;

        /// <summary>
        /// Sets the bound item's property and shows the new value.
        /// </summary>
        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            object item = Grid.Rows[rowHandle].DataBoundItem;
            PropertyDescriptor property = TypeDescriptor.GetProperties(item)[fieldName];
            property.SetValue(item, value == null ? null : Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
            Grid.InvalidateRow(rowHandle);
        }

        public void BestFitColumns()
        {
            Grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        internal void RaiseInitNewRow(int rowHandle)
        {
            InitNewRow?.Invoke(this, new InitNewRowEventArgs(rowHandle));
        }

        /// <summary>
        /// A value the user typed is offered to ValidatingEditor before it is taken; a refused one stays in the editor,
        /// and the cell shows the error, at once in a tooltip below the editor as DevExpress does.
        /// </summary>
        internal void RaiseValidatingEditor(DataGridViewCellValidatingEventArgs e)
        {
            if (!Grid.IsCurrentCellInEditMode)
                return;

            BaseContainerValidateEditorEventArgs args = new BaseContainerValidateEditorEventArgs(e.FormattedValue);
            ValidatingEditor?.Invoke(this, args);
            e.Cancel = !args.Valid;
            Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = args.Valid ? "" : args.ErrorText;
            System.Drawing.Rectangle cell = Grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            if (args.Valid)
                GridControl.ErrorTip.Hide(Grid);
            else
                GridControl.ErrorTip.Show(args.ErrorText, Grid, cell.Left, cell.Bottom, GridControl.ErrorTip.AutoPopDelay);
        }
    }
}
