// Stand-in for Telerik.Web.UI.dll: namespaces the module's files import without using any of their types.
namespace Telerik.Web.UI.Calendar { internal class Namespace { } }
namespace Telerik.Web.UI.GridExcelBuilder { internal class Namespace { } }
