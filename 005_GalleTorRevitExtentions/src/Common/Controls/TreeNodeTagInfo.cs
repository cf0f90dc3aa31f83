/*
 * Carries the Revit category, family and type ids and a preview bitmap for one tree node; each
 * property reads and writes its backing field with no checks.
 */
using Autodesk.Revit.DB;
namespace GalleTor.Revit.Extentions.Common.Controls
{
	public class TreeNodeTagInfo
	{
		private ElementId _categoryId;
		private System.Drawing.Bitmap _previewImage;
		private ElementId _typeId;
		private ElementId _familyId;
		/// <summary>
		/// Set on its own, apart from PreviewImage; nothing here keeps the two in step.
		/// </summary>
		public bool NoImage { get; set; }

		/// <summary>
		/// The family id is not set here, so it stays null until FamilyId is assigned.
		/// </summary>
		public TreeNodeTagInfo(ElementId catId, ElementId typeId, System.Drawing.Bitmap image)
		{
			_categoryId = catId;
			_typeId = typeId;
			_previewImage = image;
		}
		public TreeNodeTagInfo(ElementId catId, ElementId famId, ElementId typeId, System.Drawing.Bitmap image)
		{
			_categoryId = catId;
			_typeId = typeId;
			_familyId = famId;
			_previewImage = image;
		}

		public ElementId TypeId
		{
			get
			{
				return _typeId;
			}
			set
			{
				_typeId = value;
			}
		}
		public ElementId FamilyId
		{
			get
			{
				return _familyId;
			}
			set
			{
				_familyId = value;
			}
		}
		public System.Drawing.Bitmap PreviewImage
		{
			get
			{
				return _previewImage;
			}
			set
			{
				_previewImage = value;
			}
		}
		public ElementId CategoryId
		{
			get
			{
				return _categoryId;
			}
			set
			{
				_categoryId = value;
			}
		}
	}
}
