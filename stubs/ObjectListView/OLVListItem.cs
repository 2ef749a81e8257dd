// Stand-in for ObjectListView's OLVListItem: a WinForms ListViewItem that remembers the model object it shows.
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject)
        {
            RowObject = rowObject;
        }

        /// <summary>The model object this row shows.</summary>
        public object RowObject { get; private set; }
    }
}
