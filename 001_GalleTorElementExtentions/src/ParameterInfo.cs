/*
 * Captures a Revit parameter's definition, unit and value data in a record that can be serialized,
 * and adds static helpers that find, compare, collect and snapshot parameters across elements and
 * their types. Records can be built from a live Parameter, a FamilyParameter, a base record or
 * plain names. Each Revit read sits in its own try, so one failing API call leaves only that field
 * at its default and the rest still fill. ExtractParametersFromElements sets a static flag that
 * the Parameter constructor reads to choose millimetre-based value strings, so the flag's last
 * setting governs every record built after it. GetParameter and GetParameterInstanceOrType turn a
 * record back into a live Parameter by built-in id first and name second. SaveParameters attaches
 * a snapshot to each record, and RestoreParameters reads that snapshot, so save must run before
 * restore.
 */
using System;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using GalleTor.Revit.UnitUtilities;
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.StorageClasses;
using System.Linq;
using GalleTor.Utilities;
using System.Xml.Serialization;
using GalleTor.DebugUtilities;
using System.Data;

namespace GalleTor.ElementExtentions
{
    public class ParameterInfo : ParameterInfoBase
    {
        /// <summary>
        /// Both unit fields start at -2 cast to their enum and keep that until a constructor or
        /// setter assigns a unit read from Revit. They are public as well as being exposed through
        /// the DisplayUnitType and UnitType properties, and ClonePi writes _displayUnitType
        /// directly.
        /// </summary>
        public DisplayUnitType _displayUnitType = (DisplayUnitType)(-2);
        public UnitType _unitType = (UnitType)(-2);

        private bool _virtual   ;
        private string _group;
        private bool _isReadOnly;
        private bool _isDeterminedByFormula;
        private string _formula;
        private bool _isShared;
        /// <summary>
        /// Starts true, so records built from names alone report a value until HasValue is set or a
        /// Parameter is read.
        /// </summary>
        private bool _hasValue = true;
        private string _value;
        private string _apiValue;
        private double _apiValueDouble;
        /// <summary>
        /// No constructor fills this list; it stays null until the setter or ClonePi assigns one.
        /// </summary>
        private List<KeyValue> _keyValueList;
        /// <summary>
        /// The live Parameter the record was read from. Only the Parameter-based constructors set
        /// it, and both properties that expose it are excluded from XML.
        /// </summary>
        private Parameter p;

        #region Properties

        /// <summary>
        /// Returns the instance itself. XmlIgnore keeps the serializer from following a property
        /// that points back to the same object, which it would meet as a circular reference.
        /// </summary>
        [XmlIgnore]
        public ParameterInfo Self
        {
            get { return this; }
        }

        public bool Virtual
        {
            get 
            {
                return _virtual;
            }
            set 
            {
                _virtual = value;
            }
        }

        public string Group
        {
            get
            {
                return _group;
            }
            set
            {
                _group = value;
            }
        }

        public DisplayUnitType DisplayUnitType
        {
            get { return _displayUnitType; }
            set { _displayUnitType = value; }
        }

        public UnitType UnitType
        {
            get { return _unitType; }
            set { _unitType = value; }
        }

        public bool IsReadOnly 
        {
            get
            {
                return _isReadOnly;
            } 
            set
            {
                _isReadOnly = value;
            }
        }

        public bool IsDeterminedByFormula 
        {
            get
            {
                return _isDeterminedByFormula;
            } 
            set
            {
                _isDeterminedByFormula = value;
            }
        }

        public string Formula
        {
            get
            {
                return _formula;
            }
            set
            {
                _formula = value;
            }
        }

        public bool IsShared 
        {
            get
            {
                return _isShared;
            }
            set
            {
                _isShared = value;
            }
        }

