// Stand-in for ObjectListView's OLVColumn: a WinForms ColumnHeader whose cells show the model member named by AspectName, read by reflection.
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>Gives a cell's image for a model object: an image key (string) or index (int) into the list's SmallImageList; -1 or null shows none.</summary>
    public delegate object ImageGetterDelegate(object rowObject);

    public class OLVColumn : ColumnHeader
    {
        private const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Name of the model's field or property shown in this column.</summary>
        public string AspectName { get; set; }

        /// <summary>The column takes the width the other columns leave free.</summary>
        public bool FillsFreeSpace { get; set; }

        public ImageGetterDelegate ImageGetter { get; set; }

        // Designer settings that change nothing here.
        public int ButtonMaxWidth { get; set; }

        public bool Groupable { get; set; } = true;

        public bool HeaderCheckBoxUpdatesRowCheckBoxes { get; set; } = true;

        public Color HeaderForeColor { get; set; }

        /// <summary>The cell text: the aspect's value as text, or empty for null.</summary>
        internal string GetStringValue(object model)
        {
            object value = GetAspect(model, AspectName);
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>Reads the field or property called name (public or not, also inherited) of model; null when there is none.</summary>
        internal static object GetAspect(object model, string name)
        {
            MemberInfo member = FindMember(model, name);
            if (member is PropertyInfo property)
            {
                return property.GetValue(model, null);
            }
            if (member is FieldInfo field)
            {
                return field.GetValue(model);
            }
            return null;
        }

        /// <summary>Writes value into the field or property called name of model, if there is one.</summary>
        internal static void SetAspect(object model, string name, object value)
        {
            MemberInfo member = FindMember(model, name);
            if (member is PropertyInfo property && property.CanWrite)
            {
                property.SetValue(model, value, null);
            }
            else if (member is FieldInfo field)
            {
                field.SetValue(model, value);
            }
        }

        private static MemberInfo FindMember(object model, string name)
        {
            if (model == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            for (Type type = model.GetType(); type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(name, MemberFlags);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
                FieldInfo field = type.GetField(name, MemberFlags);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }
    }
}
