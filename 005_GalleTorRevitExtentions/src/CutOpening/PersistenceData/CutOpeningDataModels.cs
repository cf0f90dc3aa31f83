/*
 * Wraps Revit elements as CuttingElement records and stores lists of ElementPair in the document's
 * extensible storage as XML. A CuttingElement adds category, profile shape, location line and bid
 * grouping values to its HostElement base; the bid values are copied to and from an ElementInfoCS
 * by matching parameter names. SaveElementPairs reads what is already stored, merges the new pairs
 * in through ModelDataAnalyzer, deletes the existing DataStorage elements for the schema and then
 * writes the pairs back in chunks. ReadElementPairCollectionForDocument joins the pairs from every
 * entity, so the delete step keeps a save from duplicating data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.PersistanceUtils;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.ElementUtils.ExtensibleStorageUtils;
using GalleTor.Utilities;
using GalleTor.Utilities.SerializationUtils;

using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.Common.StorageClasses;
using GalleTor.Revit.Extentions.MEP.Common;
using GalleTor.Revit.Extentions.BIDGUI.BidDataTableBuilder;
using GalleTor.Revit.Extentions.CutOpening.ModelAnylyzerForElementPair;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    /// <summary>
    /// Wrapper around HostElement
    /// Stores some common Data as CategoryInfo ad HermiteSpline
    /// </summary>
    public class CuttingElement : HostElement
    {
        //Data I would like to store
        #region CollectedData
        public CategoryInfo Category;

        private string _IFC_GUID;
        private bool _isIfcElement = false;
        private InsertElementData _iFCElementData;
        public LinePoints LocationLine;
        public HermiteSplineLine HermiteSpline;

        private ElementCategory _elementCategory;
        private double _insulationThickness = 0.0;
        public List<ParameterInfo> BidGroupingParameters;
        #endregion

        #region Overloads
        public string IFC_GUID { get { return _IFC_GUID; } set { _IFC_GUID = value; } }
        public bool IsIFCElement { get { return _isIfcElement; } set { _isIfcElement = value; } }
        public InsertElementData IFCElementData { get { return _iFCElementData; } set { _iFCElementData = value; } }
        public ElementCategory ElementCategory { get { return _elementCategory; } set { _elementCategory = value; } }
        public double InsulationThickness { get { return _insulationThickness; } set { _insulationThickness = value; } }
        public List<ParameterInfo> ExportParameters;
        #endregion

        /// <summary>
        /// Stays -1 unless the constructor receives a non-null element, so -1 means no shape was
        /// read.
        /// </summary>
        public int ProfileShape = -1;

        public CuttingElement() { }

        /// <summary>
        /// A null element still goes to the base constructor but leaves Category null and
        /// ProfileShape at -1.
        /// </summary>
        public CuttingElement(Element el)
            : base(el)
        {
            if (el != null)
            {
                this.Category = new CategoryInfo(el);
                // not accounting for extended CuttingElement (HermiteSplines)
                ProfileShape = (int)HangersManager.GetShape(el);
            }
        }

        /// <summary>
        /// Replaces any earlier list with the common parameter infos followed by the mechanical
        /// ones, then fills values by exact, case-sensitive name match; a parameter whose name
        /// matches none of the branches keeps the value it came with, and Id is stored as its
        /// string form.
        /// </summary>
        public void CollectBidGroupingParameters(ElementInfoCS elementInfo)
        {
            this.BidGroupingParameters = BidDataBidGroupingConstants.GetBidGroupingCommonParameterInfos();
            this.BidGroupingParameters.AddRange(BidDataBidGroupingConstants.GetBidGroupingMechanicalParameterInfos());

            foreach (var bidParam in this.BidGroupingParameters)
            {
                if (bidParam.Name == "Mark")
                    bidParam.Value = elementInfo.Mark;
                else if (bidParam.Name == "Type Mark")
                    bidParam.Value = elementInfo.TypeMark;
                else if (bidParam.Name == "Document")
                    bidParam.Value = elementInfo.Document;
                else if (bidParam.Name == "Id")
                    bidParam.Value = elementInfo.Id.ToString();
                else if (bidParam.Name == "Category")
                    bidParam.Value = elementInfo.Category;
                else if (bidParam.Name == "Phase")
                    bidParam.Value = elementInfo.Phase;
                else if (bidParam.Name == "Family")
                    bidParam.Value = elementInfo.Family;
                else if (bidParam.Name == "Type")
                    bidParam.Value = elementInfo.Type;
                else if (bidParam.Name == "Level")
                    bidParam.Value = elementInfo.Level;
                else if (bidParam.Name == "System Name")
                    bidParam.Value = elementInfo.SystemName;
                else if (bidParam.Name == "System Type")
                    bidParam.Value = elementInfo.SystemType;
                else if (bidParam.Name == "Space Name")
                    bidParam.Value = elementInfo.SpaceName;
                else if (bidParam.Name == "Space Number")
                    bidParam.Value = elementInfo.SpaceNumber;
                else if (bidParam.Name == "Zone Name")
                    bidParam.Value = elementInfo.ZoneName;

            }
        }

        /// <summary>
        /// Reverse of CollectBidGroupingParameters: writes each matched value back onto
        /// elementInfo, and does nothing when the list is null or empty.
        /// </summary>
        public void AssignBidGroupingParametersForElementInfoCS(ElementInfoCS elementInfo)
        {
            if (!BidGroupingParameters.IsNullOrEmpty())
            {
                foreach (var bidParam in this.BidGroupingParameters)
                {
                    if (bidParam.Name == "Mark")
                        elementInfo.Mark = bidParam.Value;
                    else if (bidParam.Name == "Type Mark")
                        elementInfo.TypeMark = bidParam.Value;
                    else if (bidParam.Name == "Document")
                        elementInfo.Document = bidParam.Value;
                    else if (bidParam.Name == "Id")
                    {
                        // An Id value of "1234" parses to 1234; an empty or non-numeric value
                        // falls back to this element's own Id.
                        int id = -1;
                        if (Int32.TryParse(bidParam.Value, out id))
                            elementInfo.Id = id;
                        else
                            elementInfo.Id = this.Id;
                    }
                    else if (bidParam.Name == "Category")
                        elementInfo.Category = bidParam.Value;
                    else if (bidParam.Name == "Phase")
                        elementInfo.Phase = bidParam.Value;
                    else if (bidParam.Name == "Family")
                        elementInfo.Family = bidParam.Value;
                    else if (bidParam.Name == "Type")
                        elementInfo.Type = bidParam.Value;
                    else if (bidParam.Name == "Level")
                        elementInfo.Level = bidParam.Value;
                    else if (bidParam.Name == "System Name")
                        elementInfo.SystemName = bidParam.Value;
                    else if (bidParam.Name == "System Type")
                        elementInfo.SystemType = bidParam.Value;
                    else if (bidParam.Name == "Space Name")
                        elementInfo.SpaceName = bidParam.Value;
                    else if (bidParam.Name == "Space Number")
                        elementInfo.SpaceNumber = bidParam.Value;
                    else if (bidParam.Name == "Zone Name")
                        elementInfo.ZoneName = bidParam.Value;
                }
            }
        }

        /// <summary>
        /// False when no Revit element is wrapped; otherwise the width/height check on that element
        /// decides.
        /// </summary>
        public bool HasWHParams()
        {
            bool rv = false;
            if (this.oElement != null)
            {
                rv = CommonOpening.HasValidBuiltinWidthAndHeigthParametersWithValuesCheck(this.oElement);
            }

            return rv;
        }

         
        /// <summary>
        /// Any exception is swallowed, and LocationLine is only assigned when a line is found, so
        /// on failure it keeps its previous value, which is null if it was never set.
        /// </summary>
        public void ExtractLocationLine()
        {
            try
            {
                Line l = Geometry.LocationUtils.GetLocationCurveLine(this.oElement);
                if (l != null)
                    this.LocationLine = new LinePoints(l);
            }
            catch { }
        }
    }

    public class ElementPairCollection
    {

        #region Schema Settings
        /// <summary>
        /// Name, field and GUID identify the storage schema with its single string field; entities
        /// already written can only be found again while these stay the same.
        /// </summary>
        [XmlIgnore]
        public static string Schema_Name = "CutOpeningOpeningsDataSchema";
        [XmlIgnore]
        public static string FieldName = "CutOpeningOpeningsDataField";
        [XmlIgnore]
        public static string Schema_Documentation = "Schema for Openings and accosiated Element Support";
        [XmlIgnore]
        public static string Schema_GUID = "15EBBD59-67F6-4AA6-8A95-44DC0188ADCD";
        #endregion

        /// <summary>
        /// Serialized with the collection, so every stored XML chunk carries this version string.
        /// </summary>
        private string _cutOpeningXMLVersion = "1.0";
        public string CutOpeningXMLVersion { get { return _cutOpeningXMLVersion; } set { _cutOpeningXMLVersion = value; } }

        private List<ElementPair> _elementPairs;

        /// <summary>
        /// The getter never returns null: a missing or null-assigned list is replaced by an empty
        /// one on the next read.
        /// </summary>
        public List<ElementPair> ElementPairs { get { if (_elementPairs == null) _elementPairs = new List<ElementPair>();return _elementPairs; } set { _elementPairs = value; } }

        public ElementPairCollection() { }

        public ElementPairCollection(List<ElementPair> elementPairs)
        {
            this.ElementPairs = elementPairs;
        }

       

           // xml file opening   
        public static List<ElementPair> OpenXmlFile(string filePath)
        {
            try
            {
                ElementPairCollection elementPairCollection = ApplicationData.DeserializeXmlFromPath(typeof(ElementPairCollection), filePath) as ElementPairCollection;
                if (elementPairCollection != null)
                    return elementPairCollection.ElementPairs;
                else
                    return ElementPair.OpenXmlFile(filePath);
            }
            catch
            {
            }
            return null;
        }

        public static void SaveElementPairs(Document doc, List<ElementPair> elementPairs)
        {
            // Null when nothing is stored yet or reading failed.
            List<ElementPair> ElementPairs = ReadElementPairCollectionForDocument(doc);

            // The ref parameter lets the analyzer replace the stored list with the merged result,
            // so the null check below must come after this call.
            ModelDataAnalyzer.UpdateElementPairEntries(elementPairs, ref ElementPairs);

            if (ElementPairs.IsNullOrEmptyIList())
                ElementPairs = new List<ElementPair>();

            try
            {
                Schema schema = GetOrCreateSchema();
                if (schema != null)
                {
                    // Removes every earlier DataStorage for this schema so the chunks written
                    // below are the only ones read back; deletion errors are ignored and the write
                    // still proceeds.
                    DataStorageUtils.DeleteDataStorageElementsForSchema(doc, schema);
                }
            }
            catch { }


            // Only reachable with an empty list here, since null was replaced above; it writes one
            // entity holding an empty collection, which the reader skips.
            if (ElementPairs.IsNullOrEmptyIList())
            {
                ElementPairCollection epa = new ElementPairCollection(ElementPairs);
                epa.WriteElementPairCollectionForDocument(doc);
            }
            else
            {
                List<ElementPair> subList = new List<ElementPair>();
                // A chunk is flushed whenever i is a multiple of 100 and at the last index. For
                // 250 pairs this gives chunks of index 0 alone, 1–100, 101–200 and 201–249, each
                // in its own DataStorage element.
                for (int i = 0; i < ElementPairs.Count; i += 1)
                {
                    subList.Add(ElementPairs[i]);
                    if (i == ElementPairs.Count - 1 || i % 100 == 0)
                    {
                        ElementPairCollection epa = new ElementPairCollection(subList);
                        epa.WriteElementPairCollectionForDocument(doc);
                        subList = new List<ElementPair>();
                    }
                }
            }
        }

        /// <summary>
        /// Each valid entity's string field is deserialized separately and the pairs are appended
        /// in collector order. The result is null, not an empty list, when there are no entities,
        /// none hold pairs, or anything throws.
        /// </summary>
        public static List<ElementPair> ReadElementPairCollectionForDocument(Document doc)
        {
            try
            {
                List<Entity> entities = ElementPairCollection.GetSchemaEntities(doc);
                
                if (!entities.IsNullOrEmptyIList())
                {
                    List<ElementPair> elementPairs = new List<ElementPair>();
                    foreach( Entity ent in entities)
                    {
                        if (ent != null && ent.IsValid())
                        {
                            ElementPairCollection elementPairCollection = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(ent.Get<string>(ElementPairCollection.FieldName).ToString(), typeof(ElementPairCollection)) as ElementPairCollection;
                            
                            if (elementPairCollection != null && !elementPairCollection.ElementPairs.IsNullOrEmptyIList())
                            {
                                elementPairs.AddRange(elementPairCollection.ElementPairs);
                            }
                        }
                    }

                    if (!elementPairs.IsNullOrEmptyIList())
                        return elementPairs;

                }
            }
            catch
            {
            }
            return null;
        }

        public static Schema GetOrCreateSchema()
        {
            return SchemaUtils.GetOrCreateSchema(Schema_Name, new Guid(Schema_GUID),
                                                 FieldName, Schema_Documentation);
        }

        /// <summary>
        /// DataStorage.Create adds a new element on every call and needs an open Revit transaction;
        /// calling this repeatedly without deleting old storage makes the reader return the pairs
        /// once per call.
        /// </summary>
        public void WriteElementPairCollectionForDocument(Document doc)
        {
            DataStorage settingsDataStorage = DataStorage.Create(doc);
            Entity settingEntity = new Entity(GetOrCreateSchema());
            settingEntity.Set<string>(ElementPairCollection.FieldName, GalleTor.Revit.Extentions.Utilities.Serializer.SerializeXml(this));
            settingsDataStorage.SetEntity(settingEntity);
        }

        /// <summary>
        /// Returns the first DataStorage carrying a valid entity for this schema, or null when none
        /// does; the condition reduces to a non-null, valid entity.
        /// </summary>
        private DataStorage GetSettingsDataStorage(Document doc)
        {
            FilteredElementCollector dataStorages = new FilteredElementCollector(doc);
            FilteredElementCollector dataStorageSettings = dataStorages.OfClass(typeof(DataStorage));
            foreach (DataStorage dsStorage in dataStorageSettings)
            {
                Entity entity = dsStorage.GetEntity(GetOrCreateSchema());
                if (entity != null && (entity == null || entity.IsValid()))
                {
                    // Compares the GUIDs as lowercase strings, so differences in letter case do
                    // not matter.
                    if (entity.SchemaGUID.ToString().ToLower() == ElementPairCollection.Schema_GUID.ToString().ToLower())
                        return dsStorage;
                }
               
            }

            return null;
        }

        /// <summary>
        /// Returns null when the schema cannot be obtained; otherwise the lookup is left to
        /// DataStorageUtils.
        /// </summary>
        public static Entity GetSchemaEntity(Document doc)
        {
            Schema schema = ElementPairCollection.GetOrCreateSchema();
            if (schema != null)
            {
                return DataStorageUtils.GetSchemaEntity(doc, schema);
            }
            return null;
        }

        /// <summary>
        /// Like GetSchemaEntity but collects the entity of every matching DataStorage, which the
        /// chunked save relies on.
        /// </summary>
        public static List<Entity> GetSchemaEntities(Document doc)
        {
            Schema schema = ElementPairCollection.GetOrCreateSchema();
            if (schema != null)
            {
                return DataStorageUtils.GetSchemaEntities(doc, schema);
            }
            return null;
        }

    }
}
