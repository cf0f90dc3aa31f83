using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.MSProject
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/project/2007")]
    public partial class ProjectResourceBaseline {
        
        private string numberField;
        
        private string workField;
        
        private float costField;
        
        private bool costFieldSpecified;
        
        private float bCWSField;
        
        private bool bCWSFieldSpecified;
        
        private float bCWPField;
        
        private bool bCWPFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration")]
        public string Work {
            get {
                return this.workField;
            }
            set {
                this.workField = value;
            }
        }
        
        /// <remarks/>
        public float Cost {
            get {
                return this.costField;
            }
            set {
                this.costField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CostSpecified {
            get {
                return this.costFieldSpecified;
            }
            set {
                this.costFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float BCWS {
            get {
                return this.bCWSField;
            }
            set {
                this.bCWSField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BCWSSpecified {
            get {
                return this.bCWSFieldSpecified;
            }
            set {
                this.bCWSFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float BCWP {
            get {
                return this.bCWPField;
            }
            set {
                this.bCWPField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BCWPSpecified {
            get {
                return this.bCWPFieldSpecified;
            }
            set {
                this.bCWPFieldSpecified = value;
            }
        }
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/project/2007")]
    public partial class ProjectResourceOutlineCode {
        
        private string fieldIDField;
        
        private string valueIDField;
        
        private string valueGUIDField;
        
        /// <remarks/>
        public string FieldID {
            get {
                return this.fieldIDField;
            }
            set {
                this.fieldIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string ValueID {
            get {
                return this.valueIDField;
            }
            set {
                this.valueIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute()]
        public string ValueGUID {
            get {
                return this.valueGUIDField;
            }
            set {
                this.valueGUIDField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/project/2007")]
    public partial class ProjectResourceAvailabilityPeriod {
        
        private System.DateTime availableFromField;
        
        private bool availableFromFieldSpecified;
        
        private System.DateTime availableToField;
        
        private bool availableToFieldSpecified;
        
        private float availableUnitsField;
        
        private bool availableUnitsFieldSpecified;
        
        /// <remarks/>
        public System.DateTime AvailableFrom {
            get {
                return this.availableFromField;
            }
            set {
                this.availableFromField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AvailableFromSpecified {
            get {
                return this.availableFromFieldSpecified;
            }
            set {
                this.availableFromFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime AvailableTo {
            get {
                return this.availableToField;
            }
            set {
                this.availableToField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AvailableToSpecified {
            get {
                return this.availableToFieldSpecified;
            }
            set {
                this.availableToFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public float AvailableUnits {
            get {
                return this.availableUnitsField;
            }
            set {
                this.availableUnitsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AvailableUnitsSpecified {
            get {
                return this.availableUnitsFieldSpecified;
            }
            set {
                this.availableUnitsFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/project/2007")]
    public partial class ProjectResourceRate {
        
        private System.DateTime ratesFromField;
        
        private System.DateTime ratesToField;
        
        private ProjectResourceRateRateTable rateTableField;
        
        private bool rateTableFieldSpecified;
        
        private decimal standardRateField;
        
        private bool standardRateFieldSpecified;
        
        private ProjectResourceRateStandardRateFormat standardRateFormatField;
        
        private bool standardRateFormatFieldSpecified;
        
        private decimal overtimeRateField;
        
        private bool overtimeRateFieldSpecified;
        
        private ProjectResourceRateOvertimeRateFormat overtimeRateFormatField;
        
        private bool overtimeRateFormatFieldSpecified;
        
        private decimal costPerUseField;
        
        private bool costPerUseFieldSpecified;
        
        /// <remarks/>
        public System.DateTime RatesFrom {
            get {
                return this.ratesFromField;
            }
            set {
                this.ratesFromField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime RatesTo {
            get {
                return this.ratesToField;
            }
            set {
                this.ratesToField = value;
            }
        }
        
        /// <remarks/>
        public ProjectResourceRateRateTable RateTable {
            get {
                return this.rateTableField;
            }
            set {
                this.rateTableField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RateTableSpecified {
            get {
                return this.rateTableFieldSpecified;
            }
            set {
                this.rateTableFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal StandardRate {
            get {
                return this.standardRateField;
            }
            set {
                this.standardRateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StandardRateSpecified {
            get {
                return this.standardRateFieldSpecified;
            }
            set {
                this.standardRateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ProjectResourceRateStandardRateFormat StandardRateFormat {
            get {
                return this.standardRateFormatField;
            }
            set {
                this.standardRateFormatField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StandardRateFormatSpecified {
            get {
                return this.standardRateFormatFieldSpecified;
            }
            set {
                this.standardRateFormatFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal OvertimeRate {
            get {
                return this.overtimeRateField;
            }
            set {
                this.overtimeRateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OvertimeRateSpecified {
            get {
                return this.overtimeRateFieldSpecified;
            }
            set {
                this.overtimeRateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ProjectResourceRateOvertimeRateFormat OvertimeRateFormat {
            get {
                return this.overtimeRateFormatField;
            }
            set {
                this.overtimeRateFormatField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OvertimeRateFormatSpecified {
            get {
                return this.overtimeRateFormatFieldSpecified;
            }
            set {
                this.overtimeRateFormatFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal CostPerUse {
            get {
                return this.costPerUseField;
            }
            set {
                this.costPerUseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CostPerUseSpecified {
            get {
                return this.costPerUseFieldSpecified;
            }
            set {
                this.costPerUseFieldSpecified = value;
            }
        }
    }
}
