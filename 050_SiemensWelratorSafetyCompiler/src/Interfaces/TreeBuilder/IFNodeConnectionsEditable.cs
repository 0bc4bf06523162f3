/*
 * Adds mutating operations to the node connections contract. Inputs, in-outs and outputs are
 * appended, a routable output can be set and cleared, and the enable input is flagged.
 * Called-instance info with its cross-reference location, plain callables and a block interface
 * are attached.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder
{
    internal interface IFNodeConnectionsEditable: IFNodeConnections
    {
        void AddInput(IFNode input);
        void AddInOut(IFNode inOut);

        void AddOutput(IFNode input);
        
        void SetRoutableOutput(IFNode routableOutput);

        /// <summary>
        /// Takes no node, so it only flags the enable input rather than connecting one.
        /// </summary>
        void SetEnableInput();

        void ClearRoutableOutput();
        
        /// <summary>
        /// used for CALLED_CONTROLLED and STEP_ENABLE 
        /// </summary>
        void SetCalledInstanceInfo(ICalledInstanceInfo calledInstanceInfo, CrossRefLocation xRefLocation);

        void SetPlainCallables(IPlainCallables plainCallables);

        void SetBlockInterface(IOfflineBlockBase block);
    }
}
