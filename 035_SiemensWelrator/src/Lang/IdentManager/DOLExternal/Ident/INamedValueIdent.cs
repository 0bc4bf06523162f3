/*
 * Constant ident that stands for a value of a named value type. It gives the type both by name and
 * by ref id, and returns the value itself through GetNamedValue.
 */
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the INamedValueIdent class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [PublicUse]
    public partial interface INamedValueIdent
        : IConstant
    {
        #region Properties
        string NamedValueTypeName { get; }

        /// <summary>
        /// An int, whereas INamedValueTypeIdent exposes its type reference as the unsigned TypeRId.
        /// </summary>
        int NamedValueTypeRefId { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Unlike INamedValueTypeIdent.GetNamedValueType, this method carries no reader-mode
        /// marker.
        /// </summary>
        INamedValue GetNamedValue();
        #endregion
    }
}
