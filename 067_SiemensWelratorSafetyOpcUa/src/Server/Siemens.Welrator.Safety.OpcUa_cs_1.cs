/*
 * Exposes diagnostic data about a failsafe function block: the OPC UA providers linked to it, the
 * UDTs typing its OutSafetyData and OutNonSafetyData interface members, and a code-generation
 * fingerprint. Each UDT lookup finds the interface member by name, resolves its external type and
 * wraps it through FailsafeObjectFactory. The stored fingerprint lives in the block info attribute
 * set, while a new one is computed from the current block interface on request. The Has*
 * properties and the fingerprint calculation skip CheckForDisposed.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    internal class FOpcUaDiagnosticProviderSchema : CoverSchemaBase, IFOpcUaDiagnosticProviderSchema
    {
        public FOpcUaDiagnosticProviderSchema(FunctionalBlockData functionalBlockData)
            : base(functionalBlockData)
        {
        }

        public IEnumerable<IFOpcUaProvider> Providers
        {
            get
            {
                CheckForDisposed();

                // Select is deferred, so provider wrappers are created only when the result is
                // enumerated, and each enumeration creates new ones.
                IEnumerable<IFOpcUaProvider> allObjects
                    = BlockData.FBlock
                        .ExtractEncapsulatedCoreObject()
                        .GetLinkedObjects(SafetyOverOpcUaProvider.InRelations.DiagnosticFunctionBlockToSafetyOverOpcUaProvider)
                        .ToListAndDispose()
                        .Select(x => FailsafeObjectFactory.Create<IFOpcUaProvider>(x));

                return allObjects;
            }
        }

        public bool HasSafetyDataUdt
        {
            get
            {
                return TryGetSafetyDataUdt(out _);
            }
        }

        public IUdt SafetyDataUdt
        {
            get
            {
                CheckForDisposed();
                // The boolean is ignored, so a missing or unresolvable member yields null instead
                // of an exception.
                TryGetSafetyDataUdt(out IUdt udt);
                return udt;
            }
        }

        private bool TryGetSafetyDataUdt(out IUdt udt)
        {
            return GetUdtFromBlockInterface("OutSafetyData", out udt);
        }

        public bool HasNonSafetyDataUdt
        {
            get
            {
                return TryGetNonSafetyDataUdt(out _);
            }
        }

        public IUdt NonSafetyDataUdt
        {
            get
            {
                CheckForDisposed();
                // As with SafetyDataUdt, null means no OutNonSafetyData member with a resolvable
                // type.
                TryGetNonSafetyDataUdt(out IUdt udt);
                return udt;
            }
        }

        private bool TryGetNonSafetyDataUdt(out IUdt udt)
        {
            return GetUdtFromBlockInterface("OutNonSafetyData", out udt);
        }

        private bool GetUdtFromBlockInterface(string udtName, out IUdt udt)
        {
            udt = null; // out Variable must always be assigned before return
            // The name match is exact and case-sensitive, and the first match wins. With no match,
            // member is null and the ?. below makes extType null too.
            IFDataMember member = Block.BlockInterface.AllMembers.FirstOrDefault(t => t.Name.Equals(udtName));
            ICoreObject extType = member?.TypeData.GetExternalType();
            // Short-circuit order means the factory is called only for a non-null type that passes
            // IsValidNoRef.
            if (extType != null && extType.IsValidNoRef() && FailsafeObjectFactory.TryCreate(extType, out udt))
            {
                return true;
            }
            return false;
        }

        public string CodeGenerationBlockInterfaceFingerprint
        {
            get
            {
                CheckForDisposed();
                return BlockInfo.CodeGenerationFingerprint;
            }
            set
            {
                CheckForDisposed();
                // Writes straight into the block info attribute set.
                BlockInfo.CodeGenerationFingerprint = value;
            }
        }

        public string CalculateNewCodeGenerationUdtFingerPrint()
        {
            // Computed from the interface each call and not stored; the setter above stores it.
            return FBlock.BlockInterface.GetFingerPrint(InterfaceFingerPrintOptions.CodeGeneration);
        }

        private IFBlockInfo BlockInfo
        {
            get
            {
                // Fetched anew on every access from the core object behind the block info.
                return (IFBlockInfo)((IFObject)FBlock.BlockInfo).ExtractEncapsulatedCoreObject().GetAttributeSet(typeof(IFBlockInfo), true);
            }
        }
    }
}
