// Stand-in for the AForge.NET libraries (AForge, AForge.Video, AForge.Video.DirectShow,
// AForge.Imaging, AForge.Imaging.Filters). The program names these namespaces in its using
// directives but calls none of their members, and no package registry here serves AForge, so
// the namespaces are declared empty.
namespace AForge.Video.DirectShow { }
namespace AForge.Imaging.Filters { }
