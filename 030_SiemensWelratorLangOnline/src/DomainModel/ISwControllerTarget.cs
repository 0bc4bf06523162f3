namespace Siemens.Welrator.Lang.Online.DomainModel
{
    /// <summary>
    /// The sw controller target, as its users call it.
    /// </summary>
    public interface ISwControllerTarget
    {
        /// <summary>Raised when the target's object is deleted.</summary>
        event System.Action<ISwControllerTarget> TargetDeleted;
    }
}
