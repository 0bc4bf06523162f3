using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.IdentManager.Extensions
{
    /// <summary>
    /// Class encapsulating extension methods for <see cref="IMember"/>.
    /// </summary>
    public static class MemberExtension
    {
        /// <summary>
        /// Creates a WELRATOR Storage [Ident] for the ["WELRATOR Storage" category] for this member.
        /// </summary>
        /// <param name="member">the member.</param>
        /// <param name="identManager">ident manager.</param>
        /// <param name="location">the location.</param>
        /// <returns>an [Ident] location.</returns>
        public static IIdent CreateIdent(this IMember member, IIdentManager identManager, CrossRefLocation location)
        {
            // An extension method can be called on a null member, so only the manager is checked
            // here, because dereferencing it would fail first.
            if (identManager == null)
            {
                throw new ArgumentNullException(nameof(identManager));
            }

            // The null check covers only the manager; a null member or location is passed on to
            // the factory unchanged.
            return identManager.IdentFactory.CreateSimaticStorage(location, member);
        }
    }
}
