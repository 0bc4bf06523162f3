using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>
    /// Represents a service provider that serves the business object of <see cref="ISwUnit"/>, <see cref="ISwUnitReferenceManager"/> and <see cref="ISwUnitCodeElement"/> objects.
    /// </summary>
    [PublicUse]
    public interface ISwUnitServiceProvider
    {
        /// <summary>
        /// Returns the business object for the given <paramref name="coreObject"/>.
        /// </summary>
        T GetService<T>(ICoreObject coreObject) where T : class, ISwUnitBase;
    }
}
