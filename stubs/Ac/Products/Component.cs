// Stand-in for the maker's Ac.Products.Component: a product component described by its key/value parameters
// (the add-in reads "AppGuid" to find the component's help address).
using System.Collections.Generic;

namespace Ac.Products
{
    public class Component
    {
        public List<Parameter> Parameters { get; } = new List<Parameter>();
    }

    public class Parameter
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
