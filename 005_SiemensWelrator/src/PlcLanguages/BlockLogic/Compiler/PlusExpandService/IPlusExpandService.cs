/*
 * Hands out expanders by type: Get<TExpander> accepts only reference types implementing
 * IExpanderBase. The factory builds a service from an ident factory, an IImmediateLongTable, an
 * isLittle flag and a block class.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService {
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using DOLInternalIdent = Siemens.Welrator.Lang.IdentManager.DOLInternal;

    public interface IPlusExpandService {
        TExpander Get<TExpander>()
            where TExpander : class, IExpanderBase;
    }

    public interface IPlusExpandServiceFactory {
        IPlusExpandService Create(
            DOLInternalIdent.Factory.IIdentFactoryInternal identFactory,
            IImmediateLongTable ilt,
            bool isLittle,
            BlockClass blockClass);
    }
}
