/*
 * Gives the coded-protection compiler a cached view of the named hidden members in one F-block's
 * compile interface: the D signature and its correction, the propagation, call-check and tracer
 * variables, and the per-type temporary D variables. Every getter first calls Resolve, which looks
 * each member up by its fixed name and records the ones it finds in per-group lists. On later
 * calls those lists are checked again, and if any member's type data no longer reports an RId
 * above 0, the whole cache is cleared and rebuilt. Getters that return a member throw when it is
 * absent, so callers ask the matching Has property first.
 * GetOrCreatePropagationLocalVariableInTempSection is the one place that adds a member.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Flx.Compiler;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using TypeSystem = global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.FOM
{
    internal class CodedProtectionBlock : FailsafeSupplementObjectBase<IFBlock>, ICodedProtectionBlockExtension
    {
        /// <summary>
        /// Operand type of the D signature that was found; stays default when neither D signature
        /// name exists.
        /// </summary>
        private DataType m_DSignatureType;
        private ICompileInterfaceMember m_DSignature;
        private ICompileInterfaceMember m_DSignatureCorr;
        /// <summary>
        /// Each list below holds only the members of one group that were found, and is read only by
        /// CheckForValidDataMembers; m_CallCheckVariable is kept in none of them.
        /// </summary>
        private List<ICompileInterfaceMember> m_DSignatures;
        private List<ICompileInterfaceMember> m_DCorrSignatures;
        private List<ICompileInterfaceMember> m_PropagationVariables;
        private List<ICompileInterfaceMember> m_TracerVariables;
        /// <summary>
        /// Set at the start of a resolve pass; Resolve sets it to false again when the check of the
        /// lists fails.
        /// </summary>
        private bool m_Resolved;
        private ICompileInterfaceMember m_LocalPropagationVariable;
        private ICompileInterfaceMember m_GlobalPropagationVariable;
        private ICompileInterfaceMember m_GlobalPropagationStorageVariable;
        private ICompileInterfaceMember m_CallCheckVariable;
        private ICompileInterfaceMember m_TracerVariable;
        private ICompileInterfaceMember m_TracerStartVariable;
        private ICompileInterfaceMember m_TracerCheckVariable;
        /// <summary>
        /// Keyed by the data type built from each CodedProtectionId.TempDVariables key; a name gets
        /// an entry only if the interface has it.
        /// </summary>
        private Dictionary<DataType, ICompileInterfaceMember> m_TempDSignatures;

        /// <summary>
        /// A non-null guideline is locked as soon as it is stored; a null guideline is kept without
        /// locking.
        /// </summary>
        public CodedProtectionBlock(IFBlock fBlock, ICodedInterfaceGuideline codedInterfaceGuideline)
            : base(fBlock)
        {
            LibraryFixedInterfaceGuideline = codedInterfaceGuideline;
            if (LibraryFixedInterfaceGuideline != null)
            {
                LibraryFixedInterfaceGuideline.Lock();
            }
        }

        public IFBlock Block
        {
            get { return FObject; }
        }

        /// <summary>
        /// Resolve runs first, so the answer comes from the current interface and not from a cache
        /// built before its members changed.
        /// </summary>
        public bool HasDSignature
        {
            get
            {
                Resolve();
                return m_DSignature != null;
            }
        }

        /// <summary>
        /// Taken from the same member that DSignature returns, and the long name is preferred over
        /// the short one.
        /// </summary>
        public DataType DSignatureType
        {
            get
            {
                Resolve();
                return m_DSignatureType;
            }
        }

        /// <summary>
        /// Like the other member getters here, this resolves first and then throws
        /// FCodedProtectionException instead of returning null when the member is absent.
        /// </summary>
        public ICompileInterfaceMember PropagationLocalVariable
        {
            get
            {
                Resolve();

                if (!HasPropagationLocalVariable)
                {
                    throw new FCodedProtectionException("has no propagation local variable");
                }

                return m_LocalPropagationVariable;
            }
        }

        public ICompileInterfaceMember PropagationGlobalStorageVariable
        {
            get
            {
                Resolve();

                if (!HasPropagationGlobalStorageVariable)
                {
                    throw new FCodedProtectionException("has no propagation global storage variable");
                }

                return m_GlobalPropagationStorageVariable;
            }
        }

        public bool HasPropagationLocalVariable
        {
            get
            {
                Resolve();
                return m_LocalPropagationVariable != null;
            }
        }

        public bool HasPropagationGlobalVariable
        {
            get
            {
                Resolve();
                return m_GlobalPropagationVariable != null;
            }
        }

        public ICompileInterfaceMember CallCheckVariable
        {
            get
            {
                Resolve();

                if(!HasCallCheckVariable)
                {
                    throw new FCodedProtectionException("has no call check variable");
                }

                return m_CallCheckVariable;
            }
        }

        private bool HasTracerStartVariable
        {
            get
            {
                Resolve();
                return m_TracerStartVariable != null;
            }
        }

        private bool HasTracerVariable
        {
            get
            {
                Resolve();
                return m_TracerVariable != null;
            }
        }

        public bool HasCallCheckVariable
        {
            get
            {
                Resolve();
                return m_CallCheckVariable != null;
            }
        }

        private bool HasPropagationGlobalStorageVariable
        {
            get
            {
                Resolve();
                return m_GlobalPropagationStorageVariable != null;
            }
        }

        /// <summary>
        /// Returns nothing: the created or found member is stored in m_LocalPropagationVariable and
        /// is read back through PropagationLocalVariable.
        /// </summary>
        public void GetOrCreatePropagationLocalVariableInTempSection()
        {
            Resolve();

            var localPropagationVariable = VariableDefinition.CreateUserHidden(
                CodedProtectionId.PropagationLocalName,
                TypeSystem.TypeClass.Int,
                Section.Temp
                );

            // Captured before the edit session, so the member is added to m_PropagationVariables
            // only if Resolve had not already put it there; otherwise the list would hold it
            // twice.
            bool wasInitiallyAvailable = HasPropagationLocalVariable;
            // The session is disposed at the end of the using block, after GetOrCreate has
            // returned the member.
            using (ICompileInterfaceEditSession compileInterfaceEditSession = Block.CompileInterface.CreateEditSession())
            {
                m_LocalPropagationVariable = compileInterfaceEditSession.GetOrCreate(localPropagationVariable);
            }

            if (!wasInitiallyAvailable)
            {
                m_PropagationVariables.Add(m_LocalPropagationVariable);
            }
        }

        public ICompileInterfaceMember PropagationGlobalVariable
        {
            get
            {
                Resolve();

                if (!HasPropagationGlobalVariable)
                {
                    throw new FCodedProtectionException("has no propagation global variable");
                }
                return m_GlobalPropagationVariable;
            }
        }


        /// <summary>
        /// This getter throws FomException, not the FCodedProtectionException used by most getters
        /// here.
        /// </summary>
        public ICompileInterfaceMember DSignature
        {
            get
            {
                Resolve();

                if (!HasDSignature)
                {
                    throw new FomException("This block has no Dsignatures!");
                }

                return m_DSignature;
            }
        }

        public bool HasDCorrSignature
        {
            get
            {
                Resolve();
                return (m_DSignatureCorr != null);
            }
        }

        /// <summary>
        /// Absent whenever the D signature is absent, because the correction is looked up only
        /// after a D signature has been found.
        /// </summary>
        public ICompileInterfaceMember DCorrSignature
        {
            get
            {
                Resolve();

                if (!HasDCorrSignature)
                {
                    throw new FomException("This Block has no DCorrSignature. Please ask HasDCorrSignature before accessing.");
                }

                return m_DSignatureCorr;
            }
        }

        public ICompileInterfaceMember TracerVariable
        {
            get
            {
                Resolve();

                if (!HasTracerVariable)
                {
                    throw new FCodedProtectionException("has no tracer variable");
                }

                return m_TracerVariable;
            }
        }

        public ICompileInterfaceMember TracerStartVariable
        {
            get
            {
                Resolve();

                if (!HasTracerStartVariable)
                {
                    throw new FCodedProtectionException("has no tracer start variable");
                }

                return m_TracerStartVariable;
            }
        }

        private bool HasTracerCheckVariable
        {
            get
            {
                Resolve();
                return m_TracerCheckVariable != null;
            }
        }

        public ICompileInterfaceMember TracerCheckVariable
        {
            get
            {
                Resolve();

                if (!HasTracerCheckVariable)
                {
                    throw new FCodedProtectionException("has no tracer check variable");
                }

                return m_TracerCheckVariable;
            }
        }

        public bool IsFob
        {
            get { return Block.IsFob; }
        }

        public bool IsCover
        {
            get { return Block.FBlockExtension.IsCoverBlock; }
        }

        /// <summary>
        /// Every block except a cover block has a context for outputs; this getter resolves no
        /// member.
        /// </summary>
        public bool HasGctxContextForOutputs
        {
            get
            {
                return !IsCover;
            }
        }

        /// <summary>
        /// Returns the live dictionary, and Init replaces it with a new one on each rebuild, so a
        /// caller holding an older reference still sees the previous map.
        /// </summary>
        public IDictionary<DataType, ICompileInterfaceMember> TempDVariables
        {
            get
            {
                Resolve();
                return m_TempDSignatures;
            }
        }

        public ICodedInterfaceGuideline LibraryFixedInterfaceGuideline { get; private set; }

        /// <summary>
        /// A resolved cache is first checked again; if that fails, or nothing was resolved yet, the
        /// flag is set, Init clears every field, and each group is looked up anew. Example: one
        /// tracer member whose RId drops to 0 makes the next getter call rebuild every group, not
        /// only the tracers.
        /// </summary>
        private void Resolve()
        {
            // On the first call the lists are still null, so the check must stay behind this flag.
            if (m_Resolved)
            {
                m_Resolved = CheckForValidDataMembers();
            }

            if (!m_Resolved)
            {
                m_Resolved = true;

                Init();
                ResolveDSignatures();
                ResolvePropagationVariables();
                ResolveCallCheckVariable();
                ResolveTracerVariables();
                ResolveTempDSignatures();
            }
        }

        /// <summary>
        /// Each tracer member that is found is appended to m_TracerVariables; a missing one stays
        /// null.
        /// </summary>
        private void ResolveTracerVariables()
        {
            m_TracerVariable = ResolveOrNullAndAdd(CodedProtectionId.TrName, m_TracerVariables);
            m_TracerCheckVariable = ResolveOrNullAndAdd(CodedProtectionId.TrCheckName, m_TracerVariables);
            m_TracerStartVariable = ResolveOrNullAndAdd(CodedProtectionId.TrStartName, m_TracerVariables);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if two keys yield equal data types.
        /// </summary>
        private void ResolveTempDSignatures()
        {
            foreach (var pair in CodedProtectionId.TempDVariables)
            {
                ICompileInterfaceMember interfaceMember;
                if (TryResolve(pair.Value, out interfaceMember))
                {
                    var datatype = CodedProtectionIdAccess.CreateDataType(pair.Key);
                    m_TempDSignatures.Add(datatype, interfaceMember);
                }
            }
        }

        private void ResolvePropagationVariables()
        {
            m_LocalPropagationVariable = ResolveOrNullAndAdd(CodedProtectionId.PropagationLocalName, m_PropagationVariables);
            m_GlobalPropagationVariable = ResolveOrNullAndAdd(CodedProtectionId.PropagationGlobalName,
                m_PropagationVariables);
            m_GlobalPropagationStorageVariable = ResolveOrNullAndAdd(CodedProtectionId.PropagationGlobalStorageName,
                m_PropagationVariables);
        }

        /// <summary>
        /// Long names take priority: the short D and DCorr names are tried only when no DNameLong
        /// member exists, so the correction always comes from the same naming variant as the D
        /// signature.
        /// </summary>
        private void ResolveDSignatures()
        {
            m_DSignature = ResolveOrNullAndAdd(CodedProtectionId.DNameLong, m_DSignatures);

            if (m_DSignature != null)
            {
                m_DSignatureCorr = ResolveOrNullAndAdd(CodedProtectionId.DCorrNameLong, m_DCorrSignatures);
                // Only the operand type is kept, and null is passed as the second DataType
                // argument.
                m_DSignatureType = new DataType(m_DSignature.TypeData.OperandType, null);
            }
            else
            {
                m_DSignature = ResolveOrNullAndAdd(CodedProtectionId.DName, m_DSignatures);
                if (m_DSignature != null)
                {
                    m_DSignatureCorr = ResolveOrNullAndAdd(CodedProtectionId.DCorrName, m_DCorrSignatures);
                    m_DSignatureType = new DataType(m_DSignature.TypeData.OperandType, null);
                }
            }
        }

        private void ResolveCallCheckVariable()
        {
            // Leaves m_CallCheckVariable null when the name is missing; the bool result is not
            // needed because the out value already shows it.
            TryResolve(CodedProtectionId.CallCheckVariableName, out m_CallCheckVariable);
        }

        /// <summary>
        /// New collections replace the old ones instead of clearing them, so a dictionary already
        /// handed out through TempDVariables is not emptied.
        /// </summary>
        private void Init()
        {
            m_DSignatures = new List<ICompileInterfaceMember>();
            m_DCorrSignatures = new List<ICompileInterfaceMember>();
            m_PropagationVariables = new List<ICompileInterfaceMember>();
            m_TracerVariables = new List<ICompileInterfaceMember>();
            m_TempDSignatures = new Dictionary<DataType, ICompileInterfaceMember>();

            m_DSignature = null;
            m_DSignatureCorr = null;
            m_LocalPropagationVariable = null;
            m_GlobalPropagationVariable = null;
            m_GlobalPropagationStorageVariable = null;
            m_CallCheckVariable = null;
            m_TracerVariable = null;
            m_TracerStartVariable = null;
            m_TracerCheckVariable = null;
            m_DSignatureType = default(DataType);
        }

        /// <summary>
        /// True only while every tracked member still has an RId above 0; for temp D variables each
        /// member's children are checked in place of the member itself. Empty lists count as true.
        /// </summary>
        private bool CheckForValidDataMembers()
        {
            return
                m_DSignatures.All(CheckForValidDataMember) &&
                m_DCorrSignatures.All(CheckForValidDataMember) &&
                m_PropagationVariables.All(CheckForValidDataMember) &&
                m_TracerVariables.All(CheckForValidDataMember) &&
                m_TempDSignatures.Values.SelectMany(t => t.Children).All(CheckForValidDataMember);
        }

        private static bool CheckForValidDataMember(ICompileInterfaceMember dataMember)
        {
            return dataMember.TypeData.GetCurrentRId() > 0;
        }

        /// <summary>
        /// Returns null when the name is absent, and adds to memberList only the members that are
        /// found.
        /// </summary>
        private ICompileInterfaceMember ResolveOrNullAndAdd(string variableName, IList<ICompileInterfaceMember> memberList)
        {
            ICompileInterfaceMember resolvedMember;

            if (TryResolve(variableName, out resolvedMember))
            {
                memberList.Add(resolvedMember);
            }

            return resolvedMember;
        }

        /// <summary>
        /// Checks that the member exists before fetching it, so GetCompileInterfaceMember is never
        /// called for a missing name.
        /// </summary>
        private bool TryResolve(string variableName, out ICompileInterfaceMember compileInterfaceMember)
        {

            if (!Block.CompileInterface.HasCompileInterfaceMember(variableName))
            {
                compileInterfaceMember = null;
                return false;
            }

            compileInterfaceMember = Block.CompileInterface.GetCompileInterfaceMember(variableName);
            return true;
        }
    }
}
