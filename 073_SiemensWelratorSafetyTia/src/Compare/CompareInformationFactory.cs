/*
 * Builds comparison records for failsafe objects. The folder and block variants first turn raw
 * core objects into failsafe wrappers through the container's IFailsafeObjectFactory, and throw
 * ArgumentException for a side that yields no wrapper. The remaining variants wrap the given
 * objects directly and leave the null checks to the CompareInformation constructor.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeCompareService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Tia.Compare
{
    internal class CompareInformationFactory : AbstractFactory, ICompareInformationFactory
    {
        public CompareInformationFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <summary>
        /// The right folder is found by looking up rightObjectId in rightRoot's context. With no
        /// rightRoot, null is handed to TryCreate, and the method throws unless a folder still
        /// comes back.
        /// </summary>
        public ICompareInformation<ICpuBase> CreateFolderCompareInformation(ICoreObject leftCoreObject, object rightObjectId, ICoreObject rightRoot, MultiLanguageString standardDetailstext)
        {
            Resolve<IFailsafeObjectFactory>().TryCreate(leftCoreObject, out IProgramFolder leftFolder);
            if (leftFolder == null)
            {
                throw new System.ArgumentException("No left program folder");
            }

            ICoreObject rightFolder = null;
            if (rightRoot != null)
            {
                // rightObjectId must hold an ObjectId for this cast to succeed.
                rightFolder = rightRoot.Context.LookupInstance((ObjectId)rightObjectId);
            }

            Resolve<IFailsafeObjectFactory>().TryCreate(rightFolder, out IProgramFolder rightProgramFolder);
            if (rightProgramFolder == null)
            {
                throw new System.ArgumentException("No right program folder");
            }

            // The record compares the CPUs that own the two folders, not the folders themselves.
            return new CompareInformation<ICpuBase>(leftFolder.Cpu, rightProgramFolder.Cpu, standardDetailstext);

        }
        public ICompareInformation<IOfflineBlockBase> CreateBlockCompareInformation(ICoreObject leftCoreObject, ICoreObject rightCoreObject, MultiLanguageString standardDetailstext)
        {
            // The factory is resolved once and reused for both sides.
            var failsafeObjectFactory = Resolve<IFailsafeObjectFactory>();
            failsafeObjectFactory.TryCreate(leftCoreObject, out IOfflineBlockBase leftBlock);
            if (leftBlock == null)
            {
                throw new System.ArgumentException("No left block");
            }

            failsafeObjectFactory.TryCreate(rightCoreObject, out IOfflineBlockBase rightBlock);
            if (rightBlock == null)
            {
                throw new System.ArgumentException("No right block");
            }
            return new CompareInformation<IOfflineBlockBase>(leftBlock, rightBlock, standardDetailstext);
        }

        /// <summary>
        /// Generic entry point for any pair type; no conversion or lookup happens here.
        /// </summary>
        public ICompareInformation<TCompare> CreateGeneralCompareInformation<TCompare>(TCompare left, TCompare right, MultiLanguageString standardDetailstext)
        {
            return new CompareInformation<TCompare>(left, right, standardDetailstext);
        }

        public ICompareInformation<INvtDocumentInterfaceSignatureSupplement> CreateNvtCompareInformation(INvtDocumentInterfaceSignatureSupplement leftNvtDocument, INvtDocumentInterfaceSignatureSupplement rightNvtDocument, MultiLanguageString standardDetailstext)
        {
            return new CompareInformation<INvtDocumentInterfaceSignatureSupplement>(leftNvtDocument, rightNvtDocument, standardDetailstext);
        }

        /// <summary>
        /// An offline F-CPU is paired with an online CPU, both viewed through ICpuBase.
        /// </summary>
        public ICompareInformation<ICpuBase> CreateQuickCompareInformation(IFCpu fCpu, IUnspecificOnlineCpu onlineCpu, MultiLanguageString standardDetailstext)
        {
            return new CompareInformation<ICpuBase>(fCpu, onlineCpu, standardDetailstext);
        }

        /// <summary>
        /// Adds no services; this factory only consumes them through Resolve.
        /// </summary>
        protected override void RegisterServices()
        {
        }
    }
}
