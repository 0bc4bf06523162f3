using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

namespace Siemens.Welrator.Lang.CrossReference
{
    /// <summary>
    /// Resolves a member path relative to a core object. It may return null when the path cannot be
    /// resolved.
    /// </summary>
    public interface IObjectLookup
    {
        /// <summary>
        /// Resolves a <paramref name="memberPath"/> as written in the XrefObjectDescription relative to a <paramref
        /// name="target"/>.
        /// </summary>
        /// <param name="target">
        /// The source object that was descrbed in <see cref="XrefSourceObjectDescription"/> and is used to resolve the
        /// <paramref name="memberPath"/>.
        /// </param>
        /// <param name="memberPath">A path to resolve </param>
        IBrowsable LookUp(ICoreObject target, string memberPath);
    }
}
