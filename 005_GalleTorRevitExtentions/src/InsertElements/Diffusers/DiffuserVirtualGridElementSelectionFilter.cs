/*
 * Selection filter that admits generic model elements marked as virtual grids by a type parameter
 * equal to GlobalParametersVG.VirtualGridSubComponentParameterValue. Family instances must also
 * stand alone, with no subcomponents and no super component, while family symbols are checked on
 * their own parameter. References are always refused.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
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

using Ac.Mui;


namespace GalleTor.Revit.Extentions.InsertElements.Diffusers
{
	public class DiffuserVirtualGridElementSelectionFilter : ISelectionFilter
	{
		public bool AllowElement(Element element)
		{
			if (element != null)
			{
				if (element.Category == null)
				{
					return false;
				}
				if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
				{
					if (element is FamilyInstance)
					{
						FamilyInstance fi = element as FamilyInstance;
						List<Element> subcomp = SubComponentsUtils.GetSubComponents(fi);
						// Only a null subcomponent list passes, so an instance that nests other
						// components, or is nested in one, is rejected.
						if (fi != null && subcomp == null && fi.SuperComponent == null)
						{
							try
							{
								// Any exception while reading the parameter is swallowed, and the
								// element is rejected.
								if (fi.Symbol.GetParameter(GlobalParametersVG.VirtualGridSubComponentParameter).AsString()
									== GlobalParametersVG.VirtualGridSubComponentParameterValue )
								{
									return true;
								}
							}
							catch
							{ } 
						}
					} // end if FamilyInstance
					else if (element is FamilySymbol)
					{
						FamilySymbol fs = element as FamilySymbol;
						try
						{
							if (fs.GetParameter(GlobalParametersVG.VirtualGridSubComponentParameter).AsString()
								== GlobalParametersVG.VirtualGridSubComponentParameterValue)
							{
								return true;
							}
						}
						catch
						{ }
					} // end if FamilySymbol
				} // end if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
			} // end if element != null

			return false;
		}

		public bool AllowReference(Reference refer, XYZ point)
		{
			return false;
		}
	}
}
