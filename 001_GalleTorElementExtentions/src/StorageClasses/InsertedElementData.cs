/*
 * Keeps pairs linking a related Revit element to an inserted one, adding pairs and removing the
 * first pair whose inserted element matches by UniqueId.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.ElementExtentions.StorageClasses
{
    public class InsertedElementData
    {
        public List<InsertedElementDataItem> Items;
        public InsertedElementData()
        {
            Items = new List<InsertedElementDataItem>();
        }

        public InsertedElementDataItem AddItem(Element RelatedElement, Element InsertedElement)
        {
            var nitem = new InsertedElementDataItem()
            {
                RelatedElement = RelatedElement,
                InsertedElement = InsertedElement
            };

            this.AddItem(nitem);

            return nitem;
        }

        /// <summary>
        /// Recreates the list when it is null, since Items is a public field that callers can set
        /// to null.
        /// </summary>
        public void AddItem(InsertedElementDataItem item)
        {
            if (Items == null)
                Items = new List<InsertedElementDataItem>();

            Items.Add(item);
        }

        public void Delete(Element Inserted)
        {
            if (Items != null)
            {
                foreach (var it in Items)
                {
                    if (it.InsertedElement.UniqueId == Inserted.UniqueId)
                    {
                        Items.Remove(it);
                        // Stopping right after Remove is required, because continuing a foreach
                        // over a modified List throws InvalidOperationException.
                        break;
                    }
                }
            }
        }
    }
}
