/*
 * Loads and saves the hidden-group table of a Revit document. The constructor finds or creates a
 * DataStorage element, reads the schema entity's string map and deserializes its "GroupsData" XML
 * into an in-memory GroupDataStorageModel. SetGroupIds, GetGroupIds and GetAllGroups work only on
 * that model. Changes reach the document only when Serialize writes the whole model back as a new
 * entity on the DataStorage.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Structure;

using Autodesk.Revit.UI;

using GalleTor.ElementUtils;
using GalleTor.Utilities;
using GalleTor.DebugUtilities; 
 
#endregion // Namespaces

namespace GalleTor.Revit.Extentions.InsertElements.Grouping
{
	//=================================
	//=================================
	//=================================
	public class GroupProjectInfoPersistence : GroupProjectInfoPersistenceBase
	{
		private DataStorage dataStorage;

		/// <summary>
		/// Never null after construction: a failed or missing read leaves an empty model.
		/// </summary>
		GroupDataStorageModel GroupsModel = new GroupDataStorageModel();

		//===============================================================
		public GroupProjectInfoPersistence(Document doc, bool toRemovwe = true)
		{
			// Creating a DataStorage changes the document, so when none exists yet, construction
			// has to run inside an open Revit transaction.
			dataStorage = ElementUtils.PersistanceUtils.DataStorageUtils.GetDataStorage(doc, GroupProjectInfoPersistenceBase.GetOrCreateSchema());
			if (dataStorage == null)
			{
				dataStorage = DataStorage.Create(doc);
			}
			 
			Entity entityDocumentInfo = GroupProjectInfoPersistenceBase.GetSchemaEntity(doc);
			if (entityDocumentInfo != null && entityDocumentInfo.IsValid())
			{
				try
				{
					// A missing key, bad XML or a wrong type is swallowed here and leaves the
					// empty model in place.
					IDictionary<string, string> mapOfProperties = entityDocumentInfo.Get<IDictionary<string, string>>(GroupProjectInfoPersistenceBase.FieldName);
					GroupsModel = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(mapOfProperties["GroupsData"], typeof(GroupDataStorageModel)) as GroupDataStorageModel;
				}
				catch
				{ }  
			}
			if (GroupsModel == null)
			{
				GroupsModel = new GroupDataStorageModel();
			} 
			
		} // end constructor ------------  GroupProjectInfoPersistence  -----------

		//==============================================================
		public void Serialize()
		{
			try
			{
				Dictionary<string, string> data = new Dictionary<string, string>();

				Schema schema = GroupProjectInfoPersistenceBase.GetOrCreateSchema();
				Field field = schema.GetField(GroupProjectInfoPersistenceBase.FieldName);

				// A fresh entity with the single "GroupsData" entry replaces whatever entity the
				// storage held, so the stored table mirrors the whole in-memory model.
				Entity entityPersistence = new Entity(schema);
				
					data.Add("GroupsData", GalleTor.Revit.Extentions.Utilities.Serializer.SerializeXml(GroupsModel));
				
				entityPersistence.Set<IDictionary<string, string>>(field, data);
                dataStorage.SetEntity(entityPersistence);
				DocumentRefreshUtils.RegenerateDocument(dataStorage.Document);
			}
			catch
			{ }
	 } // end method ---------------  Serialize  ----------------------

		//==============================================================
		public void SetGroupIds(string groupID, List<int> groupElementIds)
		{
			// -1 marks a group with no reference plane.
			SetGroupIds(groupID, groupElementIds, -1);
		} // end method ---------------  SetGroupIds  ----------------------

		//==============================================================
		public void SetGroupIds(string groupID, List<int> groupElementIds, int referencePlaneId)
		{
			try
			{
				// Ids match case-insensitively, so "Main" updates a stored "main". A null groupID
				// never matches a non-null stored id, so it adds a new item.
				GroupDataStorageItem item = GroupsModel.Groups.Find(x => x.GroupID.ToLower() == (groupID != null ? groupID.ToLower() : null));
				
				if (item != null)
				{
					// The caller's list is stored as it is, not copied, so later changes to it
					// show up in the model.
					item.GroupElementIds = groupElementIds;
					item.ReferencePlaneId = referencePlaneId;
				}
				else
				{
					GroupsModel.Groups.Add(
							new GroupDataStorageItem() { GroupID = groupID, GroupElementIds = groupElementIds, ReferencePlaneId = referencePlaneId }
						);
				}
			}
			catch
			{ }
		} // end method ---------------  SetGroupIds  ----------------------

		//==============================================================
		public List<int> GetGroupIds(string groupID)
		{
			try
			{
				// This uses the same case-insensitive match. A null groupID throws inside the try
				// and returns null, just like an unknown id. The list returned is the stored one,
				// not a copy.
				GroupDataStorageItem item = GroupsModel.Groups.Find(x => x.GroupID.ToLower() == groupID.ToLower());
				if (item != null)
				{
					return item.GroupElementIds;
				}
				
			}
			catch
			{ }
			return null;
		} // end method ---------------  GetGroupIds  ----------------------

		//==============================================================
		public Dictionary<string, Tuple<List<int>, int>> GetAllGroups()
		{
			Dictionary<string, Tuple<List<int>, int>> dict = new Dictionary<string, Tuple<List<int>, int>>();
			try
			{
				// Items without ids are skipped. Dictionary keys are case-sensitive, and a
				// duplicate GroupID makes Add throw, so the catch returns only the entries
				// gathered before it.
				foreach (GroupDataStorageItem item in GroupsModel.Groups)
				{
					if (item.GroupElementIds != null)
					{
						dict.Add(item.GroupID, new Tuple<List<int>, int>(item.GroupElementIds, item.ReferencePlaneId));
					}
				}
				 
			}
			catch
			{ }
			return dict;
		} // end method ---------------  GetAllGroups  ----------------------


	} // end class ----------------------------  GroupProjectInfoPersistence  -----------------

} //end namespace
