/*
 * Declares access checks for external blocks and named value types, each optionally narrowed to a
 * section, which defaults to Section.Undefined.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    internal interface IUnitAccessChecker
    {
        bool CanCheckAccess { get; }

        /// <summary>
        /// Boolean form for blocks; the CheckUnitAccess overloads return a CompilerMessage instead
        /// of a flag.
        /// </summary>
        bool IsUnitAccessible(ICoreObject externalBlock, Section section = Section.Undefined);
        CompilerMessage CheckUnitAccess(ICoreObject externalBlock, Section section = Section.Undefined);
        CompilerMessage CheckUnitAccess(INamedValueType externalNamedValueType, Section section = Section.Undefined);
    }
}
