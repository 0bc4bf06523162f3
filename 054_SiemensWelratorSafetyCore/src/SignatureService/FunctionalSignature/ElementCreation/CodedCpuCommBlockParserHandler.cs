/*
 * Recognises calls to library function blocks whose extension marks them as CPU communication
 * system blocks, and turns each call into one functional element. Handle creates the element,
 * resolves its inputs, adds it to the current block and then resolves its outputs; unlike the
 * operation handler it does no in/out resolution. Every instruction this handler accepts also
 * passes IsOperation, so it only takes effect if it is consulted before the operation handler.
 */
using System;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Diagnostics.CodeAnalysis;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    [SuppressMessage("maintainability", "srd4037:Namespace is missing a summary comment", Justification = "Not required for internal classes.")]
    class CodedCpuCommBlockParserHandler : CodedBaseParserHandler
    {
        public CodedCpuCommBlockParserHandler(IFunctionalElementFactory functionalElementFactory,
                                              ISatelliteElementsHandler satelliteElementsHandler,
                                              IFunctionalSignatureBlFactory functionalSignatureBlFactory,
                                              IOperandResolverContainer<IInterfaceParameter, string> operandResolverContainer)
            : base(functionalElementFactory, satelliteElementsHandler, functionalSignatureBlFactory, operandResolverContainer)
        { }

        public override bool CanHandle(IFInstructionInfo elem)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            return IsCpuCommBlock(elem);
        }

        public override bool Handle(IFInstructionInfo elem, IParserContext<string> context)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            if (context == null)
            {
                throw new System.ArgumentNullException("context");
            }

            // Inputs are resolved before the element joins the block and outputs after it, the
            // same order the operation handler uses, so keep the two in step when changing either
            // one.
            IFunctionalElement fe;
            // Create FE for CpuComm FB
            if (TryCreateFunctionalElement(context, elem, out fe))
            {
                // Resolve input parameters
                OperandResolvers.InputResolver.Resolve(context, this, fe, FunctionalSignatureBlFactory.GetOperandContext(elem.Connections.Inputs));

                // add element to sgnat
                AddChildElementToBlock(context, fe);

                // Resolve output parameters
                OperandResolvers.OutputResolver.Resolve(context, this, fe, FunctionalSignatureBlFactory.GetOperandContext(elem.Connections.Outputs));

                return true;
            }
            // When creation fails, false is returned and CodedBlockParser throws, because this
            // instruction is not a not gate.
            return false;
        }

        bool IsCpuCommBlock(IFInstructionInfo instruction)
        {
            // CalledBlock may be of another type, in which case the cast gives null; the null test
            // comes before the overload call so that it never receives null.
            IFBlock cB = instruction.CalledBlock as IFBlock;
            // The checks are short-circuited in order: operation, then library call, then block
            // type, then the extension flags.
            return IsOperation(instruction) && instruction.IsLibraryCall && cB != null && IsCpuCommBlock(cB);
        }

        bool IsCpuCommBlock(IFBlock t)
        {
            // All four conditions must hold: system-functional role, tool-automation origin, basic
            // runtime group, and an extension that is an IFCpuComBlock.
            return t.FBlockExtension.Role == FBlockExtensions.BlockMainRole.SystemFunctional &&
                   t.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.SystemToolAutomation &&
                   t.FBlockExtension.Group == FBlockExtensions.BlockGroup.BasicRuntextblocks &&
                   t.FBlockExtension is FBlockExtensions.IFCpuComBlock;
        }
    }
}
