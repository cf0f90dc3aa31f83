/*
 * Contract for rebuilding a tree view from a given list of grouping fields.
 */
using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify3.Interfaces
{
    public interface ITreeViewController
    {
        void UpdateTree(List<string> groupFields);
    }
}
