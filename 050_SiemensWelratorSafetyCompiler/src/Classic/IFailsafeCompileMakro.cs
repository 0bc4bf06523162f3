using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Macro/Makro/Sequenz to compile a block
    /// </summary>
    internal interface IFailsafeCompileMakro : IXmlSerializer
    {
        /// <summary>
        /// returns the instructions of the sequence
        /// </summary>
        /// <returns>instructions</returns>
        IEnumerable<IFailsafeCompileMakroInstruction> GetInstructions();

        /// <summary>
        /// Templates for the @-parameter of the macro
        /// </summary>
        Dictionary<string, IInterfaceAccess> TempParameter { get; }

        /// <summary>
        /// inserts a code for the instruction at the given node
        /// </summary>
        /// <param name="myFactory">Compiler</param>
        /// <param name="group">Group of the instruction</param>
        /// <param name="node">node</param>
        /// <param name="teilpfad">subpath of the node</param>
        /// <param name="teilpfadInput">subpath input of the node</param>
        /// <param name="hasLabel">true if the instructions has als a label</param>
        /// <param name="globalHwcnInfo">the global hwcn info</param>
        void InsertMacroCode(IFailsafeCompileUnitFactory myFactory,
            IFailsafeRuntimegroup group,
            FNode node, IHwcnInfo globalHwcnInfo, int teilpfad, int teilpfadInput, out bool hasLabel);
    }
}
