/*
 * Selection filter that lets the user pick only duct terminal family instances belonging to a
 * hidden group. References are never allowed, so only whole elements can be picked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.ConstrainedExecution;

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Microsoft.Win32;
using Autodesk.Revit.UI.Events;

using System.Windows.Forms;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid;
using GalleTor.Revit.Extentions.InsertElements.Grouping;

using Ac.Mui;


namespace GalleTor.Revit.Extentions.InsertElements.Diffusers
{
	public class DiffuserHiddenGroupElementSelectionFilter : ISelectionFilter
	{
		public bool AllowElement(Element element)
		{
			if (element != null)
			{
				if (element.Category == null)
				{
					return false;
				}
				int ab = element.Category.Id.IntegerValue;
				if (ab != (int)BuiltInCategory.OST_DuctTerminal )
				{
					return false;
				}
				if (element is FamilyInstance)
				{
					FamilyInstance fi = element as FamilyInstance;
					if (fi != null)
					{
						try
						{
							// Either lookup returning something other than its invalid marker
							// admits the element. An exception from either one counts as not
							// grouped and falls through to false.
							if (RvtGroup.GetGroupID(fi) != "--INVALID--")
							{
								return true;
							}
							if (RvtGroup.GetGroup(fi) != "-INVALID_GROUP-")
							{
								return true;
							}
						
								
						}
						catch
						{
						} 
					} // end if fi != null

					return false;
				}
					
			}
						
			return false;
		}

		public bool AllowReference(Reference refer, XYZ point)
		{
			return false;
		}
	}
}
