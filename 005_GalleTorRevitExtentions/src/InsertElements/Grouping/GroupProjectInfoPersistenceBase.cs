/*
 * Defines the Extensible Storage schema behind hidden group persistence: a fixed GUID, a name and
 * one map field from string to string. GetOrCreateSchema looks the schema up by GUID and builds it
 * on first use, so callers never need to register it themselves. GetSchema only looks it up and
 * returns null if the schema is not yet in the session. GetSchemaEntity always goes through
 * GetOrCreateSchema before reading the entity through DataStorageUtils.
 */
#region Namespaces
using System;
using System.Linq;
using System.Runtime.ConstrainedExecution;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Structure;

using Autodesk.Revit.UI;

using GalleTor.ElementUtils;
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils.PersistanceUtils;
 
#endregion // Namespaces

namespace GalleTor.Revit.Extentions.InsertElements.Grouping
{
	//=================================
	//=================================
	//=================================
	public class GroupProjectInfoPersistenceBase
	{
		/// <summary>
		/// The GUID identifies the schema across documents; stored data can only be read back with
		/// the same value.
		/// </summary>
		static Guid _schemaGuid = new Guid("D2F52538-C345-4B5C-ACEC-1875D11B5B48");
		static string _schemaName = "t4r_GroupDataStorageSchema";
		static string _documentation = "Schema for Hidden Group Support";

		static string _fieldName = "GroupIDsDataField";

		//==============================================================
		public static string FieldName
		{
			get { return _fieldName; }
		} // end property ---------------  FieldName  ---------------

		//==============================================================
		public static Guid SchemaGuid
		{
			get { return _schemaGuid; }
			// Changing the GUID makes every later lookup, creation and entity read use the new
			// schema, and data stored under the old one is no longer found by this class.
			set { _schemaGuid = value; }
		} // end property ---------------  SchemaGuid  ---------------

		//=============================================================================
		//=============================================================================
		//=============================================================================
		#region ----------------------  utilites  ---------------------

		//================================================================================
		//================================================================================
		#region -------------------  schema  ----------------------

		//====================================================================
		private static Schema CreateSchema()
		{
			SchemaBuilder schemaBuilder
				= new SchemaBuilder(_schemaGuid);

			schemaBuilder.SetReadAccessLevel(AccessLevel.Public); // Нужен доступ к чтению из макроса;
			// Public read and write access lets any add-in or macro read and change the map, not
			// only the one that created the schema.
			schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
	
			schemaBuilder.SetVendorId("NORSATIA");
			schemaBuilder.SetSchemaName(_schemaName);

			if (_documentation != null)
			{
				schemaBuilder.SetDocumentation(_documentation);
			}

			FieldBuilder _fieldBuilder;
			// Each entity holds a single string map, and GroupProjectInfoPersistence keeps its
			// whole table as XML under one key of it.
			_fieldBuilder = schemaBuilder.AddMapField(_fieldName, typeof(string), typeof(string));
			_fieldBuilder.SetDocumentation(_documentation);

			// Finish registers the schema in the session. Once it is registered, Schema.Lookup
			// finds it and CreateSchema is not called again for that GUID.
			Schema schema = schemaBuilder.Finish();

			return schema;
		} // end method  --------------------  CreateSchema  ----------------------

		//==============================================================================
		public static Schema GetSchema()
		{
			try
			{
				Schema schema = Schema.Lookup(_schemaGuid);
				return schema;
			}
			catch (System.Exception e)
			{
				// Errors are logged and turned into null, as in GetOrCreateSchema.
				DebugUtils.WriteLine("  GetSchema()  ", e);
			}
			return null;
		} // end method ------------  GetSchema  ------------------

		//==============================================================================
		public static Schema GetOrCreateSchema()
		{
			try
			{
				Schema schema = Schema.Lookup(_schemaGuid);
				if (schema == null)
				{
					schema = CreateSchema();
				}

				return schema;
			}
			catch (System.Exception e)
			{
				DebugUtils.WriteLine("  GetOrCreateSchema()  ", e);
			}
			return null;
		} // end method ------------  GetOrCreateSchema  ------------------


		#endregion -------------------  schema  ----------------------

		//================================================================================
		//================================================================================
		#region -----------------------  entities  ----------------------

		//==============================================================================
		public static Entity GetSchemaEntity(Document doc)
		{
			Schema schema = GetOrCreateSchema();
			if (schema != null)
			{
                // Returns null when the schema can neither be looked up nor created.
                return DataStorageUtils.GetSchemaEntity(doc, schema);
			}
			return null;
		} //  end method -------------  GetSchemaEntity  -------------------------------

		#endregion -----------------------  entities  ----------------------

		#endregion ----------------------  utilites  ---------------------

	} // end class ----------------------------  GroupProjectInfoPersistenceBase  -----------------

} //end namespace
