// Stand-in for the maker's GUI controls that the UI names CoveUtil.UI.WinForms: a list view and a
// tree view that paint without flicker (double-buffered); the tree view can keep its scroll
// position over a rebuild.
using System.Windows.Forms;

namespace CoveUtil.UI.WinForms
{
    public class SmoothListView : ListView
    {
        public SmoothListView()
        {
            DoubleBuffered = true;
        }
    }

    public class SmoothTreeView : TreeView
    {
        public SmoothTreeView()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// The place of the top visible node among the visible nodes.
        /// </summary>
        public int GetScrollPosition()
        {
            int position = 0;
            var top = TopNode;
            for (var node = Nodes.Count > 0 ? Nodes[0] : null; node != null && node != top; node = node.NextVisibleNode)
                position++;
            return top == null ? 0 : position;
        }

        /// <summary>
        /// Scrolls so that the visible node at this place is at the top.
        /// </summary>
        public void SetScrollPosition(int position)
        {
            var node = Nodes.Count > 0 ? Nodes[0] : null;
            for (int i = 0; i < position && node?.NextVisibleNode != null; i++)
                node = node.NextVisibleNode;
            if (node != null)
                TopNode = node;
        }
    }
}
