// Stand-in for the Revit API: the host example and the tests drive the stand-in's host side
// (opening documents for the UI, the pick list), which Revit itself does in the real program.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RevitHost")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GalleTor.Tests")]
