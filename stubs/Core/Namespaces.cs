// Stand-in for the platform: namespaces the source files import but use no type from.
namespace Welririx.Core.Administration { internal static class NamespaceMarker { } }
namespace Welririx.Core.ConfigurationManagement { internal static class NamespaceMarker { } }
namespace Welririx.Core.Dimensions { internal static class NamespaceMarker { } }
namespace Welririx.Core.EventManagement { internal static class NamespaceMarker { } }
namespace Welririx.Core.Exceptions { internal static class NamespaceMarker { } }
namespace Welririx.Core.Job { internal static class NamespaceMarker { } }
namespace Welririx.Core.Log { internal static class NamespaceMarker { } }
namespace Welririx.Core.OAInterfaces { internal static class NamespaceMarker { } }
namespace Welririx.Core.Reflection.ND { internal static class NamespaceMarker { } }
namespace Welririx.Core.Reporting { internal static class NamespaceMarker { } }
namespace Welririx.Core.Security { internal static class NamespaceMarker { } }
namespace Welririx.Core.Session { internal static class NamespaceMarker { } }
namespace Welririx.Core.Summary { internal static class NamespaceMarker { } }
namespace Welririx.Common { internal static class NamespaceMarker { } }
namespace Welririx.Datasources { internal static class NamespaceMarker { } }
namespace Welririx.Text { internal static class NamespaceMarker { } }
