using System;
using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.Common.EventHandlers
{
    /// <summary>
    /// Event data holding a list of objects, such as the tree node whose row filter is to be set.
    /// </summary>
    public class ListOfObjectsEventArgs : EventArgs
    {
        public ListOfObjectsEventArgs(List<object> objects)
        {
            Objects = objects;
        }

        public List<object> Objects { get; }
    }
}
