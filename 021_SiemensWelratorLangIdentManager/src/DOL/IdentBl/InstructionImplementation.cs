/*
 * Decides how one instruction usage, identified by its net id and uid, is implemented: by a
 * library element, an ECL sequence or a copied code block. The decision depends on the current
 * template values, the PLC info and a compiler selector, and the result is written into a usage
 * store that holds entries for many usages. UpdateImplementationDetails reads the selector and
 * classifies the implementation object that the library services return for freshly built template
 * parameter lists. Library and Ecl results are recorded directly. A Code result goes through
 * GetCodeBlock, which fetches and copies the block and then records its type, number and original
 * part name. Every record is persisted to the ident right away.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.Utilities;

    public class InstructionImplementation : IInstructionImplementation
    {
        /// <summary>
        /// Shared store keyed by net id and uid; this class reads and writes only the entry for
        /// m_NetId and m_UId.
        /// </summary>
        private readonly IInstructionUsages m_InstructionUsages;
        private readonly ILibraryElementServicesPrivate m_LibraryElementServices;
        /// <summary>
        /// Used only to build the cardinality evaluator on first use.
        /// </summary>
        private readonly TemplateParameter[] m_TemplateParameterInfo;
        private readonly PlcLanguages.BlockLogic.VELVOTROInfo m_PLC;
        /// <summary>
        /// Invoked first in CopyAndGetCodeBlock and SetImplementationDetails, so it runs before any
        /// library copy or store write.
        /// </summary>
        private readonly Action m_CheckForReadOnlyMode;
        private readonly IPrivateCompilerSelector m_PrivateCompilerSelector;
        private readonly ITemplateValueHandler m_TemplateValueHandler;
        private readonly int m_NetId;
        private readonly int m_UId;

        /// <summary>
        /// Created on first use by the TemplateCardinalityEvaluator property rather than in the
        /// constructor.
        /// </summary>
        private ITemplateCardinalityEvaluator m_TemplateCardinalityEvaluator;

        /// <summary>
        /// Only copies references from the container; no library lookup or store access happens
        /// until a method is called.
        /// </summary>
        internal InstructionImplementation(
            IInstructionUsageInitContainer initContainer,
            ITemplateValueHandler templateValueHandler,
            IPrivateCompilerSelector privateCompilerSelector)
        {
            this.m_NetId = initContainer.NetId;
            this.m_UId = initContainer.UId;
            this.m_InstructionUsages = initContainer.InstructionUsages;
            this.m_LibraryElementServices = initContainer.LibraryElementServices;
            this.m_TemplateParameterInfo = initContainer.TemplateParameterInfo;
            this.m_PLC = initContainer.PLC;
            this.m_CheckForReadOnlyMode = initContainer.CheckForReadOnlyMode;
            this.m_TemplateValueHandler = templateValueHandler;
            this.m_PrivateCompilerSelector = privateCompilerSelector;
        }

        /// <summary>
        /// With copyBlockToPnv false, this only fetches the block and leaves the usage store
        /// untouched. With true and a non-null block, the block's implementation type, number and
        /// original part name replace the stored details.
        /// </summary>
        public PlcLanguages.BlockLogic.IBlock GetCodeBlock(string typeOfCompiler, bool copyBlockToPnv)
        {
            var block = this.CopyAndGetCodeBlock(typeOfCompiler, copyBlockToPnv);
            // A null block (library returned nothing, or the facade result is not an IBlock)
            // leaves the previously stored details in place.
            if (copyBlockToPnv && (block != null))
            {
                this.SaveImplementationDetails(block);
            }

            return block;
        }

        /// <summary>
        /// Unlike GetCodeBlock, this never records implementation details, even when copyBlockToPnv
        /// is true.
        /// </summary>
        public PlcLanguages.BlockLogic.IBlock CopyAndGetCodeBlock(string typeOfCompiler, bool copyBlockToPnv)
        {
            this.m_CheckForReadOnlyMode();

            // Parameter lists are rebuilt on every call from the handler's current values, so
            // values set just before are seen immediately.
            var templateParameterLists = this.GetTemplateParameterForCodeBlockRetrieval();
            return this.GetCodeBlockBusinessLogic(templateParameterLists, typeOfCompiler, copyBlockToPnv);
        }

        /// <summary>
        /// Delegates the copy to the library services with freshly built parameter lists; the
        /// result is whatever those services report.
        /// </summary>
        bool IInstructionImplementation.CopyCurrentCodeBlockToTarget(string originalPartName, string typeOfCompiler)
        {
            var templateParameterLists = this.GetTemplateParameterForCodeBlockRetrieval();

            return this.m_LibraryElementServices.CopyCurrentCodeBlockToTarget(
                originalPartName,
                templateParameterLists,
                typeOfCompiler);
        }

        /// <summary>
        /// Looks up the implementation object for the current template values and compiler, then
        /// classifies it. For example, a null lookup result yields Library.
        /// </summary>
        public PlcLanguages.PLInterface.TypeOfCodeGeneration GetTypeOfCodeGeneration(string typeOfCompiler)
        {
            var templateParameterLists = this.GetTemplateParameterForCodeBlockRetrieval();
            var implementation = this.GetImplementation(templateParameterLists, typeOfCompiler);
            return this.EvaluateImplementation(implementation, templateParameterLists, typeOfCompiler);
        }

        /// <summary>
        /// Falls back to a new Library detail with block 0 and an empty part name when no entry
        /// exists. That fallback is returned but not stored.
        /// </summary>
        public IInstructionImplementationDetails GetImplementationDetails()
        {
            InstructionUsageValue usageValue;
            if (!this.m_InstructionUsages.TryGetInstructionUsageValue(this.m_NetId, this.m_UId, out usageValue))
            {
                IInstructionImplementationDetails usage = new InstructionImplementationDetails
                {
                    Implementation =
                        TypeOfInstructionImplementation.Library,
                    BlockNumber = 0,
                    OriginalPartName = string.Empty
                };

                return usage;
            }

            return usageValue.InstructionImplementationDetails;
        }

        /// <summary>
        /// Builds a new details object on each call, replacing the whole previous one. When
        /// origPartName is omitted it is stored as null, not as the empty string used by the
        /// GetImplementationDetails fallback.
        /// </summary>
        public void SetImplementationDetails(
            TypeOfInstructionImplementation typeofImplementation,
            int blockNumber = 0,
            string origPartName = null)
        {
            this.m_CheckForReadOnlyMode();

            this.m_InstructionUsages.SetUsageValue(
                this.m_NetId,
                this.m_UId,
                new InstructionImplementationDetails
                {
                    BlockNumber = blockNumber,
                    Implementation = typeofImplementation,
                    OriginalPartName = origPartName
                });
            // The complete usage dictionary is written back to the ident after each change, not
            // only this entry.
            this.m_InstructionUsages.StoreUsagesOnIdent();
        }

        /// <summary>
        /// Re-derives and stores the implementation kind for the current template values and
        /// selector. The Code case stores details only through GetCodeBlock, so a null block writes
        /// nothing. Enum values other than the three handled cases change nothing.
        /// </summary>
        public void UpdateImplementationDetails()
        {
            // Fetched once so that classification and the code-block fetch use the same compiler.
            var privateCompilerSelector = this.m_PrivateCompilerSelector.GetPrivateCompilerSelector();
            switch (this.GetTypeOfCodeGeneration(privateCompilerSelector))
            {
                case PlcLanguages.PLInterface.TypeOfCodeGeneration.Library:
                    this.SetImplementationDetails(TypeOfInstructionImplementation.Library);
                    break;

                case PlcLanguages.PLInterface.TypeOfCodeGeneration.Ecl:
                    this.SetImplementationDetails(TypeOfInstructionImplementation.Ecl);
                    break;

                case PlcLanguages.PLInterface.TypeOfCodeGeneration.Code:
                    this.GetCodeBlock(privateCompilerSelector, true);
                    break;
            }
        }

        public ITemplateParameterLists GetTemplateParameterForCodeBlockRetrieval()
        {
            return new TemplateParameterLists(this.m_TemplateValueHandler.GetTemplateValues(), this.m_PLC);
        }

        /// <summary>
        /// Built once on first access and reused; its inputs are readonly fields, so a cached
        /// instance stays consistent.
        /// </summary>
        private ITemplateCardinalityEvaluator TemplateCardinalityEvaluator
        {
            get
            {
                return this.m_TemplateCardinalityEvaluator ??
                       (this.m_TemplateCardinalityEvaluator =
                           new TemplateCardinalityEvaluator(
                               this.m_TemplateParameterInfo,
                               this.m_LibraryElementServices));
            }
        }

        /// <summary>
        /// The checks run in this order: null object → Library; template cardinality mismatch →
        /// Library; CodeBlockData → Code; IECPLSequence → Ecl; any other type → Library.
        /// </summary>
        private PlcLanguages.PLInterface.TypeOfCodeGeneration EvaluateImplementation(
            ICoreObject implementation,
            ITemplateParameterLists templateParameter,
            string typeOfCompiler)
        {
            if (implementation == null)
            {
                return PlcLanguages.PLInterface.TypeOfCodeGeneration.Library;
            }

            // A found object still falls back to Library when the template values' cardinality
            // does not match what the instruction expects for this compiler.
            if (!this.TemplateCardinalityEvaluator.DoesTemplateValueCardinalityMatchInstruction(
                templateParameter,
                typeOfCompiler))
            {
                return PlcLanguages.PLInterface.TypeOfCodeGeneration.Library;
            }

            // Code is tested before Ecl, so an object whose type matches both is classified as
            // Code.
            if (implementation.GetObjectType()
                .IsTypeOf(typeof(CodeBlockData).FullName))
            {
                return PlcLanguages.PLInterface.TypeOfCodeGeneration.Code;
            }

            return implementation.GetObjectType()
                .IsTypeOf(typeof(IECPLSequence).FullName)
                ? PlcLanguages.PLInterface.TypeOfCodeGeneration.Ecl
                : PlcLanguages.PLInterface.TypeOfCodeGeneration.Library;
        }

        /// <summary>
        /// The lookup key is the four name and value lists from the template parameters plus the
        /// compiler string.
        /// </summary>
        private ICoreObject GetImplementation(ITemplateParameterLists templateParameter,
            string typeOfCompiler)
        {
            return this.m_LibraryElementServices.GetBlock(
                templateParameter.DataTypeNames,
                templateParameter.DataTypeValues,
                templateParameter.OperationNames,
                templateParameter.OperationValues,
                typeOfCompiler);
        }

        /// <summary>
        /// Returns null when the library services return no block, and also when the facade's
        /// result is not a BlockLogic IBlock, because of the "as" cast.
        /// </summary>
        private PlcLanguages.BlockLogic.IBlock GetCodeBlockBusinessLogic(
            ITemplateParameterLists templateParameter,
            string typeOfCompiler,
            bool copyBlockToPnv)
        {
            var templateInstanceCpuCrossLibrary = this.m_LibraryElementServices.GetCodeBlock(
                templateParameter.DataTypeNames,
                templateParameter.DataTypeValues,
                templateParameter.OperationNames,
                templateParameter.OperationValues,
                typeOfCompiler,
                copyBlockToPnv);

            return templateInstanceCpuCrossLibrary != null
                ? ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(templateInstanceCpuCrossLibrary) as
                    PlcLanguages.BlockLogic.IBlock
                : null;
        }

        /// <summary>
        /// Copies the block's own implementation type, number and original part name into the store
        /// through SetImplementationDetails, so the read-only check and persistence apply here too.
        /// </summary>
        private void SaveImplementationDetails(PlcLanguages.BlockLogic.IBlock instructionPart)
        {
            if (instructionPart == null)
            {
                return;
            }

            this.SetImplementationDetails(
                instructionPart.GetTypeOfInstructionImplementation(),
                instructionPart.GetNumber(),
                instructionPart.GetOriginalPartName());
        }
    }
}
