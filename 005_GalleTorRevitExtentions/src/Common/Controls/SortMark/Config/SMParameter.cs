/*
 * Describes a model parameter by kind, source, storage type, display type, names and an existence
 * flag, and gives it a string identity. ID joins Source, Type, StorageType, DisplayType and
 * InternalName. Equals, ==, and GetHashCode all go through ID, so two instances that agree on
 * those five fields are equal whatever their DisplayName or Exists. SMParameterId wraps that
 * string with value equality so it can serve as a dictionary key. SMParameters is a list of
 * parameters with ID lookup, duplicate-free adding, reconciliation against an available list, and
 * pruning of parameters whose Exists flag is false.
 */
using System;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Config
{
    [Serializable]
    public class SMParameter
    {
        public enum ParameterSource: int
        {
            NotDefined = 0,
            Instance = 1, 
            Type = 2,
            Family = 3,
            Host = 4,
            HostType = 5,
            Space = 6
        }

        public enum ParameterType: int
        {
            NotDefined = 0,
            Parameter = 1, 
            BuildInParameter = 2,
            Calculated = 3
        }

        public enum ParameterStorageType: int
        {
            Undefined = 0,
            Integer = 1,
            Double = 2,
            String = 3,
            ElementId = 4
        }

        public ParameterType Type;
        public ParameterStorageType StorageType;
        public ParameterStorageType DisplayType;
        public ParameterSource Source;
        public bool Exists;


        /// <summary>
        /// XmlIgnore keeps XmlSerializer from writing this field, so after deserialization it
        /// returns to its initializer value of true.
        /// </summary>
        [XmlIgnore]
        public bool UseDefaultName = true;
        public string InternalName = "Internal name";
        public string DisplayName = "Display name";


        public SMParameter() { }

        /// <summary>
        /// DisplayName gets a trailing "*" unless the internal name is one of the four listed. For
        /// example, internalName "Mark" with displayName "Mark" becomes "Mark*", while
        /// "BID_ToRoom:Name" keeps its name. The parameterless constructor never appends the star.
        /// </summary>
        public SMParameter(ParameterType type, ParameterSource source, ParameterStorageType storageType, ParameterStorageType displayType, string internalName, string displayName, bool exists)
        {
            Type = type;
            Source = source;
            StorageType = storageType;
            DisplayType = displayType;
            InternalName = internalName;
            DisplayName = displayName;
            Exists = exists;

            if (internalName != "BID_FromRoom:Number" && internalName != "BID_FromRoom:Name" && internalName != "BID_ToRoom:Number" && internalName != "BID_ToRoom:Name")
            {
                DisplayName = DisplayName + "*";
            }
        }

        #region Methods

        /// <summary>
        /// For Source Instance, Type Parameter, StorageType String, DisplayType String and
        /// InternalName "Mark", the result is "Instance-Parameter-String-String-Mark". DisplayName
        /// and Exists are not part of it.
        /// </summary>
        public SMParameterId ID()
        {
            return new SMParameterId(this.Source.ToString() + "-" + Type.ToString() + "-" + StorageType.ToString() + "-" + DisplayType.ToString() + "-" + InternalName);
        }

        /// <summary>
        /// Only Integer, Double and String map to a CLR type. Undefined and ElementId fall through
        /// to the exception.
        /// </summary>
        public Type DisplaySystemType()
        {
            switch (DisplayType)
            {
                case ParameterStorageType.Integer:
                    return typeof(int);
                case ParameterStorageType.Double:
                    return typeof(double);
                case ParameterStorageType.String:
                    return typeof(string);
            }
            throw new Exception(" type not defined");
        }

        /// <summary>
        /// Uses the same mapping as DisplaySystemType, applied to StorageType instead.
        /// </summary>
        public Type StorageSystemType()
        {
            switch (StorageType)
            {
                case ParameterStorageType.Integer:
                    return typeof(int);
                case ParameterStorageType.Double:
                    return typeof(double);
                case ParameterStorageType.String:
                    return typeof(string);
            }
            throw new Exception(" type not defined");
        }

        
        #endregion


        #region Operators

        /// <summary>
        /// Builds both ID strings on every call and compares them ordinally, so equality cost grows
        /// with the name length.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SMParameter)
            {
                SMParameter param = (SMParameter)obj;
                return param.ID().Value == this.ID().Value;
            }
            else
            {
                return false;
            }


        }

        /// <summary>
        /// ReferenceEquals returns true when both sides are null. The casts to object test for null
        /// without calling this operator again. Any exception thrown inside yields false.
        /// </summary>
        public static bool operator ==(SMParameter a, SMParameter b)
        {
            try
            {
                if (Object.ReferenceEquals(a, b))
                {
                    return true;
                }
                if ((object)a == null || (object)b == null)
                {
                    return false;
                }
                return a.Equals(b);
            }
            catch
            {

            }
            return false;
        }

        public static bool operator !=(SMParameter a, SMParameter b)
        {
            return !(a == b);
        }

        

        #endregion

        /// <summary>
        /// Wraps this parameter with its DisplayName as the item text.
        /// </summary>
        public MyListBoxItem ToListBoxItem()
        {
            return new MyListBoxItem(this, this.DisplayName);
        }

        /// <summary>
        /// Every field is an enum, a bool or a string, so the shallow copy is independent of the
        /// original for all practical edits.
        /// </summary>
        public SMParameter Clone()
        {
            return (SMParameter)this.MemberwiseClone();
        }

        //Hash for using in a dictionaries
        public override int GetHashCode()
        {
            // Derived from the same ID string as Equals, so equal parameters hash alike in a
            // dictionary or set.
            return ID().GetHashCode();
        }

    }

    public class SMParameterId
    {
        public string Value;

        public SMParameterId() { }

        public SMParameterId(string value)
        {
            Value = value;
        }

        #region Operators

        public override bool Equals(object obj)
        {
            if (obj is SMParameterId)
            {
                SMParameterId paramID = (SMParameterId)obj;
                return paramID.Value == this.Value;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// A null left side is equal only to a null right side. A non-null left side defers to
        /// Equals, which returns false for null.
        /// </summary>
        public static bool operator ==(SMParameterId param1, SMParameterId param2)
        {
            if (Object.ReferenceEquals(param1, null))
            {
                return Object.ReferenceEquals(param2, null);
            }
            return param1.Equals(param2);
        }

        public static bool operator !=(SMParameterId param1, SMParameterId param2)
        {
            return !(param1 == param2);
        }

        #endregion


        //Hash for using in a dictionaries
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }



    }

    [Serializable]
    public class SMParameters : List<SMParameter>
    {
        public SMParameters() : base() { }

        /// <summary>
        /// Each item's Key is cast with as, so a key that is not an SMParameter is added as a null
        /// entry.
        /// </summary>
        public SMParameters(MyListBoxItems items)
            : this()
        {
            foreach (var item in items)
            {
                this.Add(item.Key as SMParameter);
            }
        }

        #region Methods

        /// <summary>
        /// Searches linearly by ID string and returns the first match, or null when nothing
        /// matches.
        /// </summary>
        public SMParameter GetItem(SMParameterId ID)
        {
            foreach (var item in this)
            {
                if (item.ID().Value == ID.Value)
                {
                    return item;
                }
            }
            return null;
        }

        public void SetItem(SMParameterId ID, SMParameter value)
        {
            bool exists = false;
            foreach (var item in this)
            {
                if (item.ID().Value == ID.Value)
                {
                    exists = true;
                }
            }
        }

        public MyListBoxItems ToMyListBoxItems()
        {
            MyListBoxItems listBoxItems = new MyListBoxItems();
            foreach (var item in this)
            {
                listBoxItems.Add(item.ToListBoxItem());
            }
            return listBoxItems;
        }

        /// <summary>
        /// Contains uses the ID-based Equals, so a parameter that differs only in DisplayName or
        /// Exists is not added again.
        /// </summary>
        public void AddIfNotContains(SMParameter param)
        {
            if (!this.Contains(param))
            {
                this.Add(param);
            }
        }

        public void AddRangeIfNotContains(SMParameters @params)
        {
            foreach (var item in @params)
            {
                if (!this.Contains(item))
                {
                    this.Add(item);
                }
            }
        }

        /// <summary>
        /// Matching parameters are replaced in place with the availableParams instance. Unmatched
        /// ones are removed after the scan, so index positions stay valid during the loop.
        /// </summary>
        public void FixAndRemoveNonAvailable(SMParameters availableParams)
        {
            SMParameters paramsToRemove = new SMParameters();

            for (int i = 0; i <= this.Count - 1; i++)
            {
                var param = this[i];
                if (!availableParams.Contains(param))
                {
                    paramsToRemove.Add(param);
                    continue;
                }
                this[i] = availableParams.GetItem(param.ID());
            }

            foreach (var param in paramsToRemove)
            {
                this.Remove(param);
            }


        }

        /// <summary>
        /// The parameters to drop are gathered first, because removing from the list inside the
        /// foreach would throw InvalidOperationException.
        /// </summary>
        public void RemoveNotExisting()
        {
            SMParameters pParams = new SMParameters();
            foreach (var param in this)
            {
                if (!param.Exists)
                {
                    pParams.Add(param);
                }
            }
            foreach (var pParam in pParams)
            {
                this.Remove(pParam);
            }
        }

        #endregion
    }
}
