// Stand-in for the maker's Cove.GUI library: the table layout panel of its Windows Forms dialogs.
using System.ComponentModel;
using System.Windows.Forms;

namespace Cove.GUI
{
    public class OmniTableLayoutPanel : TableLayoutPanel
    {
        /// <summary>
        /// The panel joins the container, which disposes it with the form.
        /// </summary>
        public OmniTableLayoutPanel(IContainer container)
        {
            container?.Add(this);
        }
    }
}
