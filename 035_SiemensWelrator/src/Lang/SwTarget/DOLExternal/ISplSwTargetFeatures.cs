using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.Lang.SwTarget.DOLExternal
{
    /// <summary>
    /// The spl sw target features, as its users call it: a domain object of the software target.
    /// </summary>
    public interface ISplSwTargetFeatures : IDomainObject
    {
        /// <summary>Whether the target keeps its tag tables online.</summary>
        bool IsOnlineTagTableSupported { get; }
    }
}
