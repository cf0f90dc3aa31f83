/*
 * Holds a copy of an element's identity (id, unique id, document, category, family and type names,
 * connector profile type) taken from ElementInfoCS. The mappedTo list holds the entries this one
 * maps to. Factory methods build entries from ElementInfoCS objects or from raw elements, dropping
 * any that cannot be built. Equality compares id, unique id and names. Hashing uses FamilyTypeName
 * alone. Sorting compares the "Family : Type" text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalleTor.ElementExtentions;
using Autodesk.Revit.DB;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.MappingUtilities.Persistance
{
    public class MappingElementInfo : IComparable, IEqualityComparer<MappingElementInfo>
    {

        #region ==== Fields ====

        public int Id;
        public string UniqueId;
        public string Document;
        public string FullId;
        public string FamilyTypeName;
        public string Category;
        public string Family;
        public string Type;
        /// <summary>
        /// Stores the ConnectorProfileType value as an int. MappingInfo matches it against a
        /// profile shape number to choose among mapped targets.
        /// </summary>
        public int connectorProfileType;
        public string MappingColumnName;

        /// <summary>
        /// Stays null until assigned. MappingInfo returns it or searches it when this entry matches
        /// a host.
        /// </summary>
        public List<MappingElementInfo> mappedTo;
        #endregion

        #region ==== Properties ====
        public string FamilyAndType
        {
            get
            {
                // Empty only when both parts are null or whitespace. If one part is set, the other
                // is joined as blank, e.g. Family "Damper" with a null Type gives "Damper : ".
                if (!string.IsNullOrWhiteSpace(Family) || !string.IsNullOrWhiteSpace(Type))
                {
                    return Family + " : " + Type;
                }
                return "";
            }
        }

        public MappingElementInfo MappingElementInfoObject
        {
            get { return this; }
        }
        #endregion

        #region ==== Constructors ====
        public MappingElementInfo()
        {
        }
        #endregion

        #region ==== Methods ====

        /// <summary>
        /// Document, FullId, connectorProfileType, MappingColumnName and mappedTo are ignored, so
        /// entries that differ only in those count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool isEquals = false;
            MappingElementInfo otherMapping = obj as MappingElementInfo;
            if (otherMapping != null && Id == otherMapping.Id &&
                UniqueId == otherMapping.UniqueId && FamilyTypeName == otherMapping.FamilyTypeName && Category == otherMapping.Category &&
                Family == otherMapping.Family &&
                Type == otherMapping.Type
                )
            {
                isEquals = true;
            }
            return isEquals;
        }

        /// <summary>
        /// Equal entries share FamilyTypeName, so this agrees with Equals. It throws when
        /// FamilyTypeName is null.
        /// </summary>
        public override int GetHashCode()
        {
            return FamilyTypeName.GetHashCode();
        }

        public override string ToString()
        {
            return FamilyAndType;
        }


        /// <summary>
        /// Matches an ElementInfoCS on id, family type name, category, family and type, with no
        /// UniqueId check. MappingInfo.GetInfoForElement uses it to find an element's entry.
        /// </summary>
        public bool isEquals(ElementInfoCS other)
        {
            bool isEquals = false;
            if (other != null && Id == other.Id &&
                FamilyTypeName == other.FamilyTypeName && Category == other.Category &&
                Family == other.Family &&
                Type == other.Type
                )
            {
                isEquals = true;
            }
            return isEquals;
        }

        #endregion

        #region Regular Methods

        /// <summary>
        /// Returns null when the input or its Element is null. Otherwise it copies the fields one
        /// to one and casts the profile type to int.
        /// </summary>
        static public MappingElementInfo CreateMappingElementInfo(ElementInfoCS elementInfoCS)
        {
            MappingElementInfo mappingInfo = null;
            if (elementInfoCS != null && elementInfoCS.Element != null)
            {
                mappingInfo = new MappingElementInfo();
                mappingInfo.Id = elementInfoCS.Id;
                mappingInfo.UniqueId = elementInfoCS.Element.UniqueId;
                mappingInfo.Document = elementInfoCS.Document;
                mappingInfo.FullId = elementInfoCS.FullId;
                mappingInfo.FamilyTypeName = elementInfoCS.FamilyTypeName;
                mappingInfo.Category = elementInfoCS.Category;
                mappingInfo.Family = elementInfoCS.Family;
                mappingInfo.Type = elementInfoCS.Type;
                mappingInfo.connectorProfileType = (int)elementInfoCS.connectorProfileType;
            }

            return mappingInfo;
        }

        /// <summary>
        /// Returns null rather than an empty list when the input is null or empty. Null items and
        /// items without an Element are skipped, so the result can be shorter than the input.
        /// </summary>
        static public List<MappingElementInfo> CreateMappingElementsInfo(List<ElementInfoCS> elementsInfoCS)
        {
            List<MappingElementInfo> elementsInfo = null;
            if (elementsInfoCS != null && elementsInfoCS.Count > 0)
            {
                elementsInfo = new List<MappingElementInfo>();
                foreach (ElementInfoCS elementInfoCS in elementsInfoCS)
                {
                    if (elementInfoCS != null && elementInfoCS.Element != null)
                    {
                        MappingElementInfo mappingElementInfoObject = CreateMappingElementInfo(elementInfoCS);
                        if (mappingElementInfoObject != null)
                        {
                            elementsInfo.Add(mappingElementInfoObject);
                        }
                    }
                }

            }
            return elementsInfo;
        }

        /// <summary>
        /// Wraps each element in a new ElementInfoCS and stamps the same profile type on every
        /// entry. An exception for one element is swallowed and only that element is skipped.
        /// Returns null for a null or empty list.
        /// </summary>
        static public List<MappingElementInfo> CreateMappingElementsInfo(ConnectorProfileType connectorProfileType, List<Element> elements)
        {
            List<MappingElementInfo> mappingElementsInfo = null;
            if (!CollectionUtils.IsNullOrEmptyIList(elements))
            {
                mappingElementsInfo = new List<MappingElementInfo>();
                foreach (Element element in elements)
                {
                    try
                    {
                        if (element != null)
                        {
                            ElementInfoCS elementInfoCS = new ElementInfoCS(element, true);
                            if (elementInfoCS != null && elementInfoCS.Element != null)
                            {
                                elementInfoCS.connectorProfileType = connectorProfileType;
                                MappingElementInfo mappingElementInfo = MappingElementInfo.CreateMappingElementInfo(elementInfoCS);
                                if (mappingElementInfo != null)
                                {
                                    mappingElementsInfo.Add(mappingElementInfo);
                                }
                            }
                        }
                    }
                    catch
                    { }
                }
            }
            return mappingElementsInfo;
        }
        #endregion

        #region ==== IComparable Members ====

        /// <summary>
        /// A null argument sorts this entry after it. An argument that is not a MappingElementInfo
        /// becomes null through the cast and throws. Otherwise the string comparison orders by
        /// "Family : Type", so "A : x" comes before "B : x".
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            return this.FamilyAndType.CompareTo((obj as MappingElementInfo).FamilyAndType);
        } 
        #endregion

        #region ==== IEqualityComparer<MappingElementInfo> Members ====

        /// <summary>
        /// Falls back to the instance Equals from whichever side is non-null. Two nulls compare
        /// unequal.
        /// </summary>
        public bool Equals(MappingElementInfo x, MappingElementInfo y)
        {
            if(x != null)
            {
                return x.Equals(y);
            }

            if(y != null)
            {
                return y.Equals(x);
            }
            return false;
        }

        /// <summary>
        /// Delegates to the instance hash, so a null argument throws.
        /// </summary>
        public int GetHashCode(MappingElementInfo obj)
        {
            return obj.GetHashCode();
        } 
        #endregion
    }
}
