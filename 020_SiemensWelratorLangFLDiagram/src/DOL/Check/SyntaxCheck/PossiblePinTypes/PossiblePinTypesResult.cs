/*
 * Collects type information about one checked pin: where it sits, its original and expected types,
 * the set of possible types, data type conditions and related RefIDs and UIDs. The constructor
 * sets defaults so that arrays start empty rather than null and type fields start as Unknown. Most
 * members are plain settable properties; Owner, LibraryParameterInfo and BlockParameterInfo are
 * derived from CheckPin or Pin, while DataTypeConditionsList and PossibleTypes create empty
 * collections on first read. PossibleTypes changes only through SetPossibleTypes, AddPossibleType
 * and ResetPossibleTypes, and ToString renders every field as multi-line diagnostic text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes
{
    /// <summary>
    /// Data to be used for the specific FG.
    /// </summary>
    internal class PossiblePinTypesResult : IPossiblePinTypesResult, IPossiblePinTypesResultForFLGXRefCreator
    {
        /// <summary>
        /// Created on first read of DataTypeConditionsList, so that property never returns null.
        /// </summary>
        private IList<DataTypeConditions> m_DataTypeConditionsList = null;
        /// <summary>
        /// May hold null; the PossibleTypes getter then replaces it with an empty array.
        /// </summary>
        private ISplSwType[] m_PossibleTypes = null;

        /// <summary>
        /// Arrays start empty so callers can read Length without null checks, and
        /// DBRemanenceValuesAreAllEqual starts true until a caller clears it. CheckPin, Gate, Part,
        /// Pin, Instruction and the other references start null.
        /// </summary>
        public PossiblePinTypesResult()
        {
            PinStringLen = 0;
            PinTypeName = string.Empty;
            GateException = GateCheckExceptionRule.Never;
            RefIdsMove = new int[0];
            PinNavItem = null;
            PinBlockBL = null;
            ExpectedType = TypeClass.Unknown;
            IsImplicitConversionSupported = false;
            IsImplicitConversionErrorPossibleSupported = false;
            // Starts as the software type for Unknown with the flag false, so OriginalPinType has
            // a non-null default.
            OriginalPinType = TypeSystemUtilities.ToOperandSoftwareType(TypeClass.Unknown, false);
            BlockType = TypeClass.Unknown;
            RefIDsPinsOutput = new int[0];
            UIdsPinsOutput = new int[0];
            IsMultipleOutputMove = false;
            CallParameterNumber = null;
            DBRemanenceValuesAreAllEqual = true;
            InIdentMove = null;
        }

        public IFlgCheckOperand CheckPin { get; set; }

        /// <summary>
        /// Follows the check pin's operand to its owning gate; null if either link is missing.
        /// </summary>
        public IFLGElement Owner => CheckPin?.Operand?.OwningGate;

        public int SupportRefId { get; set; }

        public IFLDGate Gate { get; set; }

        public IFLDPart Part { get; set; }

        public IFLDPinInstance Pin { get; set; }

        public IFLDPartConnectionInternalUId FldConnectionUId { get; set; }

        public int ActualUid { get; set; }

        /// <summary>
        /// True, if the target is the FLG pin (PLUS pin).
        /// </summary>
        public bool IsPlusTarget { get; set; }

        public TargetType TargetType { get; set; }

        public GateCheckExceptionRule GateException { get; set; }

        public IMemberContainer PinNavItem { get; set; }

        public uint PinStringLen { get; set; }

        public string PinTypeName { get; set; }

        public IIECPLObject PinBlockBL { get; set; }

        public bool IsImplicitConversionSupported { get; set; }

        public bool IsImplicitConversionErrorPossibleSupported { get; set; }

        public bool DBRemanenceValuesAreAllEqual { get; set; }

        public IIdent InIdentMove { get; set; }

        public int[] RefIdsMove { get; set; }

        /// <summary>
        /// Lazily created, so reading it, including from ToString, allocates the list.
        /// </summary>
        public IList<DataTypeConditions> DataTypeConditionsList => m_DataTypeConditionsList ?? (m_DataTypeConditionsList = new List<DataTypeConditions>());

        public ISplSwType OriginalPinType { get; set; }

        public TypeClass ExpectedType { get; set; }

        public ISplSwType[] PossibleTypes
        {
            get
            {
                return m_PossibleTypes ?? (m_PossibleTypes = new ISplSwType[0]);
            }
            // A null value is ignored while the current array is null or empty, and otherwise
            // clears it; in both cases the getter then returns an empty array. Non-null values,
            // including empty arrays, always replace the current one.
            private set
            {
                if (value != null || (m_PossibleTypes != null && m_PossibleTypes.Length > 0))
                {
                    m_PossibleTypes = value;
                }
            }
        }

        public TypeClass BlockType { get; set; }

        public int[] RefIDsPinsOutput { get; set; }

        public int[] UIdsPinsOutput { get; set; }

        public bool IsMultipleOutputMove { get; set; }

        public int? CallParameterNumber { get; set; }

        public IInstruction Instruction { get; set; }

        /// <summary>
        /// Requires Pin to be set, since it is dereferenced without a null check.
        /// </summary>
        public ILibraryParameterInfo LibraryParameterInfo => Pin.LibParameter;

        public IBlockInterfaceInfo BlockInterfaceInfo { get; set; }

        public ITypeOperand TypeOperand { get; set; }

        /// <summary>
        /// Like LibraryParameterInfo, reads through Pin and so requires it to be set.
        /// </summary>
        public IBlockParameterInfo BlockParameterInfo => Pin.CallParameter;

        /// <summary>
        /// Called with no arguments, the params array is empty rather than null, so it replaces any
        /// current types with an empty array.
        /// </summary>
        public void SetPossibleTypes(params ISplSwType[] possibleTypesToSet)
        {
            PossibleTypes = possibleTypesToSet;
        }

        public void AddPossibleType(ISplSwType possibleTypeToAdd)
        {
            // Builds a new array on each call, so the previous array object is never modified; a
            // null argument is appended as a null entry.
            PossibleTypes = PossibleTypes.Concat(new[] {possibleTypeToAdd}).ToArray();
        }

        /// <summary>
        /// Leaves PossibleTypes reading as an empty array, whether or not types were set before.
        /// </summary>
        public void ResetPossibleTypes()
        {
            PossibleTypes = null;
        }

        /// <summary>
        /// Skips items already present according to Contains, which also drops repeats inside the
        /// given sequence; a null sequence does nothing, and order of first appearance is kept.
        /// </summary>
        public void AddDataTypeConditions(IEnumerable<DataTypeConditions> dataTypeConditionsList)
        {
            if (dataTypeConditionsList != null)
            {
                foreach (DataTypeConditions dataTypeCondition in dataTypeConditionsList)
                {
                    if (!DataTypeConditionsList.Contains(dataTypeCondition))
                    {
                        DataTypeConditionsList.Add(dataTypeCondition);
                    }
                }
            }
        }

        public void AddDataTypeConditions(params DataTypeConditions[] dataTypeConditionsList)
        {
            // The cast selects the IEnumerable overload; without it, overload resolution would
            // pick this params overload again and recurse.
            AddDataTypeConditions((IEnumerable<DataTypeConditions>) dataTypeConditionsList);
        }

        public override string ToString()
        {
            // Example: {3, 7} renders as " (Count: 2) , 3, 7", because the count prefix already
            // makes the builder non-empty before the first separator check.
            Func<int[], string> arrayToString = input =>
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(string.Format(" (Count: {0}) ", input != null ? input.Length : 0));

                if (input != null)
                {
                    foreach (var element in input)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(", ");
                        }

                        sb.Append(element);
                    }
                }

                return sb.ToString();
            };
            Func<IList<DataTypeConditions>, string> listToString = input =>
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(string.Format(" (Count: {0}) ", input != null ? input.Count : 0));

                if (input != null)
                {
                    foreach (var element in input)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(", ");
                        }

                        sb.Append(element);
                    }
                }

                return sb.ToString();
            };
            // Prints type class, Rid and name, or the text null.
            Func<ISplSwType, string> splTypeToString = type => type == null
                ? "null"
                : string.Format("{0}, {1}, {2}", type.TypeClass, type.Rid, type.Name);
            // Each type goes on its own indented line after the count prefix.
            Func<ISplSwType[], string> splTypeArrayToString = inputs =>
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(string.Format(" (Count: {0}) ", inputs != null ? inputs.Length : 0));

                if (inputs != null)
                {
                    foreach (ISplSwType input in inputs)
                    {
                        sb.AppendLine("    " + splTypeToString(input));
                    }
                }

                return sb.ToString();
            };

            // Each field is written on its own line; reading DataTypeConditionsList and
            // PossibleTypes here creates their empty defaults if they were still null.
            StringBuilder text = new StringBuilder();
            text.AppendLine("CheckPin: " + (CheckPin?.GetType()?.FullName ?? "null") + ", ");
            text.AppendLine("Owner: " + (Owner?.GetType()?.FullName ?? "null") + ", ");
            text.AppendLine("SupportRefId: " + SupportRefId.ToString() + ", ");
            text.AppendLine("Gate: " + (Gate == null ? "null" : Gate.Type.ToString()) + ", ");
            text.AppendLine("Part: " + (Part == null ? "null" : Part.GetType().FullName) + ", ");
            text.AppendLine("Pin: " + (Pin == null ? "null" : Pin.UId.ToString()) + ", ");
            text.AppendLine("FldConnectionUId: " + (FldConnectionUId == null ? "null" : FldConnectionUId.ToString()) + ", ");
            text.AppendLine(string.Format("{0}: {1}, ", nameof(ActualUid), ActualUid));
            text.AppendLine(string.Format("{0}: {1}, ", nameof(IsPlusTarget), IsPlusTarget));
            text.AppendLine(string.Format("{0}: {1}, ", nameof(GateException), GateException));
            text.AppendLine("PinNavItem: " + (PinNavItem == null ? "null" : "not null") + ", ");
            text.AppendLine(string.Format("{0}: {1}, ", nameof(PinStringLen), PinStringLen));
            text.AppendLine("PinTypeName: " + PinTypeName + ", ");
            text.AppendLine("PinBlockBL: " + (PinBlockBL == null ? "null" : "not null") + ", ");
            text.AppendLine(string.Format("{0}: {1}, ", nameof(IsImplicitConversionSupported), IsImplicitConversionSupported));
            text.AppendLine(string.Format("{0}: {1}, ", nameof(IsImplicitConversionErrorPossibleSupported), IsImplicitConversionErrorPossibleSupported));
            text.AppendLine("RefIdsMove: " + arrayToString(RefIdsMove) + ", ");
            text.AppendLine("DataTypeConditionsList: " + listToString(DataTypeConditionsList) + ", ");
            text.AppendLine("OriginalPinType: " + splTypeToString(OriginalPinType) + ", ");
            text.AppendLine(string.Format("{0}: {1}, ", nameof(ExpectedType), ExpectedType));
            text.AppendLine("PossibleTypes: " + splTypeArrayToString(PossibleTypes) + ", ");
            text.AppendLine(string.Format("{0}: {1}, ", nameof(BlockType), BlockType));
            text.AppendLine("RefIDsPinsOutput: " + arrayToString(RefIDsPinsOutput) + ", ");
            text.AppendLine("UIdsPinsOutput: " + arrayToString(UIdsPinsOutput) + ", ");
            text.AppendLine(string.Format("{0}: {1}, ", nameof(IsMultipleOutputMove), IsMultipleOutputMove));
            text.AppendLine("CallParameterNumber: " + (CallParameterNumber.HasValue ? CallParameterNumber.Value.ToString() : "null") + ", ");
            text.AppendLine("Instruction: " + (Instruction == null ? "null" : "Name=" + Instruction.Display()) + "), ");
            text.AppendLine("BlockInterfaceInfo: " + (BlockInterfaceInfo == null ? "null" : "Name=" + BlockInterfaceInfo.Name) + "), ");
            text.AppendLine("TypeOperand: " + (TypeOperand == null ? "null" : "Name=" + TypeOperand.Name) + "), ");
            // The base call is object.ToString, which gives the runtime type name.
            text.AppendLine("Object type :{" + base.ToString() + "}");

            return text.ToString();
        }
    }
}
