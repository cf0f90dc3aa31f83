using System.Collections.Generic;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses
{
    /// <summary>
    /// An object shown in a list by its text. Two items are equal when their objects are, so a new item
    /// finds its twin in a list or combo box.
    /// </summary>
    public class MyListBoxItem
    {
        public object Key { get; set; }
        public string Text { get; set; }

        public MyListBoxItem(object key, string text)
        {
            Key = key;
            Text = text;
        }

        public override string ToString()
        {
            return Text;
        }

        public override bool Equals(object obj)
        {
            MyListBoxItem item = obj as MyListBoxItem;
            return item != null && object.Equals(item.Key, Key);
        }

        public override int GetHashCode()
        {
            return Key == null ? 0 : Key.GetHashCode();
        }
    }

    public class MyListBoxItems : List<MyListBoxItem>
    {
        public void Add(object key, string text)
        {
            this.Add(new MyListBoxItem(key, text));
        }

        /// <summary>
        /// Appends the items to the list box's items.
        /// </summary>
        public void ToListBoxItems(ListBox.ObjectCollection items)
        {
            items.AddRange(this.ToArray());
        }
    }
}
