/*
 * Declares one method that chooses a single TypeClass from operand types paired with their
 * sections and a collection of valid auto-mode types.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using System.Collections.Generic;

    public interface IAutoModeTypeProvider
    {
        TypeClass GetAutoModeType(IEnumerable<OperandTypeAndSection> typeAndSections, ICollection<TypeClass> validAutoModeTypes);
    }
}
