/*
 * Plain data classes for hidden group storage. Each item maps a group id to its element id
 * integers and a reference plane id, and the model holds the list that is XML-serialized into the
 * document.
 */
using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.InsertElements.Grouping
{
	public class GroupDataStorageItem
	{
		public string GroupID {get; set;}
		public List<int> GroupElementIds {get; set;}
		public int ReferencePlaneId { get; set; }
	} // end class ---------------------------------  GroupDataStorageItem  --------------
	//=================================
	//=================================
	//=================================
	public class GroupDataStorageModel
	{
		private List<GroupDataStorageItem> groups = new List<GroupDataStorageItem>();

		public List<GroupDataStorageItem> Groups
		{
			get { return groups; }
			set { groups = value; }
		}

	} // end class  ---------------------------------  GroupDataStorageModel  --------------
} // end namespace
