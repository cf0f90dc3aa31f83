namespace GalleTor.Revit.Extentions.MEP.Common
{
}
