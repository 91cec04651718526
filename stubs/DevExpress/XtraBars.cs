// Stand-in for the DevExpress accordion (see README): a tree of groups and items on a plain TreeView. Clicking an
// item raises its Click event; SelectElement selects one.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Navigation
{
    public enum ElementStyle { Group, Item }
    public enum ImageLayoutMode { Default, AutoLayout, Stretch }

    public class OptionsMinimizing
    {
        public DefaultBoolean AllowMinimizeMode { get; set; }
    }

    public class ElementImageOptions
    {
        public int ImageIndex { get; set; } = -1;
        public ImageLayoutMode ImageLayoutMode { get; set; }
    }

    public class AccordionControlElement : Component
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public bool Expanded { get; set; }
        public ElementStyle Style { get; set; }
        public ElementImageOptions ImageOptions { get; } = new ElementImageOptions();
        public ItemCollection<AccordionControlElement> Elements { get; } = new ItemCollection<AccordionControlElement>();

        public event EventHandler Click;

        internal TreeNode Node { get; set; }

        internal void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class AccordionControl : TreeView, ISupportInitialize
    {
        public AccordionControl()
        {
            NodeMouseClick += (sender, e) => (e.Node.Tag as AccordionControlElement)?.RaiseClick();
        }

        public bool AllowItemSelection { get; set; }
        public ItemCollection<AccordionControlElement> Elements { get; } = new ItemCollection<AccordionControlElement>();
        public OptionsMinimizing OptionsMinimizing { get; } = new OptionsMinimizing();

        public ImageList Images
        {
            get => ImageList;
            set => ImageList = value;
        }

        public void SelectElement(AccordionControlElement element)
        {
            SelectedNode = element.Node;
        }

        public void BeginInit()
        {
        }

        /// <summary>
        /// Shows the elements the designer code added.
        /// </summary>
        public void EndInit()
        {
            // Nodes are built only here, so elements added or changed after EndInit (text,
            // Expanded, children) do not show in this stub, unlike DevExpress, where the accordion
            // follows later changes to its elements.
            Nodes.Clear();
            foreach (AccordionControlElement element in Elements)
                Nodes.Add(CreateNode(element));
        }

        private static TreeNode CreateNode(AccordionControlElement element)
        {
            TreeNode node = new TreeNode(element.Text) { Name = element.Name, Tag = element, ImageIndex = element.ImageOptions.ImageIndex, SelectedImageIndex = element.ImageOptions.ImageIndex };
            foreach (AccordionControlElement child in element.Elements)
                node.Nodes.Add(CreateNode(child));
            if (element.Expanded)
                node.Expand();
            return element.Node = node;
        }
    }
}
