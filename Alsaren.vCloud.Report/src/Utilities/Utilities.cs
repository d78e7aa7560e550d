// InlineElement.cs and InputText.cs import this namespace; nothing from it is used in these
// libraries, so it holds no types.
namespace Alsaren.vCloud.Report.Utilities
{
}
