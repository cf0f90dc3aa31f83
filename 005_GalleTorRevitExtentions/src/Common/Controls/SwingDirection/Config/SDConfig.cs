/*
 * Swing direction settings for one category and parameter pair, saved as XML in application data
 * under a file name built from both names.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.Common.Controls.SwingDirection.Config {
	[Serializable]
	public class SDConfig {
		public bool InversedSwingDirection = false;
		public String CategoryName = "Unknown";
		public String ParameterName = "Undefined";
		public String MarkLeft = "Left";			
		public String MarkRight = "Right";

		/// <summary>
		/// Replaces the field-initializer marks with localized strings.
		/// </summary>
		public SDConfig() {		
			MarkLeft = Ac.Mui.Localization.GetString("SwingDirection_MarkLeft");
			MarkRight = Ac.Mui.Localization.GetString("SwingDirection_MarkRight");
		}

		public SDConfig(String categoryName, String parameterName):this() {
			CategoryName = categoryName;
			ParameterName = parameterName;
		}

		/// <summary>
		/// Falls back to a new default configuration when the file is missing, unreadable or
		/// deserializes to null. A loaded file keeps its stored CategoryName, but its ParameterName
		/// is set from the argument.
		/// </summary>
		public static SDConfig Load(String categoryName, String parameterName) {
			SDConfig cfg = null;

			try {
				cfg = GalleTor.Revit.Extentions.Utilities.ApplicationData.DeserializeXml(typeof(SDConfig), "PelreLia.Revit.BID.SwingDirection.Config.SDConfig-" + categoryName + "-" + parameterName + ".xml") as SDConfig;
				if( cfg != null ) {
					cfg.ParameterName = parameterName;
				}
			}
			catch( Exception ) {			
			}

			if( cfg == null ) {
				cfg = new SDConfig(categoryName, parameterName);
			}

			return cfg;
		}

		/// <summary>
		/// Uses the same naming pattern as Load, so Load(CategoryName, ParameterName) reads this
		/// file back.
		/// </summary>
		public void Save() {
			GalleTor.Revit.Extentions.Utilities.ApplicationData.SerializeXml(this, "PelreLia.Revit.BID.SwingDirection.Config.SDConfig-" + CategoryName + "-" + ParameterName + ".xml");
		}

	}
}
