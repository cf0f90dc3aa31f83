using System;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Schemas
{
    /// <summary>
    /// The entity on each member of a virtual grid (hidden group): the space it was made in, the group id, and
    /// the member's data (MepSchemaSubclass) as XML.
    /// </summary>
    public static class VGridSchema
    {
        public static readonly Guid SchemaGuid = new Guid("6B0E2C51-6F1B-4E34-9D55-2C7C6E0A9A11");

        public static Schema GetSchema()
        {
            return GroupingSchema.GetOrCreate(SchemaGuid, "t4r_VirtualGridSchema");
        }
    }
}