        public bool HasValue
        {
            get
            {
                return _hasValue;
            }
            set
            {
                _hasValue = value;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        public string ApiValue 
        {
            get
            {
                return _apiValue;
            }
            set
            {
                _apiValue = value;
            }
        }

        public double ApiValueDouble
        {
            get
            {
                return _apiValueDouble;
            }
            set
            {
                _apiValueDouble = value;
            }
        }

        public List<KeyValue> KeyValueList 
        {
            get
            {
                return _keyValueList;
            }
            set
            {
                _keyValueList = value;
            }
        }

        /// <summary>
        /// Excluded from XML so serialization carries only the copied values and not the live Revit
        /// object.
        /// </summary>
        [XmlIgnore]
        public Parameter P
        {
            get
            {
                return p;
            }
            set
            {
                p = value;
            }
        }

        /// <summary>The model parameter this was read from, as P.</summary>
        [XmlIgnore]
        public Parameter Parameter
        {
            get { return p; }
        }

        /// <summary>
        /// When set, RestoreParameters looks up the target parameter through this record instead of
        /// the record itself, so a saved value can be written into a different parameter on the
        /// target element.
        /// </summary>
        [XmlIgnore]
        public ParameterInfo MappedToParameterInfo { get; set; }

        /// <summary>
        /// Filled by SaveParameters and read by RestoreParameters. SaveParameters sets it to null
        /// for parameters it cannot snapshot, which makes RestoreParameters skip them.
        /// </summary>
        [XmlIgnore]
        public ParameterInformation ParameterInformationForRestore { get; set; }

        #endregion

        /// <summary>
        /// Wraps Enum.IsDefined so that any exception it throws, such as for a value whose type
        /// does not fit the enum, yields false instead of escaping. The constructors and ClonePi
        /// use it to copy only enum values the enum actually defines.
        /// </summary>
        public static bool IsEnumDefined(Type enumType, object value) 
        {
            try 
            {
                return Enum.IsDefined(enumType, value);
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Shared by all instances. ExtractParametersFromElements and
        /// ExtractCommonParametersFromElements set it, and it stays set afterwards, so any
        /// ParameterInfo(Parameter, bool) built later, from any caller, follows the last setting.
        /// </summary>
        static bool _valuesForCloud = false;


        /// <summary>
        /// Reads everything it can from a live parameter, one guarded step at a time. The instance
        /// flag comes from the caller and not from the parameter; ExtractParameters passes false
        /// when the owner is an ElementType.
        /// </summary>
        public ParameterInfo(Parameter parameter, bool instance)
        {
            p = parameter;
            Name = parameter.Definition.Name;
            try
            {
                // Where the definition is not an InternalDefinition, the as-cast yields null and
                // the property access throws, which leaves BuiltinParam untouched.
                if (IsEnumDefined(typeof(BuiltInParameter), (parameter.Definition as InternalDefinition).BuiltInParameter))
                {
                    BuiltinParam = (parameter.Definition as InternalDefinition).BuiltInParameter;
                }
            }
            catch { }
            try
            {
                if (IsEnumDefined(typeof(BuiltInParameterGroup), parameter.Definition.ParameterGroup))
                {
                    ParameterGroup = parameter.Definition.ParameterGroup;
                }
            }
            catch { }
            try
            {
                // _group receives the display label of the group, while ParameterGroup above keeps
                // the enum; both come from the same definition.
                _group = LabelUtils.GetLabelFor(parameter.Definition.ParameterGroup);
            }
            catch { }
            try
            {
                if (IsEnumDefined(typeof(ParameterType), parameter.Definition.ParameterType))
                {
                    ParameterType = parameter.Definition.ParameterType;
                }
            }
            catch { }
            try
            {
                if (IsEnumDefined(typeof(StorageType), parameter.StorageType))
                {
                    StorageType = parameter.StorageType;
                }
            }
            catch { }

            try
            {
                // Parameters whose unit type is UT_Number are given DUT_GENERAL instead of their
                // own display unit. Other types take the parameter's display unit only when the
                // enum defines it. Parameters without a display unit keep the initial -2.
                if (ParameterUtils.HasDisplayUnitType(parameter))
                {
                    if (parameter.Definition.UnitType == UnitType.UT_Number)
                    {
                        _displayUnitType = DisplayUnitType.DUT_GENERAL;
                    }
                    else if (IsEnumDefined(typeof(DisplayUnitType), parameter.DisplayUnitType))
                    {
                        _displayUnitType = parameter.DisplayUnitType;
                    }
                }
            }
            catch { }
            try
            {
                // The unit type must be read before the value step below, because the cloud-mode
                // switch branches on it.
                _unitType = parameter.Definition.UnitType;
            }
            catch { }
            Instance = instance;
            _isShared = parameter.IsShared;
            // If reading the GUID throws, the record is downgraded to non-shared with an empty
            // SharedGUID, so IsShared and SharedGUID never disagree.
            if (_isShared)
            {
                try
                {
                    SharedGUID = parameter.GUID.ToString();
                }
                catch
                {
                    SharedGUID = "";
                    _isShared = false;
                }
            }
            try
            {
                _isReadOnly = parameter.IsReadOnly;
            }
            catch { }
            try
            {
                // Writes the base class field directly; a throw leaves whatever ParameterInfoBase
                // initialises it to.
                _parameterId = parameter.Id.IntegerValue;
            }
            catch { }
            try
            {
                _hasValue = parameter.HasValue;
            }
            catch { }
            // In cloud mode, length, area and volume values are converted from internal units into
            // millimetre units and formatted as plain numbers. For example, a length of 1.0
            // internal foot becomes "304.8", and an area of 1 square foot becomes "92903.04". All
            // other unit types, and normal mode, take the helper's string with its flag false.
            try
            {
                if (_valuesForCloud)
                {
                    switch (_unitType)
                    {
                        case UnitType.UT_Length:
                            _value = ParameterValueForCloudinMm(parameter, DisplayUnitType.DUT_MILLIMETERS);
                            // The display unit stored here is still the parameter's own, while the
                            // value string is in millimetre units.
                            _displayUnitType = parameter.DisplayUnitType;
                            break;
                        case UnitType.UT_Area:
                            _value = ParameterValueForCloudinMm(parameter, DisplayUnitType.DUT_SQUARE_MILLIMETERS);
                            _displayUnitType = parameter.DisplayUnitType;
                            break;
                        case UnitType.UT_Volume:
                            _value = ParameterValueForCloudinMm(parameter, DisplayUnitType.DUT_CUBIC_MILLIMETERS);
                            _displayUnitType = parameter.DisplayUnitType;
                            break;
                        default:
                            _value = ParameterUtils.GetParameterValueString(parameter, false);
                            break;
                    }
                }
                else
                {
                    _value = ParameterUtils.GetParameterValueString(parameter, false);
                }
            }
            catch (Exception) { }
            try
            {
                // The same helper is called with its flag true, and the result goes to ApiValue.
                // ApiValueDouble is not filled by any constructor.
                _apiValue = ParameterUtils.GetParameterValueString(parameter, true);
            }
            catch { }
        }

        /// <summary>
        /// Runs the full constructor first. When initDisplayUnitType is true, it then applies the
        /// same UT_Number / DUT_GENERAL rule again, so after this step _displayUnitType holds that
        /// rule's result even in cloud mode.
        /// </summary>
        public ParameterInfo(Parameter parameter, bool instance, bool initDisplayUnitType)
            : this(parameter, instance)
        {
            try
            {
                if (initDisplayUnitType && ParameterUtils.HasDisplayUnitType(parameter))
                {
                    if (parameter.Definition.UnitType == UnitType.UT_Number)
                    {
                        _displayUnitType = DisplayUnitType.DUT_GENERAL;
                    }
                    else if (IsEnumDefined(typeof(DisplayUnitType), parameter.DisplayUnitType))
                    {
                        _displayUnitType = parameter.DisplayUnitType;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds a record for a value not read from Revit. It is instance-level, uses the fixed
        /// group label below, and gets no parameter id or built-in here.
        /// </summary>
        public ParameterInfo(string name, StorageType storageType)
        {
            Name = name;
            Instance = true;
            _group = "BID Grouping";
            StorageType = storageType;
        }


        /// <summary>
        /// Plain record with an explicit id and group; unit, value and shared fields keep their
        /// defaults.
        /// </summary>
        public ParameterInfo(string name, StorageType storageType, string group, bool instance, int id)  
        {
            Name = name;
            Instance = instance;
            _group = group;
            StorageType = storageType;
            ParameterId = id;
        }

        /// <summary>
        /// Describes a built-in parameter by enum and id without touching Revit. StorageType and
        /// ParameterType stay at their defaults.
        /// </summary>
        public ParameterInfo(string name, BuiltInParameter built_in, int id, string group, bool instance, bool read_only)
        {
            BuiltinParam = built_in;
            Name = name;
            Instance = instance;
            Group = group;
            IsReadOnly = read_only;
            ParameterId = id;
        }

        /// <summary>
        /// Same as the two-argument name constructor, including its instance flag and group, plus
        /// the mlCode.
        /// </summary>
        public ParameterInfo(string name, StorageType storageType, string mlCode)
            : this(name, storageType)
        {
            this.mlCode = mlCode;
        }

        /// <summary>
        /// Sets only name, level and group; StorageType, id and built-in stay at their defaults.
        /// </summary>
        public ParameterInfo(string name, bool instance, string group)
        {
            Name = name;
            Instance = instance;
            _group = group;
        }

        /// <summary>
        /// As the three-argument version, with an mlCode added.
        /// </summary>
        public ParameterInfo(string name, bool instance, string group, string mlCode)
        {
            Name = name;
            Instance = instance;
            _group = group;
            this.mlCode = mlCode;
        }

        /// <summary>
        /// Copies only the identity fields held by the base class. Group, unit, value, read-only
        /// and formula fields stay at their defaults, and no live Parameter is attached.
        /// </summary>
        public ParameterInfo(ParameterInfoBase parameterInfoBase)
        {
            Name = parameterInfoBase.Name;
            BuiltinParam = parameterInfoBase.BuiltinParam;
            Instance = parameterInfoBase.Instance;
            mlCode = parameterInfoBase.mlCode;
            ParameterGroup = parameterInfoBase.ParameterGroup;
            ParameterId = parameterInfoBase.ParameterId;
            ParameterType = parameterInfoBase.ParameterType;           
            SharedGroupOwner = parameterInfoBase.SharedGroupOwner;
            SharedGUID = parameterInfoBase.SharedGUID;
            SharedParametersFilePath = parameterInfoBase.SharedParametersFilePath;
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild records.
        /// GetSharedParametersAsParameterInfo also starts from this constructor and fills fields by
        /// hand.
        /// </summary>
        public ParameterInfo()
        {

        }

        /// <summary>
        /// Builds a record from a family document parameter. A null argument gives an empty record
        /// instead of a throw.
        /// </summary>
        public ParameterInfo(FamilyParameter familyParameter)
        {
            if (familyParameter != null)
            {
                Name = familyParameter.Definition.Name;
                StorageType = familyParameter.StorageType;
                Instance = familyParameter.IsInstance;
                try
                {
                    // GUID and owner group are read only for shared parameters. A throw in this
                    // block leaves IsShared and SharedGUID as far as they were set.
                    if (familyParameter.IsShared)
                    {
                        IsShared = familyParameter.IsShared;
                        SharedGUID = familyParameter.GUID.ToString();
                        try
                        {
                            if (familyParameter.Definition is ExternalDefinition)
                            {
                                // The owner group name is available only on an ExternalDefinition;
                                // for other definitions SharedGroupOwner stays unset.
                                SharedGroupOwner = (familyParameter.Definition as ExternalDefinition).OwnerGroup.Name;
                            }
                        }
                        catch
                        { }
                    }
                }
                catch
                {
                }
                // These three reads are not guarded, so a throw here escapes the constructor,
                // unlike the guarded steps around them.
                ParameterGroup = familyParameter.Definition.ParameterGroup;
                ParameterType = familyParameter.Definition.ParameterType;
                UnitType = familyParameter.Definition.UnitType;
                try
                {
                    // Uses the ParameterType overload of HasDisplayUnitType. Unlike the Parameter
                    // constructor, there is no UT_Number special case here.
                    if (ParameterUtils.HasDisplayUnitType(familyParameter.Definition.ParameterType))
                    {
                        DisplayUnitType = familyParameter.DisplayUnitType;
                    }
                }
                catch { }
                try
                {
                    if (Enum.IsDefined(typeof(BuiltInParameter), (familyParameter.Definition as InternalDefinition).BuiltInParameter))
                    {
                        BuiltinParam = (familyParameter.Definition as InternalDefinition).BuiltInParameter;
                    }
                }
                catch { }
                try
                {
                    // Formula is copied only for formula-driven parameters; for the rest,
                    // IsDeterminedByFormula stays false and Formula stays null.
                    if (familyParameter.IsDeterminedByFormula)
                    {
                        IsDeterminedByFormula = familyParameter.IsDeterminedByFormula;
                        Formula = familyParameter.Formula;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Lists and combo boxes that show these records display the parameter name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Returns the first record whose Name matches exactly, with case counting. A null list
        /// throws inside the try and yields null, the same result as no match.
        /// </summary>
        public static ParameterInfo GetFromList(List<ParameterInfo> list, string name)
        {
            try
            {
                foreach (ParameterInfo pi in list)
                {
                    if (pi.Name == name)
                    {
                        return pi;
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Matches on ParameterId equal to the enum's integer value; it does not look at the
        /// BuiltinParam field.
        /// </summary>
        public static ParameterInfo GetFromList(List<ParameterInfo> list, BuiltInParameter parameter)
        {
            try
            {
                int pParam = (int)parameter;
                foreach (ParameterInfo pi in list)
                {
                    if (pi.ParameterId == pParam)
                    {
                        return pi;
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Checks each list entry in order against both rules: first the same valid built-in, then
        /// the same storage type, parameter type and name. An earlier entry that matches by name
        /// therefore wins over a later entry that matches by built-in.
        /// </summary>
        public static ParameterInfo GetFromList(List<ParameterInfo> list, ParameterInfo pi)
        {
            try
            {
                foreach (ParameterInfo var in list)
                {
                    try
                    {
                        if (pi.IsBuiltinParameter && pi.BuiltinParam != BuiltInParameter.INVALID && var.BuiltinParam == pi.BuiltinParam)
                        {
                            return var;
                        }
                        if (var.StorageType == pi.StorageType && var.ParameterType == pi.ParameterType && var.Name == pi.Name)
                        {
                            return var;
                        }
                    }
                    catch { }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Copies this record's values into an existing target. Enum fields are copied only when
        /// defined, so undefined values leave the target's own. P, ApiValue, ApiValueDouble,
        /// UnitType, Formula, IsDeterminedByFormula and the base shared-file fields are not copied.
        /// </summary>
        public void ClonePi(ParameterInfo piClone)
        {
            if (piClone != null )
            {
                if (IsEnumDefined(typeof(BuiltInParameter), this.BuiltinParam))
                {
                    piClone.BuiltinParam = this.BuiltinParam;
                }
                if (IsEnumDefined(typeof(DisplayUnitType), this.DisplayUnitType))
                {
                    piClone._displayUnitType = this.DisplayUnitType;
                }
                piClone.Group = this.Group;
                piClone.HasValue = this.HasValue;
                piClone.Instance = this.Instance;
                piClone.IsReadOnly = this.IsReadOnly;
                piClone.IsShared = this.IsShared;
                // The list reference is assigned, so both records share one list and changes
                // through either are seen by both.
                piClone.KeyValueList = this.KeyValueList;
                piClone.Name = this.Name;
                if (IsEnumDefined(typeof(BuiltInParameterGroup), this.ParameterGroup))
                {
                    piClone.ParameterGroup = this.ParameterGroup;
                }
                piClone.ParameterId = this.ParameterId;
                if (IsEnumDefined(typeof(ParameterType), this.ParameterType))
                {
                    piClone.ParameterType = this.ParameterType;
                }
                piClone.SharedGUID = this.SharedGUID;
                if (IsEnumDefined(typeof(StorageType), this.StorageType))
                {
                    piClone.StorageType = this.StorageType;
                }
                piClone.Value = this.Value;
                piClone.mlCode = mlCode;
            }
        }

        /// <summary>
        /// Loose identity used to remove duplicates in ExtractCommonParametersFromElements. Two
        /// records with the same name but different storage types, say String and Double, count as
        /// different. A null argument throws inside and gives false.
        /// </summary>
        public bool IsEqualByNameStorageAndType(ParameterInfo other)
        {
            try
            {
                return Name == other.Name && ParameterType == other.ParameterType && StorageType == other.StorageType;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Compares in order: instance level, storage type, parameter group and built-in status.
        /// Each check runs only while the earlier ones still match, and a null argument is caught
        /// and gives false.
        /// </summary>
        public bool IsEqual(ParameterInfo parameterInfo)
        {
            bool result = true;
            try
            {
                if (Instance != parameterInfo.Instance)
                {
                    result = false;
                }
                if (result)
                {
                    if (StorageType != parameterInfo.StorageType)
                    {
                        result = false;
                    }
                    if (result)
                    {
                        if (ParameterGroup != parameterInfo.ParameterGroup)
                        {
                            result = false;
                        }
                        if (result)
                        {
                            if (IsBuiltinParameter != parameterInfo.IsBuiltinParameter)
                            {
                                result = false;
                            }
                            if (result)
                            {
                                // When neither side is a built-in, the name decides.
                                if (BuiltinParam == BuiltInParameter.INVALID && parameterInfo.BuiltinParam == BuiltInParameter.INVALID)
                                {
                                    if (Name != parameterInfo.Name)
                                    {
                                        result = false;
                                    }
                                }
                                // When both sides are built-ins, the enum values decide. When
                                // exactly one side is INVALID, neither this check nor the name
                                // check runs, and the earlier result stands.
                                if (result && BuiltinParam != BuiltInParameter.INVALID && parameterInfo.BuiltinParam != BuiltInParameter.INVALID)
                                {
                                    if (BuiltinParam != parameterInfo.BuiltinParam)
                                    {
                                        result = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                result = false;
            }
            return result;

        }

        /// <summary>
        /// Looks on the element itself for instance records, or on its type element for type
        /// records. Within each, the built-in id is tried first and the name second. Returns null
        /// when nothing is found, when the type cannot be resolved, or when any call throws.
        /// </summary>
        public static Parameter GetParameter(Element element, ParameterInfo parameterInfo) 
        {
            Parameter parameter = null;
            try
            {
                if (parameterInfo.Instance)
                {
                    if (parameterInfo.BuiltinParam != BuiltInParameter.INVALID)
                    {
                        parameter = ParameterUtils.GetParameter(element, parameterInfo.BuiltinParam);
                    }
                    if (parameter == null && !string.IsNullOrWhiteSpace(parameterInfo.Name))
                    {
                        parameter = ParameterUtils.GetParameter(element, parameterInfo.Name);
                    }
                }
                else
                {
                    Element typeElement = ElementInfoUtils.GetObjectTypeAsElement(element);
                    if (typeElement != null)
                    {
                        if (parameterInfo.BuiltinParam != BuiltInParameter.INVALID)
                        {
                            parameter = ParameterUtils.GetParameter(typeElement, parameterInfo.BuiltinParam);
                        }
                        if (parameter == null && !string.IsNullOrWhiteSpace(parameterInfo.Name))
                        {
                            parameter = ParameterUtils.GetParameter(typeElement, parameterInfo.Name);
                        }
                    }
                }
            }
            catch
            { }
            return parameter;
        }


        /// <summary>
        /// Like GetParameter, but falls back to the other level when the preferred one has no
        /// match. The ref flag is written only when the fallback finds the parameter, or in the
        /// ElementType case below; otherwise it keeps the caller's value.
        /// </summary>
        public static Parameter GetParameterInstanceOrType(Element element, ParameterInfo parameterInfo, ref bool instance)
        {
            Parameter parameter = null;
            try
            {
                if (parameterInfo.Instance)
                {
                    if (parameterInfo.BuiltinParam != BuiltInParameter.INVALID)
                    {
                        parameter = ParameterUtils.GetParameter(element, parameterInfo.BuiltinParam);
                    }
                    if (parameter == null && !string.IsNullOrWhiteSpace(parameterInfo.Name))
                    {
                        parameter = ParameterUtils.GetParameter(element, parameterInfo.Name);
                    }
                    // Fallback for instance records: search the type element, and report a hit
                    // through instance = false.
                    if (parameter == null)
                    {
                        Element typeElement = ElementInfoUtils.GetObjectTypeAsElement(element);
                        if (typeElement != null)
                        {
                            if (parameterInfo.BuiltinParam != BuiltInParameter.INVALID)
                            {
                                parameter = ParameterUtils.GetParameter(typeElement, parameterInfo.BuiltinParam);
                            }
                            if (parameter == null && !string.IsNullOrWhiteSpace(parameterInfo.Name))
                            {
                                parameter = ParameterUtils.GetParameter(typeElement, parameterInfo.Name);
                            }
                            if (parameter != null)
                            {
                                instance = false;
                            }
                        }
                    }
                }
                else
                {
                    Element typeElement = ElementInfoUtils.GetObjectTypeAsElement(element);
                    if (typeElement != null)
                    {
                        if (parameterInfo.BuiltinParam != BuiltInParameter.INVALID)
                        {
                            parameter = ParameterUtils.GetParameter(typeElement, parameterInfo.BuiltinParam);
                        }
                        if (parameter == null && !string.IsNullOrWhiteSpace(parameterInfo.Name))
                        {
                            parameter = ParameterUtils.GetParameter(typeElement, parameterInfo.Name);
                        }
                    }
                    // Fallback for type records: search the element itself, and report a hit
                    // through instance = true.
                    if (parameter == null)
                    {
                        if (parameterInfo.BuiltinParam != BuiltInParameter.INVALID)
                        {
                            parameter = ParameterUtils.GetParameter(element, parameterInfo.BuiltinParam);
                        }
                        if (parameter == null && !string.IsNullOrWhiteSpace(parameterInfo.Name))
                        {
                            parameter = ParameterUtils.GetParameter(element, parameterInfo.Name);
                        }
                        if (parameter != null)
                        {
                            instance = true;
                        }
                    }
                }
                // When the element passed in is itself a type, any found parameter is a type
                // parameter. This step therefore writes false into both the caller's flag and the
                // record's Instance property, changing the record passed in.
                if (element != null && element is ElementType && parameter != null)
                {
                    if (parameterInfo.Instance || instance)
                    {
                        parameterInfo.Instance = false;
                        instance = false;
                    }
                }
            }
            catch
            { }
            return parameter;
        }

        #region Get Info
        /// <summary>
        /// Builds an empty table schema. Only the Element column is typed, as ParameterInfo; the
        /// other four use DataColumnCollection.Add(string) and so default to string columns.
        /// </summary>
        public static DataTable GetElementsDataStructure4ParameterInfo()
        {
            return new DataTable()
            {
                Columns =
                    {
                        "Index",
                        {"Element",typeof(ParameterInfo)},
                        "FamilyName",
                        "TypeName",
                        "FamilyTypeName"
                    }
            };
        }

        /// <summary>
        /// Returns the label to show for a record. It starts from Name and switches to the Revit
        /// label when the record looks built-in. If the label lookup throws, Name is kept, and a
        /// null record gives an empty string.
        /// </summary>
        public static string GetParameterInfoName(ParameterInfo pi)
        {
            string result = "";
            try
            {
                if (pi != null)
                {
                    result = pi.Name;
                    if (pi.BuiltinParam != BuiltInParameter.INVALID)
                    {
                        // The label is looked up from ParameterId cast to BuiltInParameter, not
                        // from BuiltinParam, so this branch depends on ParameterId holding the
                        // built-in's value.
                        result = LabelUtils.GetLabelFor((BuiltInParameter)pi.ParameterId);
                    }
                    else if (Enum.IsDefined(typeof(BuiltInParameter), pi.ParameterId) && pi.ParameterId != -1)
                    {
                        // Records without BuiltinParam still get a label when their id is a
                        // defined BuiltInParameter value other than -1.
                        result = LabelUtils.GetLabelFor((BuiltInParameter)pi.ParameterId);
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Lists shared parameter definitions available to the document that match the parameter
        /// type and are bound to the given category id. Each match becomes a minimal record with
        /// level, name, group and type only; no id, GUID or storage type is set.
        /// </summary>
        public static List<ParameterInfo> GetSharedParametersAsParameterInfo(Document doc, int categoryId, ParameterType parameterType, bool instance)
        {
            List<ParameterInfo> result = new List<ParameterInfo>();
            List<SharedParameterInfo> availableSPIs = SharedParameterInfo.GetSharedParameterInfoDefinitions(doc, true);
            if (availableSPIs != null && availableSPIs.Count > 0)
            {
                foreach (SharedParameterInfo spi_Result in availableSPIs)
                {
                    try
                    {
                        if (spi_Result != null)
                        {
                            // Only instance requests filter by level. With instance false, both
                            // instance-bound and type-bound definitions pass.
                            if (instance && !spi_Result.isInstance)
                            {
                                continue;
                            }
                            if (spi_Result.ParameterDefinition.ParameterType != parameterType)
                            {
                                continue;
                            }
                            if (spi_Result.Categories != null)
                            {
                                if (spi_Result.Categories.Any(x => x.Id.IntegerValue == categoryId))
                                {
                                    ParameterInfo pi = new ParameterInfo();
                                    pi.Instance = spi_Result.isInstance;
                                    pi.Name = spi_Result.ParameterDefinition.Name;
                                    pi.ParameterGroup = spi_Result.ParameterDefinition.ParameterGroup;
                                    pi.ParameterType = spi_Result.ParameterDefinition.ParameterType;
                                    result.Add(pi);
                                }
                            }
                        }
                    }
                    catch { }
                }
            }
            return result;
        }
        #endregion

        #region Help Methods
        /// <summary>
        /// Returns the storage type of the first element on which the record resolves to a live
        /// parameter, or None when none do or the list is null.
        /// </summary>
        public static StorageType GetStorageType(List<ElementInfoCS> elements, ParameterInfo pI)
        {
            StorageType result = StorageType.None;
            try
            {
                Parameter p;
                foreach (ElementInfoCS element in elements)
                {
                    if (element != null && element.Element != null)
                    {
                        p = ParameterInfo.GetParameter(element.Element, pI);
                        if (p != null)
                        {
                            result = p.StorageType;
                            break;
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Builds an ordered id list for the given field names, then appends the ids of selected
        /// parameters not yet in it. Each field name is first matched by Name among the grouping
        /// parameters, then by display label among the selected ones. Group-field ids come first,
        /// in field order, and a field that matches nothing adds nothing.
        /// </summary>
        public static List<ElementId> GetFieldsParametrIds(List<string> groupFields, Dictionary<string, ParameterInfo> groupingParameters,
           List<ParameterInfo> selectedParameters, Dictionary<string, ParameterInfo> allParametersDic)
        {
            List<ParameterInfo> allParameters = null;
            try
            {
                // Converted once to a list so the shared-GUID lookups below can use List.Find.
                if (allParametersDic != null)
                {
                    allParameters = allParametersDic.Values.ToList();
                }
            }
            catch { }
            List<ElementId> groupFieldsPars = new List<ElementId>();
            try
            {
                foreach (string fieldName in groupFields)
                {
                    try
                    {
                        bool flag = false;
                        // The first grouping parameter with this name wins. Its id is taken as
                        // stored, even when it is -1.
                        foreach (KeyValuePair<string, ParameterInfo> groupButtonInfo in groupingParameters)
                        {
                            if (groupButtonInfo.Value.Name == fieldName)
                            {
                                groupFieldsPars.Add(new ElementId(groupButtonInfo.Value.ParameterId));
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            foreach (ParameterInfo parInfo in selectedParameters)
                            {
                                if (ParameterInfo.GetParameterInfoName(parInfo) == fieldName)
                                {
                                    ElementId paramId = new ElementId(parInfo.ParameterId);
                                    if (allParameters != null)
                                    {
                                        try
                                        {
                                            // A shared selected parameter is swapped for the id of
                                            // an entry in allParameters with the same GUID, when
                                            // that entry has a real id. For example, a selection
                                            // with id 5001 whose same-GUID entry has id 7002 adds
                                            // 7002. The lookup compares the entry's display label
                                            // with the selection's Name, not its label.
                                            ParameterInfo sameParameter = allParameters.Find(x => ParameterInfo.GetParameterInfoName(x) == parInfo.Name
                                                && x.IsShared && parInfo.IsShared && x.SharedGUID == parInfo.SharedGUID);
                                            if (sameParameter != null && sameParameter.ParameterId != -1)
                                            {
                                                paramId = new ElementId(sameParameter.ParameterId);
                                            }
                                        }
                                        catch { }
                                    }
                                    groupFieldsPars.Add(paramId);
                                    break;
                                }
                            }
                        }
                    }
                    catch { }
                }
            }
            catch { }
            // Second pass: every selected parameter is added once, with the same GUID remap,
            // unless its id is already present. The first pass does not check for duplicates, so a
            // field repeated in groupFields can still appear twice.
            ElementId selectedPId;
            ParameterInfo sameParameter2;
            try
            {
                foreach (ParameterInfo parInfo in selectedParameters)
                {
                    selectedPId = new ElementId(parInfo.ParameterId);
                    if (allParameters != null)
                    {
                        try
                        {
                            sameParameter2 = allParameters.Find(x => GetParameterInfoName(x) == parInfo.Name && x.IsShared && parInfo.IsShared && x.SharedGUID == parInfo.SharedGUID);
                            if (sameParameter2 != null && sameParameter2.ParameterId != -1)
                            {
                                selectedPId = new ElementId(sameParameter2.ParameterId);
                            }
                        }
                        catch { }
                    }
                    // ElementId compares by integer value, so a remapped id already added in the
                    // first pass is not added again.
                    if (!groupFieldsPars.Contains(selectedPId))
                    {
                        groupFieldsPars.Add(selectedPId);
                    }
                }
            }
            catch { }
            return groupFieldsPars;
        }

        /// <summary>
        /// Same algorithm as the dictionary overload, except that grouping and selected parameters
        /// with id -1 are skipped when matching field names. A field that only such records could
        /// match adds nothing in the first pass.
        /// </summary>
        public static List<ElementId> GetFieldsParametrIds(List<string> groupFields, List<ParameterInfo> groupingParameters,
            List<ParameterInfo> selectedParameters, List<ParameterInfo> allParameters)
        {
            List<ElementId> groupFieldsPars = new List<ElementId>();
            try
            {
                foreach (string fieldName in groupFields)
                {
                    try
                    {
                        bool flag = false;
                        foreach (ParameterInfo GroupButtonInfo in groupingParameters)
                        {
                            // Records with no real id are passed over here, so a later grouping
                            // parameter with the same name and a valid id can still match.
                            if (GroupButtonInfo.ParameterId != ElementId.InvalidElementId.IntegerValue && GroupButtonInfo.Name == fieldName)
                            {
                                groupFieldsPars.Add(new ElementId(GroupButtonInfo.ParameterId));
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            foreach (ParameterInfo parInfo in selectedParameters)
                            {
                                if (parInfo.ParameterId != ElementId.InvalidElementId.IntegerValue && GetParameterInfoName(parInfo) == fieldName)
                                {
                                    ElementId paramId = new ElementId(parInfo.ParameterId);
                                    if (allParameters != null)
                                    {
                                        try
                                        {
                                            ParameterInfo sameParameter = allParameters.Find(x => GetParameterInfoName(x) == parInfo.Name 
                                                && x.IsShared && parInfo.IsShared && x.SharedGUID == parInfo.SharedGUID );
                                            if (sameParameter != null && sameParameter.ParameterId != ElementId.InvalidElementId.IntegerValue)
                                            {
                                                paramId = new ElementId(sameParameter.ParameterId);
                                            }
                                        }
                                        catch { }
                                    }
                                    groupFieldsPars.Add(paramId);
                                    break;
                                }
                            }
                        }
                    }
                    catch { }
                }
            }
            catch { }
            ElementId selectedPId;
            ParameterInfo sameParameter2;
            try
            {
                foreach (ParameterInfo parInfo in selectedParameters)
                {
                    selectedPId = new ElementId(parInfo.ParameterId);
                    if (allParameters != null)
                    {
                        try
                        {
                            sameParameter2 = allParameters.Find(x => GetParameterInfoName(x) == parInfo.Name && x.IsShared && parInfo.IsShared && x.SharedGUID == parInfo.SharedGUID);
                            if (sameParameter2 != null && sameParameter2.ParameterId != ElementId.InvalidElementId.IntegerValue)
                            {
                                selectedPId = new ElementId(sameParameter2.ParameterId);
                            }
                        }
                        catch { }
                    }
                    if (!groupFieldsPars.Contains(selectedPId))
                    {
                        groupFieldsPars.Add(selectedPId);
                    }
                }
            }
            catch { }
            return groupFieldsPars;
        }

        /// <summary>
        /// Returns a String record named Name, tied to ROOM_NAME and labelled with the identity
        /// data group.
        /// </summary>
        public static ParameterInfo GetNameParameterInfo()
        {
            return new ParameterInfo("Name", StorageType.String, "globalCaptionName")
            {
                Group = LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_IDENTITY_DATA),
                BuiltinParam = BuiltInParameter.ROOM_NAME
            };
        }

        /// <summary>
        /// Returns a String record for the element Mark, tied to ALL_MODEL_MARK.
        /// </summary>
        public static ParameterInfo GetMarkParameterInfo()
        {
            return new ParameterInfo("Mark", StorageType.String, "globalCaptionMark")
            {
                Group = LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_IDENTITY_DATA),
                BuiltinParam = BuiltInParameter.ALL_MODEL_MARK
            };
        }

        /// <summary>
        /// Returns an Integer record with the fixed ParameterId shown and no built-in.
        /// </summary>
        public static ParameterInfo GetQuantityParameterInfo()
        {
            return new ParameterInfo("res_Quantity", StorageType.Integer, "globalCaptionQuantity")
            {
                ParameterId = -181818
            };
        }

        /// <summary>
        /// Returns a String record tied to ALL_MODEL_TYPE_NAME, marked as a type parameter so
        /// lookups go to the element's type.
        /// </summary>
        public static ParameterInfo GetTypeParameterInfo()
        {
            return new ParameterInfo("Type", StorageType.String, "globalCaptionType")
            {
                BuiltinParam = BuiltInParameter.ALL_MODEL_TYPE_NAME,
                Group = LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_IDENTITY_DATA),
                Instance = false
            };
        }

        /// <summary>
        /// Takes the Revit label of SYMBOL_ID_PARAM as its name when it is not blank, and otherwise
        /// keeps the fallback name Symbol. It is a type-level ElementId record.
        /// </summary>
        public static ParameterInfo GetSymbolParameterInfo()
        {
            ParameterInfo pi = new ParameterInfo("Symbol", StorageType.ElementId, "");
            try
            {
                string paramName = LabelUtils.GetLabelFor(BuiltInParameter.SYMBOL_ID_PARAM);
                if (!string.IsNullOrWhiteSpace(paramName))
                {
                    pi.Name = paramName;
                }
            }
            catch { }
            pi.BuiltinParam = BuiltInParameter.SYMBOL_ID_PARAM;
            pi.Group = LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_GENERAL);
            pi.Instance = false;
            return pi;
        }

        /// <summary>
        /// Returns a read-only instance String record tied to ZONE_NAME.
        /// </summary>
        public static ParameterInfo GetZoneNameParameterInfo()
        {
            return new ParameterInfo("Zone Name", StorageType.String, "globalCaptionZoneName")
            {
                BuiltinParam = BuiltInParameter.ZONE_NAME,
                IsReadOnly = true,
                Instance = true
            };
        }
        #endregion

        #region Extract Parameters
        /// <summary>
        /// Collects one record per distinct parameter name across the elements, in the order first
        /// met. When asked, each element's type parameters are added right after its own. Null
        /// entries and repeated elements are skipped, and null or empty input gives an empty list.
        /// Sets the shared cloud flag first so every record built here follows it.
        /// </summary>
        public static List<ParameterInfo> ExtractParametersFromElements(List<Element> elements, bool includeTypeParameters, bool forCloud = false)
        {
            _valuesForCloud = forCloud;
            List<ParameterInfo> allParameters = new List<ParameterInfo>();
            if (!CollectionUtils.IsNullOrEmptyIList(elements))
            {
                List<string> elementIds = new List<string>();
                foreach (Element e in elements)
                {
                    try
                    {
                        if (e == null)
                        {
                            continue;
                        }
                        try
                        {
                            // Elements are compared by GetElementUniqueSpecificId. The same
                            // element listed twice, so two entries with the same id, is read only
                            // once.
                            string fullId = e.GetElementUniqueSpecificId();
                            if (!elementIds.Any(x => x == fullId))
                            {
                                elementIds.Add(fullId);
                                ExtractParameters(e, allParameters);
                                if (includeTypeParameters)
                                {
                                    ElementId elemTypeId = e.GetTypeId();
                                    // Elements without a type return InvalidElementId and are
                                    // skipped. Types shared by several elements are read again for
                                    // each of them, but ExtractParameters drops the names it has
                                    // already seen.
                                    if (elemTypeId != ElementId.InvalidElementId)
                                    {
                                        Element elemType = CollectorUtils.GetElement(e.Document, elemTypeId);
                                        if (elemType != null)
                                        {
                                            ExtractParameters(elemType, allParameters);
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    catch (Exception ex)
                    {
                        DebugUtils.WriteLine(" BuildTable. Wrong Element  ", ex);
                    }
                }
            }
            return allParameters;
        }

        /// <summary>
        /// Keeps only the parameters that resolve on every element, then removes duplicates by
        /// name, storage type and parameter type. Because extraction already removed duplicates by
        /// name, each name appears at most once here.
        /// </summary>
        public static List<ParameterInfo> ExtractCommonParametersFromElements(List<Element> elements, bool includeTypeParameters, bool forcloud = false)
        {
            _valuesForCloud = forcloud;
            List<ParameterInfo> commonParameters = new List<ParameterInfo>();
            List<ParameterInfo> allParameters = ExtractParametersFromElements(elements, includeTypeParameters, forcloud);
            if (!CollectionUtils.IsNullOrEmptyIList(allParameters))
            {
                try
                {
                    try
                    {
                        foreach (ParameterInfo pI in allParameters)
                        {
                            if (pI != null)
                            {
                                try
                                {
                                    // GetParameter follows each record's Instance flag, so
                                    // type-parameter records are checked on each element's type,
                                    // not on the element itself.
                                    if (elements.All(x => GetParameter(x, pI) != null))
                                    {
                                        if (!commonParameters.Any(x => x.IsEqualByNameStorageAndType(pI)))
                                        {
                                            commonParameters.Add(pI);
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    catch { }
                }
                catch (Exception ex)
                {
                    DebugUtils.WriteLine(" ExtractCommonParametersFromElements.  ", ex);
                }
            }
            return commonParameters;
        }

        /// <summary>
        /// Appends records for the element's parameters, skipping names already in the list and
        /// hidden definitions. The first name seen wins, so an instance parameter added first hides
        /// a type parameter with the same name.
        /// </summary>
        public static void ExtractParameters(Element e, List<ParameterInfo> allParameters)
        {
            try
            {
                if (e != null && e.Id != ElementId.InvalidElementId)
                {
                    foreach (Parameter p in ParameterUtils.ParametersSet(e))
                    {
                        if (!allParameters.Any(x => x.Name == p.Definition.Name) && !ParameterUtils.IsParameterHidden(p.Definition))
                        {
                            // Parameters of an ElementType are recorded as type-level, and all
                            // others as instance-level.
                            allParameters.Add(new ParameterInfo(p, e is ElementType ? false : true));
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Collects the symbol's own type parameters, then instance parameters read from placed
        /// elements of that symbol. When no placed elements are found, it falls back to the family
        /// document's parameter list. Any exception ends collection and returns what was gathered
        /// so far.
        /// </summary>
        public static List<ParameterInfo> ExtractParametersFromSymbol(Document document, FamilySymbol selectedTypeForReplace,
            bool incluteTypeParameters, bool includeInstanceParameters)
        {
            List<ParameterInfo> parameters = new List<ParameterInfo>();
            try
            {
                if (incluteTypeParameters)
                {
                    ExtractParameters(selectedTypeForReplace,parameters);
                }
                if (includeInstanceParameters && document != null)
                {
                    List<Element> relatedElements = CollectorUtils.GetAllModelElementsByElementType(selectedTypeForReplace,document);
                    if (!CollectionUtils.IsNullOrEmptyIList(relatedElements))
                    {
                        foreach (Element elem in relatedElements)
                        {
                            try
                            {
                                if (elem != null && elem.Id != ElementId.InvalidElementId)
                                {
                                    ExtractParameters(elem, parameters);
                                }
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        // EditFamily opens the family as a separate document and is not allowed
                        // while the project has an open transaction. A throw here is caught by the
                        // outer handler.
                        Document familyDoc = document.EditFamily(selectedTypeForReplace.Family);
                        if (familyDoc != null && familyDoc.IsFamilyDocument && familyDoc.FamilyManager != null
                            && familyDoc.FamilyManager.Parameters != null)
                        {
                            foreach (FamilyParameter familyParameter in familyDoc.FamilyManager.Parameters)
                            {
                                if (familyParameter != null)
                                {
                                    // Both filters apply here, so when type parameters are also
                                    // requested they are added from the family definitions as
                                    // well. These adds do not check names, so they can repeat
                                    // parameters already taken from the symbol.
                                    if (incluteTypeParameters && !familyParameter.IsInstance)
                                    {
                                        parameters.Add(new ParameterInfo(familyParameter));
                                    }
                                    else if (includeInstanceParameters && familyParameter.IsInstance)
                                    {
                                        parameters.Add(new ParameterInfo(familyParameter));
                                    }
                                }
                            }
                            // Closes without saving, discarding the temporary family document. If
                            // an exception happens between opening and this call, the document is
                            // not closed here.
                            familyDoc.Close(false);
                        }
                    }
                }
            }
            catch { }
            
            return parameters;
        }
        #endregion

        #region Save and Restore Parameters
        
        /// <summary>
        /// Snapshots the current values of the writable parameters found on the element into each
        /// record, and returns those records. Missing or read-only parameters get a null snapshot
        /// and are left out. The records passed in are changed in place, so later calls overwrite
        /// earlier snapshots.
        /// </summary>
        public static List<ParameterInfo> SaveParameters(Element fi, List<ParameterInfo> neededParameters)
        {
            List<ParameterInfo> result = new List<ParameterInfo>();
            try
            {
                if (fi != null && fi.Id != ElementId.InvalidElementId && !CollectionUtils.IsNullOrEmptyIList(neededParameters))
                {
                    Parameter p;
                    ParameterInformation pInfo;
                    foreach (ParameterInfo pi in neededParameters)
                    {
                        p = GetParameter(fi, pi);
                        // Read-only parameters are not snapshotted, because RestoreParameters
                        // could not write them back.
                        if (p != null && !p.IsReadOnly)
                        {
                            pInfo = new ParameterInformation(p);
                            pi.ParameterInformationForRestore = pInfo;
                            result.Add(pi);
                        }
                        else
                        {
                            pi.ParameterInformationForRestore = null;
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Writes saved snapshots onto the element. It expects records that went through
        /// SaveParameters, and skips any record without a snapshot. Each record is restored in its
        /// own try, so one failure does not stop the others.
        /// </summary>
        public static void RestoreParameters(Element elem, List<ParameterInfo> parametersForRestore)
        {
            try
            {
                if (elem != null && elem.Id != ElementId.InvalidElementId && !CollectionUtils.IsNullOrEmptyIList(parametersForRestore))
                {
                    Parameter p;
                    foreach (ParameterInfo pi in parametersForRestore)
                    {
                        try
                        {
                            if (pi != null && pi.ParameterInformationForRestore != null)
                            {
                                p = null;
                                // A mapping redirects the write to a different parameter on the
                                // target. The snapshot still comes from the original record.
                                if (pi.MappedToParameterInfo != null)
                                {
                                    p = ParameterInfo.GetParameter(elem, pi.MappedToParameterInfo);
                                }
                                else
                                {
                                    p = ParameterInfo.GetParameter(elem, pi);
                                }
                                if (p != null)
                                {
                                    pi.ParameterInformationForRestore.RestoreParameter(elem, p);
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }
        #endregion
        /// <summary>
        /// Converts the parameter's internal double to the given unit through UnitUtils and formats
        /// it. A null parameter or any throw gives an empty string, so callers never get null from
        /// here.
        /// </summary>
        private string ParameterValueForCloudinMm(Parameter parameter, DisplayUnitType displayUnitType)
        {
            try
            {
                if (parameter == null)
                {
                    return string.Empty;
                }
                double valueInDouble = ParameterUtils.GetParameterValueAsDoubleNotNullable(parameter);
                double valueInMm = UnitUtils.ConvertFromInternalUnits(valueInDouble, displayUnitType);
                // The en-GB culture fixes the decimal separator as a point, so 304.8 stays "304.8"
                // whatever the machine's culture.
                return valueInMm.ToString(new System.Globalization.CultureInfo("en-GB"));
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
