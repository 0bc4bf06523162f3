/*
 * Loads a T from a resource file. The out variance allows use as ILoadingFactory<Base>.
 */
using JetBrains.Annotations;

namespace Siemens.Welrator.Safety.Flx.Parsing
{
    public interface ILoadingFactory<[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)] out  T>
    {
        T Load(IResourceFile resourceFile);
    }
}
