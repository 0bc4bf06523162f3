/*
 * LowerUpperBoundGate is a binary gate that overrides only the creation of part attributes. New
 * parts get generic templated attributes taken from the net. Everything else, including parsing
 * and node checks, is inherited unchanged from BinaryGate.
 */
using Siemens.Automation.Basics.PlatformInterfaces;
using Siemens.Welrator.Lang.DiagramConvert;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using PlcProgram = Siemens.Welrator.PlcLanguages.BlockLogic.VelvoTroProgram;
using Statement = Siemens.Welrator.PlcLanguages.PlusStatementNodes.Statement;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Symbols;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    internal class LowerUpperBoundGate : BinaryGate
    {
        #region Constructor
        public LowerUpperBoundGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }
        #endregion

        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            // The partUID argument is ignored, so every part created on the same net gets
            // attributes built the same way.
            return GetNewGenericTemplatedPartAttributes(net);
        }
    }
}
