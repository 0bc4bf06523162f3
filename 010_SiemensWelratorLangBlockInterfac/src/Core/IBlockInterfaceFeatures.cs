using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core
{
    /// <summary>
    /// Switches for what the current PLC supports.
    /// </summary>
    internal interface IBlockInterfaceFeatures
    {
        bool SupportsByteBool { get; }

        bool CompileErrorForOddArrayOfString { get; }
        /// <summary>
        /// Supports indexing an array by DInt
        /// </summary>
        bool SupportsDIntArrayIndices { get; }

        /// <summary>
        /// Selects offset generation for PLC 1200 V3.
        /// </summary>
        bool GenerateOffsets1200V3 { get; }

        bool SeparateStaticSection { get; }

        /// <summary>
        /// Extension memory is a memory area introduced in new pools of PLC 1200. It serves as Static Memory for additional
        /// classical FBs that are downloaded to Runtime Memory as DBs having only Extension memory.
        /// Instances of extended ifc-FBs store their data both in runtime memory and - if requestet - extension memory
        /// With throwException set, a block without it throws instead of giving false.
        /// </summary>
        bool SupportsExtensionMemory(bool checkSymbolicAccess = false, bool throwException = false);

        /// <summary>
        /// Controls whether instance DBs of UDTs are aligned for LReal.
        /// </summary>
        bool AlignIDBofUdtForLReals { get; }

        bool SimplifiedArrayRIdAllocation { get; }

        bool SupportsAlarms { get; }

        bool SupportsSingleMemberRetainableData { get; }

        /// <summary>
        /// Members of an instance DB which have default start values, and which are not recognized as "user defined" (var_setpoint),
        /// s.a. IDENT_MGR_RWA::GetAssignmentType(), are initialized by assigning their default values at
        /// start-up time by the CPU, thereby overriding the reference assignment.
        ///
        /// This optimization is done to save memory, but might mess up the symbolic DB concept:
        /// Instead of access to the offset of a (const.) referenced action, its start value is used at runtime.
        ///
        /// This decreases code size because the assignment has not to be done within each code DB.
        ///
        /// This is normally what you want to happen .
        /// Non Connected members without start value make trouble at startup (protection error).
        ///
        /// But in case a referenced action is used as default* value, we better should not overwrite our start value.
        ///
        /// See sDataElement::m_seqAssignments.
        /// </summary>
        bool SupportsHiddenAssignment { get; }

        /// <summary>
        /// some versions should not get access system operand types
        /// </summary>
        bool CheckSystemOperandTypes { get; }

        /// <summary>
        /// The switches below enable optional kinds of types and member data.
        /// </summary>
        bool SupportsArrayOfMultiInstance { get; }

        bool SupportsDynamicArrayDimensions { get; }

        bool SupportsNonPersistentReferenceTypes { get; }

        bool SupportsNonPersistentFbtReference { get; }

        bool SupportsPersistentReferenceTypes { get; }

        bool SupportsExtendedHmiAttributes { get; }

        /// <summary>
        /// When true, offsets are archived for snapshots.
        /// </summary>
        bool ArchiveOffsetsForSnapshot { get; }
    }
}
