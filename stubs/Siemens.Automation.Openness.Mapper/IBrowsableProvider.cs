// Stands in for the host framework's Siemens.Automation.Openness.Mapper.IBrowsableProvider: hands the Openness mapper the
// browsable that stands for an input browsable of a given type (false: the provider has none).
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.Mapper
{
    public interface IBrowsableProvider
    {
        bool TryGetBrowsable(IBrowsable inputBrowsable, IBrowsableTypeInfo browsableTypeInfo, string browsableTypeHint, out IBrowsable browsable);
    }
}
