/*
 * Abstract base for cover schemas tied to an IUdt linked from the block info. It reads, replaces
 * and tests that link, and it stores or recalculates a code generation fingerprint of the block
 * interface. Every public property calls CheckForDisposed first;
 * CalculateNewCodeGenerationUdtFingerPrint and RemoveUdtLink do not. Derived classes, such as
 * CommunicationCoverSchema, reuse the protected factory and GetBlockInfo.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal abstract class UdtBasedCoverSchemaBase : CoverSchemaBase, IUdtBasedCoverSchema
    {
        /// <summary>
        /// Protected and not readonly; the constructor sets it once, and derived classes use it to
        /// wrap core objects.
        /// </summary>
        protected IFailsafeObjectFactory m_FailsafeObjectFactory;

        protected UdtBasedCoverSchemaBase(IFailsafeObjectFactory failsafeObjectFactory, FunctionalBlockData functionalBlockData)
            : base(functionalBlockData)
        {
            if (failsafeObjectFactory == null) throw new ArgumentNullException("failsafeObjectFactory");
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public IUdt Udt
        {
            get
            {
                CheckForDisposed();

                // HasUdt treats a link to an invalid object as missing, so Create is reached only
                // with a linked object that passes IsValidNoRef.
                if (!HasUdt)
                    throw new InvalidOperationException("This instance of UdtBasedCoverSchemaBase has no udt. Ask HasUdt before accessing.");

                return m_FailsafeObjectFactory.Create<IUdt>(GetBlockInfo().GetLinkedObject(FBlockInfo.BlockInfoToUserTypeData));
            }
            set
            {
                CheckForDisposed();

                // The old link is removed before the new one is added, so the block info keeps a
                // single user type data link even when the same value is assigned again.
                if (value == null) throw new ArgumentNullException("value");
                RemoveUdtLink();
                GetBlockInfo().AddLink(FBlockInfo.BlockInfoToUserTypeData, value.ExtractEncapsulatedCoreObject());
            }
        }
        public bool HasUdt
        {
            get
            {
                CheckForDisposed();

                ICoreObject coreObject;
                // A link alone is not enough: the linked object must also pass IsValidNoRef. The
                // && ensures coreObject is only checked when the link was found.
                return GetBlockInfo().TryGetLinkedObject(FBlockInfo.BlockInfoToUserTypeData, out coreObject) && coreObject.IsValidNoRef();
            }
        }

        public string CodeGenerationBlockInterfaceFingerprint
        {
            get
            {
                CheckForDisposed();

                // Returns the fingerprint stored in the block info attribute set; unlike
                // CalculateNewCodeGenerationUdtFingerPrint, it is not recomputed here.
                return BlockInfo.CodeGenerationFingerprint;
            }
            set
            {
                CheckForDisposed();

                BlockInfo.CodeGenerationFingerprint = value;
            }
        }

        public string CalculateNewCodeGenerationUdtFingerPrint()
        {
            // Computed from the current block interface with the CodeGeneration option. Nothing is
            // stored; assigning the result to CodeGenerationBlockInterfaceFingerprint persists it.
            return FBlock.BlockInterface.GetFingerPrint(InterfaceFingerPrintOptions.CodeGeneration);
        }

        private IFBlockInfo BlockInfo { get { return GetBlockInfo().GetAttributeSet<IFBlockInfo>(); } }

        protected ICoreObject GetBlockInfo()
        {
            return FBlock.BlockInfo.ExtractEncapsulatedCoreObject();
        }

        internal void RemoveUdtLink()
        {
            ICoreObject value;
            // Links are removed only when one exists, so calling this with no link present does
            // nothing.
            if (GetBlockInfo().TryGetLinkedObject(FBlockInfo.BlockInfoToUserTypeData, out value))
                GetBlockInfo().RemoveLinks(FBlockInfo.BlockInfoToUserTypeData);
        }
    }
}
