using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Compare.DOLExternal
{
    /// <summary>
    /// The id of an entity taking part in a compare.
    /// </summary>
    [PublicUse]
    public interface ISplCompareEntityId
    {
    }
}
