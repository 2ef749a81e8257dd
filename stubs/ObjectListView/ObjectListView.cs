// Stand-in for ObjectListView's ObjectListView: a WinForms ListView whose rows are model objects.
// Each row is an OLVListItem holding its model; cells show the members named by the OLVColumns' AspectName, the row
// check box follows the model's bool named by CheckedAspectName, and each column's ImageGetter gives its cell's image.
// Images that ImageGetter gives for later columns are drawn by the list itself (OwnerDraw).
// VirtualMode is only remembered: the rows stay ordinary ListView items, so check boxes and selection work.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ObjectListView : ListView, ISupportInitialize
    {
        public enum ColumnSelectBehaviour
        {
            None,
            Submenu
        }

        /// <summary>Name of the model's bool field or property that the row check box shows and sets.</summary>
        public string CheckedAspectName { get; set; }

        /// <summary>All columns the designer made, shown or not.</summary>
        public List<OLVColumn> AllColumns { get; } = new List<OLVColumn>();

        /// <summary>Remembered only: the rows stay ordinary items (a WinForms ListView in virtual mode has no check boxes).</summary>
        public new bool VirtualMode { get; set; }

        // Designer settings that change nothing here.
        public bool CellEditUseWholeCell { get; set; }

        public bool HeaderUsesThemes { get; set; }

        public bool HeaderWordWrap { get; set; }

        public Color HighlightBackgroundColor { get; set; }

        public Color HighlightForegroundColor { get; set; }

        public bool IncludeColumnHeadersInCopy { get; set; }

        public int RowHeight { get; set; } = -1;

        public ColumnSelectBehaviour SelectColumnsOnRightClickBehaviour { get; set; }

        public bool ShowImagesOnSubItems { get; set; }

        public bool UseExplorerTheme { get; set; }

        public bool UseFiltering { get; set; }

        public bool UseSubItemCheckBoxes { get; set; }

        /// <summary>The model objects of the rows, in row order.</summary>
        public IEnumerable Objects
        {
            get
            {
                ArrayList models = new ArrayList();
                foreach (ListViewItem item in Items)
                {
                    if (item is OLVListItem row)
                    {
                        models.Add(row.RowObject);
                    }
                }
                return models;
            }
        }

        /// <summary>The selected row when exactly one is selected, else null. Setting it selects that row only.</summary>
        public OLVListItem SelectedItem
        {
            get
            {
                // Items are scanned rather than SelectedIndices: under Mono that stays empty until the handle exists.
                ListViewItem found = null;
                foreach (ListViewItem item in Items)
                {
                    if (item.Selected)
                    {
                        if (found != null)
                        {
                            return null;
                        }
                        found = item;
                    }
                }
                return found as OLVListItem;
            }
            set
            {
                foreach (ListViewItem item in Items)
                {
                    if (item != value && item.Selected)
                    {
                        item.Selected = false;
                    }
                }
                if (value != null && !value.Selected)
                {
                    value.Selected = true;
                }
            }
        }

        /// <summary>The index of the only selected row, or -1. Setting it selects that row only (-1 clears the selection).</summary>
        public int SelectedIndex
        {
            get
            {
                OLVListItem item = SelectedItem;
                return item == null ? -1 : item.Index;
            }
            set
            {
                SelectedItem = value >= 0 && value < Items.Count ? Items[value] as OLVListItem : null;
            }
        }

        /// <summary>The model of the only selected row, or null.</summary>
        public object SelectedObject
        {
            get
            {
                OLVListItem item = SelectedItem;
                return item == null ? null : item.RowObject;
            }
        }

        /// <summary>Copies a sequence into a new ArrayList (or, without copy, hands back one that already is).</summary>
        public static ArrayList EnumerableToArray(IEnumerable collection, bool copy)
        {
            if (!copy && collection is ArrayList list)
            {
                return list;
            }
            ArrayList result = new ArrayList();
            if (collection != null)
            {
                foreach (object o in collection)
                {
                    result.Add(o);
                }
            }
            return result;
        }

        public void AddObject(object modelObject)
        {
            AddObjects(new object[] { modelObject });
        }

        /// <summary>Adds one row per model object, after the existing rows.</summary>
        public void AddObjects(IEnumerable modelObjects)
        {
            if (modelObjects == null)
            {
                return;
            }
            BeginUpdate();
            try
            {
                foreach (object model in modelObjects)
                {
                    if (model != null)
                    {
                        OLVListItem item = new OLVListItem(model);
                        FillItem(item);
                        Items.Add(item);
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        public void ClearObjects()
        {
            Items.Clear();
        }

        /// <summary>Shows the model's current values (cells, image, check box) in its row.</summary>
        public void RefreshObject(object modelObject)
        {
            OLVListItem item = FindItem(modelObject);
            if (item != null)
            {
                FillItem(item);
            }
        }

        public int GetItemCount()
        {
            return Items.Count;
        }

        /// <summary>Sets the checked aspect of each model to false and unchecks its row.</summary>
        public void UncheckObjects(IEnumerable modelObjects)
        {
            ArrayList models = EnumerableToArray(modelObjects, false);
            foreach (object model in models)
            {
                if (!string.IsNullOrEmpty(CheckedAspectName))
                {
                    OLVColumn.SetAspect(model, CheckedAspectName, false);
                }
            }
            foreach (ListViewItem item in Items)
            {
                if (item.Checked && item is OLVListItem row && models.Contains(row.RowObject))
                {
                    item.Checked = false;
                }
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            FillFreeSpace();
        }

        /// <summary>A row checked or unchecked (by the user or by code) writes its state into the model first.</summary>
        protected override void OnItemChecked(ItemCheckedEventArgs e)
        {
            if (e.Item is OLVListItem row && !string.IsNullOrEmpty(CheckedAspectName))
            {
                OLVColumn.SetAspect(row.RowObject, CheckedAspectName, row.Checked);
            }
            base.OnItemChecked(e);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            FillFreeSpace();
        }

        private OLVListItem FindItem(object modelObject)
        {
            foreach (ListViewItem item in Items)
            {
                if (item is OLVListItem row && ReferenceEquals(row.RowObject, modelObject))
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>Puts the model's aspects into the row's cells, each column's image (the first column's as the row image), and the checked aspect into the check box.</summary>
        private void FillItem(OLVListItem item)
        {
            object model = item.RowObject;
            for (int i = 0; i < Columns.Count; i++)
            {
                OLVColumn column = Columns[i] as OLVColumn;
                string text = column == null ? string.Empty : column.GetStringValue(model);
                while (item.SubItems.Count <= i)
                {
                    item.SubItems.Add(string.Empty);
                }
                if (item.SubItems[i].Text != text)
                {
                    item.SubItems[i].Text = text;
                }
                if (column != null && column.ImageGetter != null)
                {
                    object image = column.ImageGetter(model);
                    if (i > 0)
                    {
                        // A ListView draws no images in later columns: OnDrawSubItem draws this one.
                        item.SubItems[i].Tag = image ?? -1;
                        OwnerDraw = true;
                    }
                    else if (image is string key)
                    {
                        item.ImageKey = key;
                    }
                    else
                    {
                        item.ImageIndex = image is int index ? index : -1;
                    }
                }
            }
            if (!string.IsNullOrEmpty(CheckedAspectName))
            {
                bool isChecked = OLVColumn.GetAspect(model, CheckedAspectName) is bool value && value;
                if (item.Checked != isChecked)
                {
                    item.Checked = isChecked;
                }
            }
        }

        /// <summary>An image getter's answer (key or index) as an index into SmallImageList; -1 for none.</summary>
        private int ImageIndexOf(object image)
        {
            if (image is string key && SmallImageList != null)
            {
                return SmallImageList.Images.IndexOfKey(key);
            }
            return image is int index ? index : -1;
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            // In Details view the cells are drawn one by one in OnDrawSubItem.
            e.DrawDefault = View != View.Details;
            base.OnDrawItem(e);
        }

        /// <summary>Draws a later column's cell with its image before the text; every other cell is drawn as usual.</summary>
        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            if (e.ColumnIndex == 0 || e.SubItem.Tag == null)
            {
                e.DrawDefault = true;
                base.OnDrawSubItem(e);
                return;
            }
            // As the list draws its own cells: the highlight while focused, the control colour while not.
            bool selected = e.Item.Selected && FullRowSelect && Focused;
            bool inactive = e.Item.Selected && FullRowSelect && !Focused && !HideSelection;
            using (Brush back = new SolidBrush(selected ? SystemColors.Highlight : inactive ? SystemColors.Control : e.Item.BackColor))
            {
                e.Graphics.FillRectangle(back, e.Bounds);
            }
            int x = e.Bounds.X + 2;
            int index = ImageIndexOf(e.SubItem.Tag);
            if (SmallImageList != null && index >= 0 && index < SmallImageList.Images.Count)
            {
                SmallImageList.Draw(e.Graphics, x, e.Bounds.Y + (e.Bounds.Height - SmallImageList.ImageSize.Height) / 2, index);
                x += SmallImageList.ImageSize.Width + 2;
            }
            Rectangle textBounds = new Rectangle(x, e.Bounds.Y, System.Math.Max(0, e.Bounds.Right - x), e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, e.SubItem.Text, Font, textBounds, selected ? SystemColors.HighlightText : e.Item.ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            base.OnDrawSubItem(e);
        }

        /// <summary>Sizes the first column marked FillsFreeSpace to the width the other columns leave.</summary>
        private void FillFreeSpace()
        {
            OLVColumn filler = null;
            int used = 0;
            foreach (ColumnHeader column in Columns)
            {
                if (filler == null && column is OLVColumn olv && olv.FillsFreeSpace)
                {
                    filler = olv;
                }
                else
                {
                    used += column.Width;
                }
            }
            // Room is kept for a vertical scroll bar, so that filling never brings up a horizontal one.
            int free = ClientSize.Width - SystemInformation.VerticalScrollBarWidth - used;
            if (filler != null && free > 20 && filler.Width != free)
            {
                filler.Width = free;
            }
        }
    }
}
