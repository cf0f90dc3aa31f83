/*
 * Provides code tables that map the integer value of an enum to a short mark and to a display
 * name. There are two concrete tables, one for structural material type and one for structural
 * usage. Each subclass fills both dictionaries in its constructor by calling
 * Localization.GetString with a resource key and a literal. Marks can be replaced through its
 * setter, but Names only ever holds what the constructor built. SMEnums stores these tables by
 * parameter ID.
 */
using System;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses;
using System.Text;
using Ac.Mui;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Config
{
    /// <summary>
    /// The XmlInclude attributes let XmlSerializer write and read an SMEnum-typed value as either
    /// listed subclass. A new subclass must be listed here as well.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(SMEnumStructuralMaterialType))]
    [XmlInclude(typeof(SMEnumStructuralUsage))]
    public abstract class SMEnum
    {

        /// <summary>
        /// Keys are the int values of the subclass's nested Values enum, for example 2 for
        /// Concrete.
        /// </summary>
        public abstract SerializableDictionary<int, string> Marks { get; set; }

        /// <summary>
        /// Has no setter, so its contents come only from the subclass constructor.
        /// </summary>
        public abstract SerializableDictionary<int, string> Names { get; }

        /// <summary>
        /// MemberwiseClone copies the field references, so the clone shares its dictionary
        /// instances with the original. Editing an entry in one shows in the other, while assigning
        /// a new Marks dictionary to the clone leaves the original untouched.
        /// </summary>
        public SMEnum Clone()
        {
            return (SMEnum)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class SMEnumStructuralMaterialType : SMEnum
    {
        /// <summary>
        /// These int values are used as the dictionary keys in both tables.
        /// </summary>
        public enum Values: int
        {
            Undefined = 0,
            Steel = 1,
            Concrete = 2,
            Wood = 3,
            Other = 4,
            PrecastConcrete = 5
        }

        SerializableDictionary<int, string> _marks;
        SerializableDictionary<int, string> _names;

        public SMEnumStructuralMaterialType()
        {
            _marks = new SerializableDictionary<int, string>();
            // Undefined gets the fixed mark "NA" and no Names entry, so indexing Names with 0
            // throws KeyNotFoundException.
            _marks[(int)Values.Undefined] = "NA";
            _marks[(int)Values.Steel] = Localization.GetString("SortMark_SMEnumStructuralMaterialType_Mark_Steel", "S");
            _marks[(int)Values.Concrete] = Localization.GetString("SortMark_SMEnumStructuralMaterialType_Mark_Concrete", "C");
            _marks[(int)Values.Wood] = Localization.GetString("SortMark_SMEnumStructuralMaterialType_Mark_Wood", "W");
            _marks[(int)Values.PrecastConcrete] = Localization.GetString("SortMark_SMEnumStructuralMaterialType_Mark_PrecastConcrete", "PC");
            // Other (4) is added after PrecastConcrete (5). Insertion order does not affect key
            // lookup.
            _marks[(int)Values.Other] = Localization.GetString("SortMark_SMEnumStructuralMaterialType_Mark_Other", "O");

            _names = new SerializableDictionary<int, string>();
            _names[(int)Values.Steel] = Localization.GetString("SortMark_SMEnumStructuralMaterialType_Name_Steel", "Steel");
            _names[(int)Values.Concrete] = Localization.GetString("SortMark_SMEnumStructuralMaterialType_Name_Concrete", "Concrete");
            _names[(int)Values.Wood] = Localization.GetString("SortMark_SMEnumStructuralMaterialType_Name_Wood", "Wood");
            _names[(int)Values.PrecastConcrete] = Localization.GetString("SortMark_SMEnumStructuralMaterialType_Name_PrecastConcrete", "Precast Concrete");
            _names[(int)Values.Other] = Localization.GetString("SortMark_SMEnumStructuralMaterialType_Name_Other", "Other");
        }

        /// <summary>
        /// The setter replaces the whole mark table, and Names keeps its own entries.
        /// </summary>
        public override SerializableDictionary<int, string> Marks
        {
            get
            {
                return _marks;
            }
            set
            {
                _marks = value;
            }

        }

        public override SerializableDictionary<int, string> Names
        {
            get { return _names; }
        }
    }



    [Serializable]
    public class SMEnumStructuralUsage : SMEnum
    {
        public enum Values: int
        {
            Undefined = 0,
            Wall = 1,
            Column = 2,
            Girder = 3,
            Joist = 4,
            Purlin = 5,
            Other = 6,
            Brace = 7,
            HorizontalBracing = 8,
            KickerBracing = 9,
            Automatic = 10,
            TrussChord = 11,
            /// <summary>
            /// TrussWeb has no explicit value, so it follows TrussChord and is 12.
            /// </summary>
            TrussWeb
        }

        SerializableDictionary<int, string> _marks;
        SerializableDictionary<int, string> _names;

        public SMEnumStructuralUsage()
        {
            _marks = new SerializableDictionary<int, string>();
            _marks[(int)Values.Undefined] = "NA";
            _marks[(int)Values.Wall] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_Wall", "W");
            _marks[(int)Values.Column] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_Column", "C");
            _marks[(int)Values.Girder] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_Girder", "G");
            _marks[(int)Values.Joist] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_Joist", "J");
            _marks[(int)Values.Purlin] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_Purlin", "P");
            _marks[(int)Values.Other] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_Other", "O");
            _marks[(int)Values.Brace] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_Brace", "B");
            _marks[(int)Values.HorizontalBracing] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_HorizontalBracing", "HB");
            _marks[(int)Values.KickerBracing] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_KickerBracing", "KB");
            _marks[(int)Values.Automatic] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_Automatic", "A");
            _marks[(int)Values.TrussChord] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_TrussChord", "TC");
            _marks[(int)Values.TrussWeb] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_TrussWeb", "TW");
            // Assigning Other a second time through the indexer overwrites the earlier entry,
            // whereas Add would throw on the existing key.
            _marks[(int)Values.Other] = Localization.GetString("SortMark_SMEnumStructuralUsage_Mark_Other", "O");

            _names = new SerializableDictionary<int, string>();
            _names[(int)Values.Wall] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_Wall", "Wall");
            _names[(int)Values.Column] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_Column", "Column");
            _names[(int)Values.Girder] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_Girder", "Girder");
            _names[(int)Values.Joist] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_Joist", "Joist");
            _names[(int)Values.Purlin] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_Purlin", "Purlin");
            _names[(int)Values.Other] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_Other", "Other");
            _names[(int)Values.Brace] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_Brace", "Brace");
            _names[(int)Values.HorizontalBracing] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_HorizontalBracing", "Horizontal Bracing");
            _names[(int)Values.KickerBracing] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_KickerBracing", "Kicker Bracing");
            _names[(int)Values.Automatic] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_Automatic", "Automatic");
            _names[(int)Values.TrussChord] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_TrussChord", "Truss Chord");
            _names[(int)Values.TrussWeb] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_TrussWeb", "Truss Web");
            _names[(int)Values.Other] = Localization.GetString("SortMark_SMEnumStructuralUsage_Name_Other", "Other");
        }

        /// <summary>
        /// Works the same way as the material-type table: the setter swaps the whole dictionary.
        /// </summary>
        public override SerializableDictionary<int, string> Marks
        {
            get
            {
                return _marks;
            }
            
            set
            {
                _marks = value;
            }
        }

        /// <summary>
        /// Like Marks, Names has no entry for Undefined (0).
        /// </summary>
        public override SerializableDictionary<int, string> Names
        {
            get { return _names; }
        }
    }
}
