// Namespaces the source files import but take no type from.
namespace Welririx.CDR.Common { internal static class NamespaceMarker { } }
namespace Welririx.CDR.Applet { internal static class NamespaceMarker { } }
namespace Welririx.CDR.OAInterfaces { internal static class NamespaceMarker { } }
namespace Welririx.CDR.Task { internal static class NamespaceMarker { } }
