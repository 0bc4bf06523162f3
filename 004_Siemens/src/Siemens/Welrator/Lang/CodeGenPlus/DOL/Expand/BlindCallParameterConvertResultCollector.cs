/*
 * Supplies a collector that does nothing: every convert callback it hands out produces no
 * statements, and finishing a call adds no statements and records no debug information.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class BlindCallParameterConvertResultCollector : ICallParameterConvertResultCollector
    {
        /// <summary>
        /// The parameter uid is ignored, and each call returns the same private no-op method as the
        /// callback.
        /// </summary>
        public ConvertCallback CreateConvertCallback(int actualParameterUid)
        {
            return DoNothing;
        }

        public IEnumerable<IPlusStatement> FinalizeCall()
        {
            return Enumerable.Empty<IPlusStatement>();
        }

        private IEnumerable<IPlusStatement> DoNothing(IConvertInfo convertInfo, 
            IIdent convertSource, IIdent convertDestination, IPlusStatement convertStatement)
        {
            return Enumerable.Empty<IPlusStatement>();
        }
    }
}
