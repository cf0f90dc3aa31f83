namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid.Binding
{
    public enum GroupToGroupBindingType
    {
        ObjectToPalceHolder
    }

    /// <summary>
    /// Ties a group of placed objects to the virtual grid that holds their places: each side keeps the id of
    /// the other side's group in BindsToGroup.
    /// </summary>
    public class GroupToGroupBinding
    {
        public GroupToGroupBindingType BindingType { get; set; }
        public string BindsToGroup { get; set; }

        public GroupToGroupBinding() { }

        public GroupToGroupBinding(GroupToGroupBindingType bindingType, string bindsToGroup)
        {
            BindingType = bindingType;
            BindsToGroup = bindsToGroup;
        }
    }
}
