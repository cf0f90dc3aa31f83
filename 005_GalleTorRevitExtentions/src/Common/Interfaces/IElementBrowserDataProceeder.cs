/*
 * Two contracts with the same InitElementBrowserData signature. The call takes the host form, the
 * Revit UI application, all documents, the element list and the selected set. It also takes an
 * ElementBrowserModify2 by reference, so the implementation can assign a different browser. The
 * Compact variant lets one type implement the same call separately.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.ElementExtentions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace GalleTor.Revit.Extentions.Common.Interfaces
{
     public interface IElementBrowserDataProceeder
     {
         bool InitElementBrowserData(Form form, UIApplication uiApp,
             List<Document> allDocuments, List<ElementInfoCS> elements,
             HashSet<ElementInfoCS> selectedElements, ref ElementBrowserModify2 elementBrowser);
     }

    public interface IElementBrowserDataProceederCompact
    {
        bool InitElementBrowserData(Form form, UIApplication uiApp,
            List<Document> allDocuments, List<ElementInfoCS> elements,
            HashSet<ElementInfoCS> selectedElements, ref ElementBrowserModify2 elementBrowser);
    }

}
