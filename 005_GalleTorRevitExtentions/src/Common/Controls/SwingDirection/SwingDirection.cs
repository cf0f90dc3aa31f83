using System.Collections.Generic;

using Autodesk.Revit.DB;

using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Common.Controls.SwingDirection.Config;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls.SwingDirection
{
    /// <summary>
    /// Writes the hand of family instances as text. An instance flipped on one of its axes only (hand or facing) is
    /// the mirror image of its family, so a door that swings left in its family swings right: such an instance
    /// gets the right (flipped) mark, any other the left (not flipped) one.
    /// </summary>
    public class SwingDirection
    {
        /// <summary>
        /// The marks are those configured for the category and parameter (SDConfig), inverted when it says so, unless
        /// useMarks gives markNotFlipped and markFlipped; ignoreInversion writes the plain flipped state, and
        /// saveConfiguration keeps the marks used as the configuration. A progress titled progressCaption shows when
        /// one is given. Instances of other categories or documents and those without a writable text parameter of
        /// that name are passed over; elements is left holding the written ones. True when one was written.
        /// </summary>
        public static bool Write(Document document, Category category, string parameterName, ref List<Element> elements,
            string markNotFlipped, string markFlipped, bool useMarks, string progressCaption, bool ignoreInversion, bool saveConfiguration)
        {
            SDConfig config = SDConfig.Load(category.Name, parameterName);
            if (useMarks)
            {
                config.MarkLeft = markNotFlipped;
                config.MarkRight = markFlipped;
            }
            if (saveConfiguration)
            {
                config.Save();
            }

            if (progressCaption != null)
            {
                ProgressUtilities.ShowProgressWithInit(progressCaption, elements.Count, true);
            }
            List<Element> written = new List<Element>();
            foreach (Element element in elements)
            {
                if (progressCaption != null)
                {
                    ProgressUtilities.IncrementProgressCounter();
                }
                FamilyInstance instance = element as FamilyInstance;
                Parameter parameter = ParameterUtils.GetParameter(element, parameterName);
                if (instance == null || instance.Document != document || instance.Category == null || instance.Category.Id.IntegerValue != category.Id.IntegerValue
                    || parameter == null || parameter.IsReadOnly || parameter.StorageType != StorageType.String)
                {
                    continue;
                }

                bool flipped = instance.HandFlipped != instance.FacingFlipped;
                if (config.InversedSwingDirection && !ignoreInversion)
                {
                    flipped = !flipped;
                }
                if (parameter.Set(flipped ? config.MarkRight : config.MarkLeft))
                {
                    written.Add(element);
                }
            }
            if (progressCaption != null)
            {
                ProgressUtilities.Hide();
            }

            elements = written;
            return written.Count > 0;
        }
    }
}
