/*
 * Describes one call record made of settable members: the callee identifier, an id and a parameter
 * count, a template compiler name, the block interface and generic instruction, three template
 * maps and a validity token.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices.Type;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.TypeResolving;
using Siemens.Welrator.Lang.Symbols.DOL.SymbolResolving;
using Siemens.Welrator.Lang.Symbols.DOLExternal.SymbolResolving;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate
{
    public interface ICallInfoUpload
    {
        bool IsSpecialCallInfo { get; set; }
        IIdent Callee { get; set; }

        int UId { get; set; }

        int ParaNum { get; set; }

        string TemplateCompiler { get; set; }

        IBlockInterfaceInfo BlockInterfaceInfo { get; set; }

        IInstruction GenericInterface { get; set; }

        /// <summary>
        /// These three maps share string keys and give each key a type, an integer count and an
        /// operation string.
        /// </summary>
        IDictionary<string, ISplSwType> TemplateType { get; set; }
        IDictionary<string, int> TemplateCardinality { get; set; }
        IDictionary<string, string> TemplateOperation { get; set; }

        /// <summary>
        /// Sets one actual parameter by its number and returns a bool, so the caller can tell
        /// whether it was accepted.
        /// </summary>
        bool SetActPara(int num, IReference parameter);

        void SetTemplateValuesOperands(IReference[] op);

        TokenProperty Valid { get; set; }
    }
}
