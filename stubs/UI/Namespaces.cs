// Stand-in for the platform: UI namespaces the source files import but use no type from.
namespace Welririx.UI.Web.Events { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.Objects { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.KeyFilter { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.Utilities { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.ResourceAccess { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.Forms { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.Applet { internal static class NamespaceMarker { } }
namespace Welririx.UI.Web.CDRUI { internal static class NamespaceMarker { } }
namespace Welririx.Resources { internal static class NamespaceMarker { } }
