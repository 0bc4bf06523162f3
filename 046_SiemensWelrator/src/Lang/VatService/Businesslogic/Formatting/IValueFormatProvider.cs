/*
 * Declares lookups of the default format and of all supported formats for a type and an operand
 * range, each available for a TypeClass or an ISplTypeInfo.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.Formatting
{
    internal interface IValueFormatProvider
    {
        Format GetDefaultFormatFor(TypeClass type, OperandRange range);

        Format GetDefaultFormatFor(ISplTypeInfo type, OperandRange range);

        IList<Format> GetSupportedFormatsFor(TypeClass type, OperandRange range);

        IList<Format> GetSupportedFormatsFor(ISplTypeInfo type, OperandRange range);
    }
}
