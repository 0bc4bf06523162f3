/*
 * Operand ident for a named value type. It gives the type's default value both as init info and as
 * a source string, together with a type ref id and access to the type object.
 */
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// interface of the NamedValueTypeIdent class
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
    [PublicUse]
    public partial interface INamedValueTypeIdent
        : IOperand
    {
        #region Properties
        /// <summary>
        /// Default value as an IInitInfo object; SourceDefaultValue holds the same default in
        /// string form.
        /// </summary>
        IInitInfo DefaultValue { get; }

        string SourceDefaultValue { get; }

        /// <summary>
        /// Unsigned, whereas INamedValueIdent.NamedValueTypeRefId is an int, so comparing the two
        /// needs a conversion.
        /// </summary>
        [ReaderMode_ReadAllowed]
        uint TypeRId { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Marked ReaderMode_NoAllowed, while TypeRId is marked ReaderMode_ReadAllowed.
        /// </summary>
        [ReaderMode_NoAllowed]
        INamedValueType GetNamedValueType();
        #endregion
    }
}
