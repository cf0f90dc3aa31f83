/*
 * Supplies lists of operators and function names for formula editing and rewrites formula text.
 * GetAvailableMathFunctionNamesByStorageType picks the functions offered for a storage type. The
 * AddDoubleSlashes methods wrap every character from GetMathChars in backslashes, and
 * ReplaceRepeatedSignsInFormula collapses one kind of doubled operator.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.Utilities;
using GalleTor.ElementUtils;
using GalleTor.ElementExtentions;

namespace GalleTor.Revit.Extentions.CalculateValue
{
    public class CommonForCalculateValue
    {
        /// <summary>
        /// Double or Integer storage gets 15 entries, String gets only "+", and any other storage
        /// type gets an empty list; a new list is built on each call.
        /// </summary>
        public static List<string> GetAvailableMathFunctionNamesByStorageType(StorageType storageType)
        { 
            List<string> mathFunctions = new List<string>();
            if (storageType == StorageType.Double 
                || storageType == StorageType.Integer)
	        {
                mathFunctions.Add("^");
                mathFunctions.Add("abs");
                mathFunctions.Add("acos");
                mathFunctions.Add("asin");
                mathFunctions.Add("atan");
                mathFunctions.Add("cos");
                mathFunctions.Add("exp");
                mathFunctions.Add("log");
                mathFunctions.Add("pi()");
                mathFunctions.Add("round");
                mathFunctions.Add("rounddown");
                mathFunctions.Add("roundup");
                mathFunctions.Add("sin");
                mathFunctions.Add("sqrt");
                mathFunctions.Add("tan");
	        }
            else if (storageType == StorageType.String)
	        {
                mathFunctions.Add("+");
	        }
            return mathFunctions;
        }

        /// <summary>
        /// Wraps each occurrence of every GetMathChars character in single backslashes, in list
        /// order; for example, "a+b" becomes "a\+\b". Backslash is not in the list, so added ones
        /// are never wrapped again. replacedParameters is written only when some character is
        /// found, so a formula with none leaves it as passed in.
        /// </summary>
        public static void AddDoubleSlashesForMathSigns(ref string txtFormula, ref string replacedParameters)
        {
            List<string> mathChars = GetMathChars();
            foreach (string mathChar in mathChars)
            {
                if (txtFormula.Contains(mathChar))
                {
                    replacedParameters = txtFormula.Replace(mathChar, "\\" + mathChar + "\\");
                    txtFormula = replacedParameters;
                }
            }
        }

        /// <summary>
        /// Does the same wrapping, but txtFormula is left unchanged and replacedParameters is
        /// always set, equal to txtFormula when no character matches.
        /// </summary>
        public static void AddDoubleSlashesForMathSignsNew(string txtFormula, ref string replacedParameters)
        {
            List<string> mathChars = GetMathChars();
            replacedParameters = txtFormula;
            foreach (string mathChar in mathChars)
            {
                if (replacedParameters.Contains(mathChar))
                {
                    replacedParameters = replacedParameters.Replace(mathChar, "\\" + mathChar + "\\");
                }
            }
        }

        /// <summary>
        /// Returns 11 characters in a new list on each call; the order here is the order in which
        /// the wrapping methods process them.
        /// </summary>
        public static List<string> GetMathChars()
        {
            return new List<string> { "+", "-", "*", "/", "(", ")", ",", "\"", "^", ">", "<" };
        }

        /// <summary>
        /// Returns the four arithmetic operators, a subset of GetMathChars.
        /// </summary>
        public static List<string> GetMathCharsToAddSpaces()
        {
            return new List<string> { "+", "-", "*", "/" };
        }

        /// <summary>
        /// Only the first pattern found, checked in the order --, ++, **, //, is replaced (every
        /// occurrence of it), then the method returns; for example, "a--b++c" becomes "a+b++c".
        /// Replace scans left to right without overlap, so "---" becomes "+-". Null or blank input
        /// is left as is.
        /// </summary>
        public static void ReplaceRepeatedSignsInFormula(ref string evaluatedFormula)
        {
            if (!string.IsNullOrWhiteSpace(evaluatedFormula))
            {
                if (evaluatedFormula.Contains("--"))
                {
                    evaluatedFormula = evaluatedFormula.Replace("--", "+");
                    return;
                }
                else if (evaluatedFormula.Contains("++"))
                {
                    evaluatedFormula = evaluatedFormula.Replace("++", "+");
                    return;
                }
                else if (evaluatedFormula.Contains("**"))
                {
                    evaluatedFormula = evaluatedFormula.Replace("**", "*");
                    return;
                }
                else if (evaluatedFormula.Contains("//"))
                {
                    evaluatedFormula = evaluatedFormula.Replace("//", "/");
                    return;
                }
            }
        }
    }
}
