using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateTemplateTypeOfDBL.V12.Impl
{
    /// <summary>
    /// Instruction part class to do V12 decoration, to is used to adjust TemplateTypes of DBL: set to ANY or true
    /// </summary>
    internal class InstrPartUpdateTemplateTypeOfDBLV12 : InstructionPartBaseV12
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstrPartUpdateTemplateTypeOfDBLV12" /> class.
        /// </summary>
        /// <param name="netBase">The net base.</param>
        /// <param name="createInstructionPartExchangeToDecorate">The create instruction part exchange to decorate.</param>
        public InstrPartUpdateTemplateTypeOfDBLV12(
                                                NetBaseV12 netBase,
                                                Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
            : base(netBase, createInstructionPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Instructions with template types fit the type ANY are overwritten
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <returns>False in case of failure. True otherwise</returns>
        public bool FixMissingTemplateTypeValuesForDBLInstructions(IIdentManager identManager)
        {
            // A missing ident ref id becomes 0; a failed lookup leaves instruction null and the
            // part is skipped.
            var instruction = (IInstruction)identManager.Get(InstructionData.InstructionIdentRefId.GetValueOrDefault());
            if (instruction != null)
            {
                // The fix applies only to instructions whose library object id matches one of
                // these two ids.
                var dblReadNumberInstructionId = new PlcLibElementTypeId("33883879-7E1B-47DE-8B15-1AE0AFA060C2");
                var dblWriteNumberInstructionId = new PlcLibElementTypeId("E52ADECF-90C5-4882-8963-6692D2792405");
                if (instruction.LibraryObjectId == dblReadNumberInstructionId || instruction.LibraryObjectId == dblWriteNumberInstructionId)
                {
                    foreach (var templateType in PartData.TemplateTypes)
                    {
                        // Allowed types whose class is TypeClass.None are filtered out before
                        // counting.
                        var allowedTypesForTemplateType = instruction.LibraryElementServices.GetTemplateParameterTypes(templateType.Name,
                            "Siemens.Simatic.IECPL").Where(parameterType => parameterType.TypeClass != TypeClass.None).ToList();

                        // A type is set only when exactly one allowed type remains and its class
                        // differs from the stored one; if there are several candidates, none, or
                        // the class already matches, the stored type stays.
                        if (allowedTypesForTemplateType.Count == 1 && allowedTypesForTemplateType[0].TypeClass != templateType.Type.TypeClass)
                        {
                            templateType.Type = allowedTypesForTemplateType[0];
                        }
                    }
                }
            }

            // Always succeeds; an unknown instruction or no match is not treated as an error.
            return true;
        }
    }
}
