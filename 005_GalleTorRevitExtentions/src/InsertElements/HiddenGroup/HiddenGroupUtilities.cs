/*
 * Gets hidden group elements for a command. Elements already selected in the document are tried
 * against the given filter first. Only when none passes is the user asked to pick one element in
 * the model, using that filter and a localized prompt.
 */
using System.Collections.Generic;
using System.Text;

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Ac.Mui;
using GalleTor.ElementUtils;

namespace GalleTor.Revit.Extentions.InsertElements.HiddenGroup
{
	public static class HiddenGroupUtilities
	{
		public static FamilyInstance GetHiddenGroupElementFromSelectionOrPrompt(Document doc, ISelectionFilter filter)
		{
			List<Element> elms = SelectionUtils.GetElementsSelected(doc);
			FamilyInstance element = null;

			if (elms != null && elms.Count > 0)
			{
				foreach (Element sel in elms)
				{
					if (filter.AllowElement(sel))
					{
						// Returns the first preselected element that passes, and later matches are
						// ignored. The cast gives null if the filter accepts an element that is
						// not a FamilyInstance.
						return sel as FamilyInstance;
					}
				}
			}

			if (element == null)
			{
				Element sel = SelectionUtils.PromptUserToSelectInModel(new UIDocument(doc),
					ObjectType.Element,
						filter, Localization.GetString("globalCaptionSelectHiddenGroupElement"), true);

				if (sel != null)
				{
					element = sel as FamilyInstance;
				}
			}

			return element;
		} // end method ---------------  GetHiddenGroupElementFromSelectionOrPrompt  ----------------------

		public static List<FamilyInstance> GetHiddenGroupElementFromSelectionOrPromptMulti(Document doc, ISelectionFilter filter)
		{
			List<FamilyInstance> elms = new List<FamilyInstance>();
			List<Element> selectedElms = SelectionUtils.GetElementsSelected(doc);
			
			if (selectedElms != null && selectedElms.Count > 0)
			{
				foreach (Element sel in selectedElms)
				{
					if (filter.AllowElement(sel))
					{
						elms.Add(sel as FamilyInstance);
					}
				}
			}

			// The prompt picks a single element, so the list holds several entries only when they
			// came from the preselection.
			if (elms.Count == 0)
			{
				Element sel = SelectionUtils.PromptUserToSelectInModel(new UIDocument(doc),
					ObjectType.Element,
						filter, Localization.GetString("globalCaptionSelectHiddenGroupElement"), true);

				if (sel != null)
				{
					elms.Add(sel as FamilyInstance);
				}
			}

			return elms;
		} // end method ---------------  GetHiddenGroupElementFromSelectionOrPromptMulti  ----------------------

	} // end class ----------------------------  HiddenGroupUtilities  -----------

}
