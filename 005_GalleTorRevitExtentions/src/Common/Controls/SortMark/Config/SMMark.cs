/*
 * Holds a mark as an ordered list of parts. Each part takes one parameter's aggregate and formats
 * it with spaces, a prefix, a suffix, a choice of numbers or letters, and a start number.
 * FixAndRemoveNonAvailable reconciles the parts with a list of the parameters that are currently
 * available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Config
{
    [Serializable]
    public class SMMark : List<SMMarkPart>
    {
        #region Ctors

        public SMMark() : base() { }

        #endregion


        #region Methods

        /// <summary>
        /// A part whose parameter matches an entry of availableParams by ID has its Parameter
        /// replaced with that list's instance. The other parts are collected and removed after the
        /// loop, because removing them by index during the loop would shift the following parts and
        /// skip one. Remove uses reference equality on SMMarkPart, so it drops exactly the
        /// collected objects.
        /// </summary>
        public void FixAndRemoveNonAvailable(SMParameters availableParams)
        {
            SMMark marksToRemove = new SMMark();

            for (int i = 0; i <= this.Count - 1; i++)
            {
                var mark = this[i];
                if (!availableParams.Contains(mark.Parameter))
                {
                    marksToRemove.Add(mark);
                    continue;
                }
                this[i].Parameter = availableParams.GetItem(mark.Parameter.ID());

            }

            foreach (var mark in marksToRemove)
            {
                this.Remove(mark);
            }

        }
        #endregion
    }

    [Serializable]
    public class SMMarkPart
    {
        public SMParameter Parameter; //Used parameter for aggregate
        public int Spaces; //Count of space
        public string Prefix; //Text: before aggregate
        public string Suffix; // Text: After Aggregate
        public bool Letters; // Whether use number or letter aggregate
        /// <summary>
        /// Both constructors start from the initializer value of 1, and the full constructor then
        /// overwrites it.
        /// </summary>
        public int StartNr = 1; // Starter Number of aggregate

        #region Ctors

        public SMMarkPart() { }
        public SMMarkPart(SMParameter parameter, int spaces, int startNr, string prefix, string suffix, bool letters)
        {
            Parameter = parameter;
            Spaces = spaces;
            Prefix = prefix;
            StartNr = startNr;
            Suffix = suffix;
            Letters = letters;
        }
        #endregion
    }
}
