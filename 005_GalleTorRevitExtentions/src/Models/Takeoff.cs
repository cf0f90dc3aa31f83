/*
 * XmlSerializer mappings for a takeoff catalog document. The root holds a wrapped list of item
 * groups, each item group holds a flat run of child item groups, and both levels carry their data
 * in attributes. Every type is bound to the schema namespace named in its attributes, so elements
 * read from or written to another namespace do not map.
 */
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.Models
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://download.autodesk.com/us/navisworks/schemas/nw-TakeoffCatalog-10.0.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://download.autodesk.com/us/navisworks/schemas/nw-TakeoffCatalog-10.0.xsd", IsNullable = false)]
    public class Takeoff
    {

        private TakeoffItemGroup[] catalogField;

        /// <summary>
        /// Serialized as a Catalog element wrapping one ItemGroup element per entry; with
        /// IsNullable false, null entries are left out rather than written as nil.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("ItemGroup", IsNullable = false)]
        public TakeoffItemGroup[] Catalog
        {
            get
            {
                return this.catalogField;
            }
            set
            {
                this.catalogField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://download.autodesk.com/us/navisworks/schemas/nw-TakeoffCatalog-10.0.xsd")]
    public class TakeoffItemGroup
    {

        private TakeoffItemGroupItemGroup[] itemGroupField;

        private string nameField;

        private string wBSField;

        /// <summary>
        /// XmlElement on an array writes the children as repeated ItemGroup elements directly
        /// inside the parent, with no wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ItemGroup")]
        public TakeoffItemGroupItemGroup[] ItemGroup
        {
            get
            {
                return this.itemGroupField;
            }
            set
            {
                this.itemGroupField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string WBS
        {
            get
            {
                return this.wBSField;
            }
            set
            {
                this.wBSField = value;
            }
        }
    }

    /// <summary>
    /// The innermost level; it has no child array, so the nesting stops at two group levels.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://download.autodesk.com/us/navisworks/schemas/nw-TakeoffCatalog-10.0.xsd")]
    public class TakeoffItemGroupItemGroup
    {

        private string nameField;

        private string wBSField;

        private string catalogIdField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string WBS
        {
            get
            {
                return this.wBSField;
            }
            set
            {
                this.wBSField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CatalogId
        {
            get
            {
                return this.catalogIdField;
            }
            set
            {
                this.catalogIdField = value;
            }
        }
    }
}
