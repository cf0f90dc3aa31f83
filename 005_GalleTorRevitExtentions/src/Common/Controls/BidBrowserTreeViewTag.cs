/*
 * Holds a field name, its value and an optional caption, all as plain public fields.
 */
namespace GalleTor.Revit.Extentions.Common.Controls
{
public class BidBrowserTreeViewTag
{
public string FieldName;
public object FieldValue;
public string Caption;

public BidBrowserTreeViewTag()
{ }
public BidBrowserTreeViewTag(string fieldName, object fieldValue, string caption=null)
{
FieldName = fieldName;
FieldValue = fieldValue;
Caption = caption;
}
}
}
