/*
 * Family types are matched or created by width and height. GetOrCreateFamilyType is the entry
 * point: it compares the given type, then asks the IDimensionManager to search the family, and
 * only when nothing matches does it duplicate a new type through CreateNewType. CreateNewType
 * names the new type with FormatDefaultName and a unique-name check based on
 * IsFamilyTypeNameValid. When type creation is disabled in DimensionManager, a one-time warning is
 * shown instead, the user's answer is stored in DimensionManager's static flags and progress is
 * marked as terminated. Most methods swallow exceptions and return null, false or a default.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ac;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Forms;
using GalleTor.Revit.Extentions.InsertElements;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Utilities;
using Autodesk.Revit.DB;

using Application = Autodesk.Revit.ApplicationServices.Application;
using Document = Autodesk.Revit.DB.Document;
using Line = Autodesk.Revit.DB.Line;

using Ac.Mui;
using Ac.Gui.Forms;


namespace GalleTor.Revit.Extentions.Utilities
{
    public static class FamilySymbolUtilities
    {
        /// <summary>
        /// Returns false for null or empty names and for names containing any listed character,
        /// showing the matching message only when showMessage is true. A name made only of spaces
        /// passes.
        /// </summary>
        public static bool CheckForValidName(string name, bool showMessage, string messageEmpty, string messageInvalidSymbols)
        {
            if (string.IsNullOrEmpty(name))
            {
                if (showMessage)
                {
                    MessageBox.Show(messageEmpty, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                return false;
            }

            char[] invalidSymbols = new[] { '\\', ':', ';', '{', '}', '[', ']', '|', '<', '>', '?', '\'', '~' };

            if (name.IndexOfAny(invalidSymbols) >= 0)
            {
                if (showMessage)
                {
                    MessageBox.Show(messageInvalidSymbols, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Same size search as DimensionManager.FindFamilySymbolInFamily but with no flange rule:
        /// the first symbol of the family whose width and height both match, otherwise null. An
        /// exception during the loop also yields null.
        /// </summary>
        public static FamilySymbol FindFamilySymbolInFamily(Family family, double requiredWidthAPI, double requiredHeightAPI, IDimensionManager dimensionManager)
        {
            FamilySymbol resultFS = null;

            try
            {
                foreach (FamilySymbol fs in ElementInfoUtils.Symbols(family))
                {
                    double width = dimensionManager.GetWidthAPI(fs);
                    double height = dimensionManager.GetHeightAPI(fs);

                    if (DoubleUtilities.IsDoublesEqual(requiredWidthAPI, width) && DoubleUtilities.IsDoublesEqual(requiredHeightAPI, height))
                    {
                        resultFS = fs; break;
                    }
                }
            }
            catch
            {
            }

            return resultFS;
        }


        /// <summary>
        /// Returns false when either dimension differs or when reading them throws.
        /// </summary>
        public static bool IsDimensionsEqual(FamilySymbol fs, double requiredWidthAPI, double requiredHeightAPI, IDimensionManager dimensionManager)
        {
            try
            {
                double width = dimensionManager.GetWidthAPI(fs);
                double height = dimensionManager.GetHeightAPI(fs);

                if (DoubleUtilities.IsDoublesEqual(requiredWidthAPI, width) && DoubleUtilities.IsDoublesEqual(requiredHeightAPI, height))
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }



        /// <summary>
        /// A null fs gives null. With usePassedWidthHeight false, width is always read from fs, and
        /// height is read from fs too unless usePassedHeight is true. With the default arguments,
        /// only the passed height is used. The type returned is either fs itself, another type of
        /// the same family, a newly created type, or null if creation failed.
        /// </summary>
        public static FamilySymbol GetOrCreateFamilyType(FamilySymbol fs, double width, double heigth, IDimensionManager dimensionManager, bool usePassedWidthHeight = false, bool usePassedHeight = true,
                                                                bool checkForMin = false)
        {
            FamilySymbol resultFS = null;

            try
            {
                if (fs != null)
                {
                    if (!usePassedWidthHeight)
                    {
                        width = BeamUtils.GetB(fs);

                        if (!usePassedHeight)
                        {
                            heigth = BeamUtils.GetH(fs);
                        }
                    }

                    bool canCreate = true;

                    // The minimum applies to both values in API units. For example, with
                    // checkForMin a width of 0.01 makes canCreate false, and fs comes back
                    // unchanged without any search or creation.
                    if (checkForMin && !DimensionManager.IsMetalFraming)
                    {
                        canCreate = width > 0.0166667 && heigth > 0.0166667;
                    }
                    
                    if (canCreate)
                    {
                        if (IsDimensionsEqual(fs, width, heigth, dimensionManager))
                        {
                            // return current type

                            return fs;
                        }

                        // Goes through the interface, so with DimensionManager the flange rule
                        // applies when type creation is disabled.
                        resultFS = dimensionManager.FindFamilySymbolInFamily(fs, width, heigth);

                        if (resultFS != null)
                        {
                            return resultFS;
                        }

                        if (!DimensionManager.IsCreationOfTypesByDepthDisabled)
                        {
                            // CreateNewType opens a SubTransaction, which Revit allows only inside
                            // an open transaction, so the global transaction has to be started
                            // first.
                            GlobalTransaction.StartTransaction();

                            // CreateNewType returns null on failure, and that null is what the
                            // caller receives.
                            resultFS = CreateNewType(fs, width, heigth, dimensionManager);

                            GlobalTransaction.CommitTransaction();
                        }
                        else
                        {
                            // The warning appears only on the first miss, because the flag is set
                            // right after the dialog closes.
                            if (!DimensionManager.ErrorMessageShownDisabledTypeCreation)
                            {
                                string height = "";

                                try
                                {
                                    // The height is shown in document units. If formatting fails,
                                    // the message carries an empty string in its place.
                                    height = MyUnit.CovertFromAPI_Fractional(fs.Document, UnitType.UT_Length, heigth);
                                }
                                catch
                                {
                                }
                                
                                string message = string.Format(Localization.GetString("messageWallPlusCantFindTypeWithParameters"), fs.Family.Name, height);

                                // Adds the source type's bf and top flange values, because with
                                // this setting a match must share them.
                                if (DimensionManager.CheckAdditionalParametersIfTypeCreationIsDisabled)
                                {
                                    var baseFlange = ParameterUtils.GetParameterValueAsDoubleNotNullable(fs, "bf");
                                    var topFlange = BeamUtils.GetTF(fs);

                                    string bf = "";

                                    try
                                    {
                                        bf = MyUnit.CovertFromAPI_Fractional(fs.Document, UnitType.UT_Length, baseFlange);
                                    }
                                    catch
                                    {
                                    }

                                    string tf = "";

                                    try
                                    {
                                        tf = MyUnit.CovertFromAPI_Fractional(fs.Document, UnitType.UT_Length, topFlange);
                                    }
                                    catch
                                    {
                                    }
                                    
                                    
                                    string parametersInfo = string.Format(Localization.GetString("messageWallPlusCantFindTypeWithParametersAdditional"), "bf", bf.ToString(), "tf", tf.ToString());

                                    message += " " + parametersInfo;
                                }
                                else
                                {
                                    message += ".";
                                }

                                // Host details are added only when a host has been set, and the
                                // mark line is added only when the mark is not blank.
                                if (DimensionManager.CurrentFrameHost != null)
                                {
                                    message += "\n\nFrame Host: " + ElementInfoUtils.GetFamilyAndTypeName(DimensionManager.CurrentFrameHost);

                                    string mark = ParameterUtils.GetMark(DimensionManager.CurrentFrameHost);

                                    if (!string.IsNullOrWhiteSpace(mark))
                                    {
                                        message += "\nMark: " + mark;
                                    }

                                    message += "\n\nPlease load needed type from the default library or create the new type by yourself and select it the Framing Configuration.\nPlease read more in our blog:\n http://www.framingtools.example/blog/how-to-add-new-framing-type-to-the-project-working-with-metal-framing-software";
                                }

                                message += "\n\n";
                                message += Localization.GetString("msgContinueFramingNext");
                            
                                var result = MessageBoxUtilities.ShowTextYesNo(message, true, MessageBoxIcon.Warning);

                                DimensionManager.ErrorMessageShownDisabledTypeCreation = true;

                                // Any answer other than Yes, including closing the dialog, stores
                                // false.
                                if (result == DialogResult.Yes)
                                {
                                    DimensionManager.ErrorMessageShownDisabledTypeCreationAndContinue = true;
                                }
                                else
                                {
                                    DimensionManager.ErrorMessageShownDisabledTypeCreationAndContinue = false;
                                }
                            }
                            
                            // Set on every disabled-creation path, even when the warning was
                            // already shown earlier. The source type is returned unchanged so the
                            // caller can stop.
                            Progress.WasTerminatedByUser = true;

                            return fs;
                        }
                    }
                    else
                    {
                        return fs;
                    }
                }
            }
            catch
            {
            }

            return resultFS;
        }


        /// <summary>
        /// Duplicates fs under a unique name inside a SubTransaction, then writes the requested
        /// width and height to the new type. A failed commit of the subtransaction is ignored. Any
        /// other exception, including one from setting the sizes, returns null.
        /// </summary>
        public static FamilySymbol CreateNewType(FamilySymbol fs, double widthAPI, double heigthAPI, IDimensionManager dimensionManager)
        {
            FamilySymbol new_fs = null;

            try
            {
                if (fs != null)
                {
                    var doc = fs.Document;

                    SubTransaction st = new SubTransaction(doc);
                    st.Start();

                    // https://forums.autodesk.com/t5/revit-api/invalid-character-in-system-name-nissu-1-5-2x1-5-in/m-p/7876999#M36492

                    string defaultName = FormatDefaultName(fs, widthAPI, heigthAPI, dimensionManager);

                    if (IsFamilyTypeNameValid(defaultName, fs.Family))
                    {
                        new_fs = fs.Duplicate(defaultName) as FamilySymbol;
                    }
                    else
                    {
                        // Numbers are appended from 1 until a free name is found. For example, if
                        // "2x4" and "2x4 1" exist, the new type becomes "2x4 2".
                        int digit = 1;

                        string nameForCheck = defaultName;

                        nameForCheck += " " + digit.ToString();

                        while (!IsFamilyTypeNameValid(nameForCheck, fs.Family))
                        {
                            nameForCheck = defaultName;

                            digit++;

                            nameForCheck += " " + digit.ToString();
                        }

                        new_fs = fs.Duplicate(nameForCheck) as FamilySymbol;
                    }

                    // The commit comes before the sizes are written, so the dimension changes fall
                    // in the enclosing transaction rather than in the subtransaction.
                    try
                    {
                        st.Commit();
                    }
                    catch 
                    {
                    }

                    // https://forums.autodesk.com/t5/revit-api/error-could-not-find-any-type-in-the-project/m-p/9011022#M43084
                    // https://forums.autodesk.com/t5/revit-api/possible-user-error-that-should-be-helpful-metal-framing/m-p/9051876#M43776


                    dimensionManager.SetWidthAPI(new_fs, widthAPI);
                    dimensionManager.SetHeightAPI(new_fs, heigthAPI);
                }
            }
            catch
            {
                new_fs = null;
            }

            return new_fs;
        }

        /// <summary>
        /// Builds the name as prefix, width, "x", height and suffix. The values are converted from
        /// API units to display units, decimal inches for imperial documents and millimeters
        /// otherwise, and rounded to the display precision.
        /// </summary>
        public static string FormatDefaultName(FamilySymbol fs, double widthAPI, double heightAPI, IDimensionManager dimensionManager)
        {
            // https://forums.autodesk.com/t5/revit-api/how-to-get-precision-for-x-y-and-area-display-format-units/m-p/11733924/highlight/true#M61529
            
            var decimalPlacesWidth = MyUnit.GetDispalyUnitRounding(GetLengthDisplayUnitType(fs), UnitType.UT_Length, fs.Document);

            
            double widthForNameWithRounding = MyUnit.ConvertFromApiWithRounding(widthAPI, GetLengthDisplayUnitType(fs), UnitType.UT_Length, fs.Document);
            double heightForNameWithRounding = MyUnit.ConvertFromApiWithRounding(heightAPI, GetLengthDisplayUnitType(fs), UnitType.UT_Length, fs.Document);

            if (fs.Document.DisplayUnitSystem == DisplayUnit.IMPERIAL)
            {
                // For imperial types whose name starts with "LMBR", width gets 0.5 added. Height
                // gets 0.5 added when it is at most 6, and 0.75 otherwise. For example, 1.5 by 3.5
                // becomes "2x4", and 1.5 by 7.25 becomes "2x8".
                if (fs.Name.StartsWith("LMBR"))
                {
                    widthForNameWithRounding = widthForNameWithRounding + 0.5;

                    if (heightForNameWithRounding <= 6)
                    {
                        heightForNameWithRounding = heightForNameWithRounding + 0.5;
                    }
                    else
                    {
                        heightForNameWithRounding = heightForNameWithRounding + 0.75;
                    }
                }
            }

            // ToString follows the current culture, so a comma decimal separator is replaced,
            // turning "12,5" into "12.5".
            string dimensionWidth = widthForNameWithRounding.ToString().Replace(",", ".");
            string dimensionHeight = heightForNameWithRounding.ToString().Replace(",", ".");

            
            string widthString = dimensionWidth.ToString();
            string heightString = dimensionHeight.ToString();
                
            string preCode = "";
            string postCode = "";

            // The prefix and suffix come from the source type's name, so the new name follows the
            // source type's naming around the size part.
            CategoryBrowserController.GetPreAndPost(fs.Name, out preCode, out postCode);
                
            string defaultName = preCode + widthString + "x" + heightString + postCode;

            // Applies the same numbering as CreateNewType, so the name returned here is already
            // unused in the family.
            if (!IsFamilyTypeNameValid(defaultName, fs.Family))
            {
                int digit = 1;

                string nameForCheck = defaultName;

                nameForCheck += " " + digit.ToString();

                while (!IsFamilyTypeNameValid(nameForCheck, fs.Family))
                {
                    nameForCheck = defaultName;

                    digit++;

                    nameForCheck += " " + digit.ToString();
                }

                defaultName = nameForCheck;
            }

            return defaultName;
        }

        /// <summary>
        /// Imperial documents give decimal inches. Any other unit system, or an exception, gives
        /// millimeters.
        /// </summary>
        public static DisplayUnitType GetLengthDisplayUnitType(FamilySymbol fs)
        {
            try
            {
                var displayUnits = fs.Document.DisplayUnitSystem;

                if (displayUnits == DisplayUnit.IMPERIAL)
                {
                    return DisplayUnitType.DUT_DECIMAL_INCHES;
                }
            }
            catch
            {
            }

            return DisplayUnitType.DUT_MILLIMETERS;
        }

        /// <summary>
        /// True when no type in the family has exactly this name. The comparison is case-sensitive,
        /// so "2x4" and "2X4" count as different names.
        /// </summary>
        public static bool IsFamilyTypeNameValid(string name, Family assemblyF)
        {
            foreach (FamilySymbol fs in ElementInfoUtils.Symbols(assemblyF))
            {
                if (fs.Name == name)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
