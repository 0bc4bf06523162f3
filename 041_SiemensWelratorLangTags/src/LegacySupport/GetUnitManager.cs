namespace Siemens.Welrator.Lang.Tags.LegacySupport
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;

    /// <summary>
    /// Service function type for legacy support of the tag service.
    /// </summary>
    /// <param name="coreObject">any core object, may be null</param>
    /// <returns>the unit manager for the given object, if none could be determined, null is returned</returns>
    public delegate ISplSwUnitManager GetUnitManager(ICoreObject coreObject);
}
