// Stands in for the host framework's RSE code generator interface: hands the generator the culture manager of the
// open project.
namespace Siemens.Automation.RSE.AwlCodeGen
{
    public interface IRseCultureManager
    {
        object CultureManager { get; }
    }
}
