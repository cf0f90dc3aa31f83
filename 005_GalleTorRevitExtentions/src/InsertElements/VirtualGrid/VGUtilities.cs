namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
}
