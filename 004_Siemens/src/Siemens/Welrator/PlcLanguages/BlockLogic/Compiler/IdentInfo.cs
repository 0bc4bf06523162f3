/*
 * Static helpers for the block-logic compiler: they classify idents and type classes, create
 * native idents, registers and constants through an ident manager's IdentFactory, and compare
 * call-site operands with pin types during syntax checks. Most type queries chain together:
 * TypeFromIdent or an ident's TypeClass feeds WidthFromType, and the resulting OperandWidth feeds
 * BitLength or the signed, unsigned and unordered type lookups. Block and library questions walk
 * core-object links through GetDerivedFrom, which ImplementsFBT and
 * GetVersionStringFromFBTCoreObject use to climb from an instance or derived block toward its
 * template. The only shared state is the register-name dictionary, which the static constructor
 * fills once and which is only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Location = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using ConstantValueHandling = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using FBLink = Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject;
using IConstant = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Small class to get infos form a SFL ident.
    /// </summary>
    internal static class IdentInfo
    {
        #region Types
        /// <summary>
        /// Component names of IEC timer and counter members. IsTimerMemberReadOnly and
        /// IsIECTimerElapsed compare a component name with these using OrdinalIgnoreCase, so a
        /// component written "et" or "q" matches just as "ET" or "Q" does.
        /// </summary>
        public const string sIECQ = "Q";
        public const string sIECReset = "R";
        public const string sIECRunning = "RU";
        public const string sIECIn = "IN";
        //
        public const string sIECTimerStart = "ST";
        public const string sIECTimerPreset = "PT";
        public const string sIECTimerElapsed = "ET";
        //
        public const string sIECCounterQ_Up = "QU";
        public const string sIECCounterQ_Down = "QD";
        public const string sIECCounterCountValue = "CV";
        public const string sIECCounterLoad = "LD";

        /// <summary>
        /// Result of GetSignedness. REAL and LREAL count as SIGNED along with the integer and CONST
        /// integer classes, the four bit-string classes are UNORDERED, and every other class, such
        /// as BOOL, TIME or STRING, is NA.
        /// </summary>
        public enum Signedness : int
        {
            UNORDERED = 0,
            UNSIGNED = 1,
            SIGNED = 2,
            NA = 3,
        }

        #endregion

        #region Fields
        #region Constants

        /// <summary>
        /// Minimum value of type REAL.
        /// </summary>
        private const float s_RealMin = 1.175494351e-38F;

        /// <summary>
        /// Maximym value of type REAL.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private const float s_RealMax = 3.402823466e+38F;

        #endregion Constants

        /// <summary>
        /// Maps each supported RegisterMask to the RegisterName the ident factory needs. It is
        /// filled only in the static constructor and read only through
        /// TryGetRegisterNameFromRegisterMask. A mask that is not a key makes that lookup fail, and
        /// GetNativeRegister then returns null instead of creating a register.
        /// </summary>
        private static readonly PEDictionary<RegisterMask, RegisterName> s_RegisterMaskToRegisterName;
        #endregion Fields

        #region .ctor
        /// <summary>
        /// Creates a dictionary to convert RegisterMask to RegisterName. 
        /// </summary>
        static IdentInfo()
        {
            // The capacity of 16 equals the number of pairs added below, so the dictionary holds
            // every mapping without growing.
            s_RegisterMaskToRegisterName = new PEDictionary<RegisterMask, RegisterName>(16);
            s_RegisterMaskToRegisterName.Add(RegisterMask.AR1, RegisterName.AR1);
            s_RegisterMaskToRegisterName.Add(RegisterMask.AR2, RegisterName.AR2);

            s_RegisterMaskToRegisterName.Add(RegisterMask.ACCU1_H, RegisterName.ACCU1H);
            s_RegisterMaskToRegisterName.Add(RegisterMask.ACCU1_L, RegisterName.ACCU1L);
            s_RegisterMaskToRegisterName.Add(RegisterMask.ACCU1, RegisterName.ACCU1);
            s_RegisterMaskToRegisterName.Add(RegisterMask.ACCU2, RegisterName.ACCU2);

            s_RegisterMaskToRegisterName.Add(RegisterMask.ADR_1, RegisterName.ADR1);
            s_RegisterMaskToRegisterName.Add(RegisterMask.ADR_2, RegisterName.ADR2);
            s_RegisterMaskToRegisterName.Add(RegisterMask.LAR1, RegisterName.LAR1);
            s_RegisterMaskToRegisterName.Add(RegisterMask.LAR2, RegisterName.LAR2);
            s_RegisterMaskToRegisterName.Add(RegisterMask.F2, RegisterName.F2);

            s_RegisterMaskToRegisterName.Add(RegisterMask.STATUS_D1, RegisterName.STATUSD1);
            s_RegisterMaskToRegisterName.Add(RegisterMask.STATUS_D2, RegisterName.STATUSD2);
            s_RegisterMaskToRegisterName.Add(RegisterMask.QClient1, RegisterName.QClient1);
            s_RegisterMaskToRegisterName.Add(RegisterMask.QWSClient1, RegisterName.QWSClient1);
            // UNKNOWN is mapped as well, so GetNativeRegister with RegisterMask.UNKNOWN creates a
            // register named UNKNOWN instead of returning null.
            s_RegisterMaskToRegisterName.Add(RegisterMask.UNKNOWN, RegisterName.UNKNOWN);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Finds the interface section in which the root of an access lies. A null access gives
        /// Empty, and an access without base access objects is treated as Temp. Otherwise the
        /// section comes from the member of the first base access object. If that object has no
        /// member, the root is looked up in the data view of the external context block, first by
        /// the first IdPath id and then by the first base object's name. Empty is returned if both
        /// lookups fail.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static Section TopSection(this IInterfaceAccess interfaceAccess)
        {
            if (interfaceAccess == null)
            {
                return Section.Empty;
            }

            // A missing or empty BaseAccessObjects array means the access has no interface root,
            // and it is reported as Temp. IsTempAccess therefore returns true for such accesses.
            if (interfaceAccess.BaseAccessObjects == null || interfaceAccess.BaseAccessObjects.Length == 0)
            {
                return Section.Temp;
            }

            // Only the first base access object is consulted, because it is the root of the access
            // path, and its member carries the section.
            IMember baseMember = interfaceAccess.BaseAccessObjects[0]?.GetMember();
            if (baseMember != null)
                return baseMember.Section;

            // Workaround for the case where the access has no member: 
            // It happens if we evtalin block from another block, not if 
            // we evtalin block internally. 
            IIECPLObject dbRoot = interfaceAccess.IdentManager?.ExternalContext?.ContextBL;
            // The view contains only External, InOut, Input, Static and Retain elements. A root in
            // any other section, Temp for example, cannot be found by this fallback, and the
            // method ends with Empty.
            IMemberDataView dbRootView = dbRoot?.BlockInterface.CreateDataView(ViewElements.External | ViewElements.InOut | ViewElements.Input | ViewElements.Static | ViewElements.Retain);
            // The lookup builds a one-element MemberID from IdPath[0], which addresses a top-level
            // member of the view directly.
            if (dbRootView != null && interfaceAccess.IdPath!=null && interfaceAccess.IdPath.Length>0)
            {
                // IdPath[0] should be the member id of baseMembers[0]. 
                baseMember = dbRootView.Find(new MemberID(new uint[] { interfaceAccess.IdPath[0] }));
            }
            // The name lookup runs only when the id lookup found nothing. Indexing
            // BaseAccessObjects[0] is safe here because an empty array already returned Temp
            // above.
            if (baseMember==null && dbRootView != null && !string.IsNullOrWhiteSpace(interfaceAccess.BaseAccessObjects[0].Name))
            {
                var lookup = dbRootView.Lookup(AccessPath.FromString(interfaceAccess.BaseAccessObjects[0].Name));
                baseMember = lookup.Member;
            }
            if (baseMember != null)
            {
                return baseMember.Section;
            }
            // Reached when the external context, its block or both lookups give no member.
            return Section.Empty;
        }

        /// <summary>
        /// Decides whether an instance DB must be regenerated for an instruction. It is true at
        /// once if the DB carries the NeedsInstanceUpdate state. Otherwise, for a valid instruction
        /// whose DB is an IDataBlock with library info, it is true when the library type GUID
        /// matches the instruction's LibraryObjectId but the version GUID differs. A null DB always
        /// gives false.
        /// </summary>
        public static bool DataBlockNeedsUpdate(this IInstruction instruction, IDBBlock instanceDB)
        {
            bool needsUpdate = instanceDB != null && instanceDB.IdentState.HasAny(IdentStates.NeedsInstanceUpdate);

            if (!needsUpdate && instruction != null && instruction.IsValid() && instanceDB != null)
            {
                var instanceBlock = instanceDB.GetBlockBL() as IDataBlock;
                if (instanceBlock != null)
                {
                    var libraryInfo = instanceBlock.SourceLibraryInfo;
                    // Update required if the instance was created from another version of the library type.
                    if (libraryInfo != null && instruction.LibraryObjectId == libraryInfo.TypeGuid && instruction.VersionId != libraryInfo.VersionGuid)
                    {
                        needsUpdate = true;
                    }
                }
            }

            return needsUpdate;
        }

        /// <summary>
        /// Decides whether an instance DB is out of date with its type block. The type block is the
        /// callee's block or, if there is none, the DB's SourceObject. For a type that is not a
        /// system data type, the answer is whether its timestamps are missing or its
        /// InterfaceModified differs from the DB's. Only when no such type exists is the
        /// AllAccessesFromPCK state consulted. A null DB always gives false.
        /// </summary>
        public static bool DataBlockNeedsUpdate(this IFBBlock callee, IBlockInterfaceInfo calleeBII, IDBBlock instanceDB)
        {
            if (instanceDB == null)
            {
                return false;
            }

            var instance = callee?.GetBlockBL();
            if (instance == null)
            {
                var instanceBlock = instanceDB.GetBlockBL() as IDataBlock;
                instance = instanceBlock?.SourceObject;
            }
            // System data types skip the timestamp comparison and fall through to the state flag
            // check, like a DB whose type block could not be found.
            if (instance != null && instance.Kind != BlockKind.SystemDataType)
            {
                var instanceStamps = instance.TimeStamps;
                // Update required if timestamps are different or not present.
                return instanceStamps == null || (instanceStamps.InterfaceModified != instanceDB.InterfaceModified);
            }
            if (instanceDB.IdentState.Has(IdentStates.AllAccessesFromPCK))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Linear scan over the ident's cross-reference locations that stops at the first location
        /// with the requested access kind. A null ident gives false instead of throwing.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool HasXRefLocationWithAccessKind(IIdent ident, CrossRefAccessKind accessKind)
        {
            bool foundLocation = false;
            if (ident != null)
            {
                foreach (var curLocation in ident.Locations)
                {
                    if (curLocation.AccessKind == accessKind)
                    {
                        foundLocation = true;
                        break;
                    }
                }
            }
            return foundLocation;
        }

        /// <summary>
        /// Try-pattern wrapper over GetXRefLocationFromIdent. On a miss the out value is
        /// default(CrossRefLocation), so callers must test the return value before using it. A null
        /// ident still throws ArgumentNullException from the wrapped call.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool TryGetXRefLocationFromIdent(IIdent ident, int netID, int uid, out CrossRefLocation CrossRefLocation)
        {
            var parseResult = GetXRefLocationFromIdent(ident, netID, uid);
            CrossRefLocation = parseResult.GetValueOrDefault();
            return parseResult != null;
        }

        /// <summary>
        /// Returns the first location whose NetId and UId both match. Temporary idents and idents
        /// with no locations never have one, so null is returned for them before any location is
        /// scanned.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static CrossRefLocation? GetXRefLocationFromIdent(this IIdent ident, int netID, int uid)
        {
            if (ident == null) { throw new ArgumentNullException("ident"); }

            if (IsTemporaryIdent(ident))
                return null;
            if (ident.NumLocations <= 0)
                return null;

            CrossRefLocation? resultXRefLoc = null;

            foreach (var loc in ident.Locations)
            {
                if (loc.NetId == netID && loc.UId == uid)
                {
                    resultXRefLoc = loc;
                    break;
                }
            }

            return resultXRefLoc;
        }

        /// <summary>
        /// Gets the type from an ident. For non IOperand idents type void 
        /// is returned.
        /// </summary>
        /// <param name="iid">Instance of IIdent.</param>
        /// <returns>Type of the ident.</returns>
        [Pa_Internal, Pa_Pure]
        public static TypeClass TypeFromIdent(IIdent iid)
        {
            // The `as` cast yields null for a null ident or any ident that is not an IOperand, so
            // VOID is returned for labels and other non-operands, as it is for operands without a
            // type.
            var type = TypeClass.VOID;

            var operandId = iid as IOperand;
            if (operandId?.Type != null)
            {
                type = operandId.Type.TypeClass;
            }

            return type;
        }

        /// <summary>
        /// Gets the type rid from an ident. For idents without a type 0 
        /// is returned.
        /// </summary>
        /// <param name="iid">Instance of IIdent.</param>
        /// <returns>Type rid of the ident.</returns>
        [Pa_Internal]
        [Pa_Pure]
        public static int TypeRidFromIdent(IIdent iid)
        {
            // The three checks run in order and a later match overwrites an earlier one, so an
            // ident that is both an IOperand and an IInterfaceAccess reports the interface access
            // Rid. Operand and interface access Rids keep only the low 16 bits, while constants
            // keep the whole Rid. For example, a Rid of 0x00120034 on an operand gives 0x0034,
            // which is 52. A null ident gives 0.
            uint rid = 0;
            if (iid != null)
            {
                if (iid is IOperand operandId)
                    rid = operandId.Type.Rid & 0xFFFF; //only the number is relevant
                IConstant constId = iid as IConstant;
                if (constId != null)
                    rid = constId.Type.Rid;
                if (iid is IInterfaceAccess operandAccessId)
                    rid = operandAccessId.Type.Rid & 0xFFFF;//only the number is relevant
            }
            return (int)rid;
        }

        /// <summary>
        /// Returns the TypeClass value itself, narrowed to ushort, as the Rid number of a timer or
        /// counter type, and 0 for every class that TypeSystemUtilities.IsTimerOrCounter rejects.
        /// GetPlusTimerTypes uses this value as the Rid number of the types it builds.
        /// </summary>
        [Pa_Internal]
        [Pa_Pure]
        public static ushort IecTimerCounterTypeRid(TypeClass type)
        {
            if (!TypeSystemUtilities.IsTimerOrCounter(type))
                return 0;

            return (ushort)type;
        }


        [Pa_Internal]
        [Pa_Pure]
        public static bool IsIecTimerCounterType(TypeClass type)
        {
            return TypeSystemUtilities.IsTimerOrCounter(type);
        }

        /// <summary>
        /// Asks PlusExpandUtilities for the full Rid of a simple type, passing false for its flag,
        /// and keeps the low 16 bits in the same way TypeRidFromIdent does.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static int SimpleTypeToLowWordRid(TypeClass opType, bool isArray)
        {
            int rid = PlusExpandUtilities.SimpleTypeToRid(opType, false);
            return rid & 0xFFFF;
        }

        /// <summary>
        /// Builds a new spl type with the same TypeClass and Name but with the Rid masked to its
        /// low 16 bits. A null opType throws NullReferenceException on the first property access.
        /// </summary>
        public static ISplSwType GetLowWordRidFromOperandSoftwareType(ISplSwType opType)
        {
            var swType = GetSplType(opType.TypeClass, opType.Rid & 0xFFFF, opType.Name);
            // RID=Low Word from Rid (only the number is relevant)
            return swType;
        }

        /// <summary>
        /// Returns the type of an ident for type checks. In case of references, the referenced type will be 
        /// returned.
        /// </summary>
        /// <param name="iid">Instance of IIdent.</param>
        /// <returns>Type of the ident.</returns>
        [Pa_Internal, Pa_Pure]
        public static TypeClass TypeFromIdentForSyntaxCheck(IIdent iid, bool isPlusTarget, GateCheckExceptionRule gateException = GateCheckExceptionRule.None)
        {
            // The plain type from TypeFromIdent is the starting point, and the branches below
            // replace it with the type a syntax check compares against. A null ident keeps VOID,
            // and only the FB_TYPE and SFB_TYPE remapping at the end still applies to it.
            TypeClass type = TypeFromIdent(iid);
            if (iid != null)
            {
                var identDb = iid as IDBBlock;
                // A DB block ident whose type is not already a DB type is coerced to a DB type:
                // DB_ANY on plus targets and BLOCK_DB otherwise. The rules NoCheck1,
                // BoolExpression and DB_DYNAccepted exempt the ident. For example, an IDBBlock
                // typed FB with isPlusTarget true and the rule None becomes DB_ANY.
                if (identDb != null && type != TypeClass.BLOCK_DB && type != TypeClass.BLOCK_SDB && type != TypeClass.DB_ANY
                    && gateException != GateCheckExceptionRule.NoCheck1
                    && gateException != GateCheckExceptionRule.BoolExpression
                    && gateException != GateCheckExceptionRule.DB_DYNAccepted
                )
                {
                    type = isPlusTarget ? TypeClass.DB_ANY : TypeClass.BLOCK_DB;
                }
                else
                {
                    // To verify DB when it's DB x variable in an expression
                    if (identDb != null && isPlusTarget
                        && (type == TypeClass.BLOCK_DB || type == TypeClass.BLOCK_SDB))
                    {
                        // On plus targets, DB idents already typed BLOCK_DB or BLOCK_SDB are
                        // widened to DB_ANY, so classic DB types and DB_ANY compare as one type.
                        type = TypeClass.DB_ANY;
                    }
                    else if (identDb != null && isPlusTarget && gateException == GateCheckExceptionRule.NoCheck1
                        && (type == TypeClass.BLOCK_SFB || type == TypeClass.BLOCK_FB))
                    {
                        // Under NoCheck1 on plus targets, a DB ident typed as an FB or SFB block
                        // is also treated as DB_ANY.
                        type = TypeClass.DB_ANY;
                    }
                    else if (iid is IConstant && iid.Scope == OperandScope.LibraryWithConst)
                    {
                        // Constants in the LibraryWithConst scope lose a hardware-flavored type
                        // and keep its base type, except for alarm types, which keep their own
                        // class.
                        if (!HWOperandTypeMapping.IsAlarmType(type) && HWOperandTypeMapping.IsHWOperandType(type))
                        {
                            type = HWOperandTypeMapping.HWTypeToBaseType(type);
                        }
                    }
                    else if (iid is IReferenceOperand)
                    {
                        // A reference operand is checked by the type it refers to, not as a
                        // reference. The cast requires its Type to be an ISplReferenceType and
                        // throws InvalidCastException otherwise.
                        var refId = (IReferenceOperand)iid;
                        var refType = (ISplReferenceType)refId.Type;
                        type = refType.ReferencedType.TypeClass;
                    }
                    else
                    {
                        // Interface accesses that are references or contain dereferences report
                        // the referenced type of their member. This happens only when the access
                        // has no access modifier and the member's SplType really is a reference
                        // type; otherwise the plain type stays.
                        if ((IsRefToAccess(iid) || InDereferencedAccess(iid) > 0) && iid is IInterfaceAccess)
                        {
                            var interfaceIdent = (IInterfaceAccess)iid;

                            if (interfaceIdent.AccessModifier == AccessModifier.Empty)
                            {
                                IMember member = interfaceIdent.GetMember();
                                if (member != null && member.SplType is ISplReferenceType)
                                {
                                    type = ((ISplReferenceType)member.SplType).ReferencedType.TypeClass;
                                }
                            }
                        }
                        else if ((IsRefToAccess(iid) || InDereferencedAccess(iid) > 0) && iid is IGlobalAccess)
                        {
                            // Same resolution for global accesses: only without an access
                            // modifier, and only when the member's SplType is a reference type.
                            var globalAccess = (IGlobalAccess)iid;
                            if (globalAccess.AccessModifier == AccessModifier.Empty)
                            {
                                IMember globalAccessMember = globalAccess.GetMember();
                                if (globalAccessMember != null && globalAccessMember.SplType is ISplReferenceType)
                                {
                                    type = ((ISplReferenceType)globalAccessMember.SplType).ReferencedType.TypeClass;
                                }
                            }
                        }
                    }
                }
            }

            // Runs for every branch above: FB_TYPE and SFB_TYPE become FB and SFB, so a type check
            // never sees the type-definition classes.
            if (type == TypeClass.FB_TYPE)
            {
                type = TypeClass.FB;
            }
            if (type == TypeClass.SFB_TYPE)
            {
                type = TypeClass.SFB;
            }
            return type;
        }

        /// <summary>
        /// Returns the type name of an ident for type checks. For references the type name of the referenced member
        /// is used, for dereferenced accesses the type name of the access itself.
        /// In other case the type name of the ident will be returned.
        /// </summary>
        /// <param name="iid">Instance of IIdent.</param>
        /// <returns>Type name of the ident.</returns>
        [Pa_Internal, Pa_Pure]
        public static string GetTypeNameFromIdentForSyntaxCheck(IIdent iid, IMemberContainer member = null)
        {
            // Fallback order for the type name: the access's own type name for dereferenced
            // storage, then the type data of a member, then the ident's own type name, and finally
            // the ident's display text when the name is null. An empty name is returned as it is,
            // and Display is not called for it.
            var typeName = string.Empty;


            // For a reference access, the storage's own member replaces any member the caller
            // passed, so the name comes from the reference member's type data.
            if (IsRefToAccess(iid) && iid is ISimaticStorage)
            {
                member = ((ISimaticStorage)iid).GetMember();
            }

            if (member == null && iid is ISimaticStorage && ((ISimaticStorage)iid).ContainsDereference())
            {
                var si = (ISimaticStorage)iid;
                typeName = si.Type.Name;
                // For string classes, the TypeClass enum name replaces the type name. A
                // STRING-typed access therefore reports "STRING", whatever its Type.Name holds.
                if (OperandTypeUtilites.IsStringType(si.Type.TypeClass))
                    typeName = si.Type.TypeClass.ToString();
                return typeName;
            }
            // Section containers, non-IMember containers and reference operands skip the member
            // branch and use the ident's own type name below.
            if (member != null && !member.IsSection 
                && member is IMember
                && !(iid is IReferenceOperand))
            {
                ITypeData typeData = member.TypeData;

                // Arrays use GetTypeNameWithoutConstants(false), and other members use
                // DisplayName.
                typeName = typeData.IsArray ? typeData.GetTypeNameWithoutConstants(false) : typeData.DisplayName;
            }
            else 
            if (iid != null)
            {
                // As in TypeRidFromIdent, the three casts run in order and the last match wins, so
                // an interface access that is also an IOperand reports the interface access's type
                // name.
                IOperand operandId = iid as IOperand;
                if (operandId != null)
                {
                    typeName = operandId.Type.Name;
                }
                IConstant constId = iid as IConstant;
                if (constId != null)
                    typeName = constId.Type.Name;
                IInterfaceAccess interfaceAccessId = iid as IInterfaceAccess;
                if (interfaceAccessId != null)
                    typeName = interfaceAccessId.Type.Name;

            }

            if (typeName == null)
                return iid.Display();
            else
                return typeName;
        }

        /// <summary>
        /// CHAR and WCHAR count as string types here as well as STRING and WSTRING.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsStringType(TypeClass ot)
        {
            switch (ot)
            {
                case TypeClass.CHAR:
                case TypeClass.STRING:
                case TypeClass.WCHAR:
                case TypeClass.WSTRING:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// If this ident is an operand, the function returns the hw-flavored type. If it
        /// is a reference to an operand, it returns the return-type-flavored type of the
        /// operand. Otherwise (eg. if ident is a label), it returns void.
        /// </summary>
        /// <param name="iid">An identificator instance.</param>
        /// <returns>Type of the ident as a hw-flavored type.</returns>
        [Pa_Internal, Pa_Pure]
        public static TypeClass BaseTypeFromIdent(IIdent iid)
        {
            // For a non-operand, TypeFromIdent yields VOID, and VOID is what is passed to the
            // hardware-type mapping.
            return HWOperandTypeMapping.HWTypeToBaseType(TypeFromIdent(iid));
        }

        /// <summary>
        /// Returns the width of the type of an operand, a global access, a constant or a native ident.
        /// Otherwise (eg. if ident is a label), it returns UNDEFINED.
        /// </summary>
        /// <param name="iid">An identificator instance.</param>
        /// <returns>Width of the ident type as OperandWidth.</returns>
        [Pa_Internal, Pa_Pure]
        public static OperandWidth WidthFromIdent(IIdent iid)
        {
            // The ident kinds are tried in the order operand, global access, constant, native
            // ident, and the first match returns. Each kind's width comes from WidthFromType
            // applied to its TypeClass.
            if (iid != null)
            {
                IOperand operandId = iid as IOperand;
                if (operandId != null)
                    return WidthFromType(operandId.Type.TypeClass);
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess globalAccessId = iid as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess;
                if (globalAccessId != null)
                    return WidthFromType(globalAccessId.Type.TypeClass);
                IConstant constId = iid as IConstant;
                if (constId != null)
                    return WidthFromType(constId.Type.TypeClass);
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeIdent = iid as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent;
                if (nativeIdent != null)
                    return WidthFromType(nativeIdent.Type.TypeClass);
            }
        return OperandWidth.UNDEFINED;
        }

        /// <summary>
        /// Compares two symbol names the way an editor treats them as equal. A name starting with a
        /// double quote is unquoted through ParserUtilities.ParseSKZ, one leading '#' is dropped,
        /// and the rest is compared case-insensitively and width-insensitively with the invariant
        /// culture. For example, "#Motor" and "MOTOR" are equal. A null name throws
        /// NullReferenceException on StartsWith.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsNameEqual(string name1, string name2)
        {
            bool isWideString1 = false;
            bool isWideString2 = false;

            if (name1.StartsWith("\""))
            {
                name1 = ParserUtilities.ParseSKZ(name1, out isWideString1);
            }

            if (name2.StartsWith("\""))
            {
                name2 = ParserUtilities.ParseSKZ(name2, out isWideString2);
            }

            // If either quoted name parses as a wide string, the names count as different, even if
            // their texts are equal.
            if (isWideString1 || isWideString2)
            {
                return false;
            }

            // Only one leading '#' is removed, so "##A" is compared as "#A".
            if (name1.StartsWith("#"))
            {
                name1 = name1.Substring(1);
            }
            if (name2.StartsWith("#"))
            {
                name2 = name2.Substring(1);
            }

            // IgnoreWidth also treats full-width and half-width forms of a character as equal.
            if (String.Compare(name1, name2, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.CompareOptions.IgnoreCase | CompareOptions.IgnoreWidth) == 0)    
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a type class to its operand width. Hardware-flavored types are first reduced to
        /// their base type, so they get the width of that base. BitLength, the signed, unsigned and
        /// unordered conversions, CheckHWDataType and IsTypeCastable all rely on this table.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static OperandWidth WidthFromType(TypeClass ot)
        {
            TypeClass type = HWOperandTypeMapping.HWTypeToBaseType(ot);
            switch (type)
            {
                //Return switch(type) for bool
                case TypeClass.BOOL:
                    return OperandWidth.B_BIT;
                //Return switch(type) for byte
                case TypeClass.BYTE:
                case TypeClass.CHAR:
                case TypeClass.CHAR_PARAM:
                case TypeClass.USINT:
                case TypeClass.SINT:
                case TypeClass.CONSTSINT:
                    return OperandWidth.B_BYTE;
                //Return switch(type) for word
                case TypeClass.WORD:
                case TypeClass.INT:
                case TypeClass.DATE:
                case TypeClass.S5TIME:
                case TypeClass.UINT:
                case TypeClass.CONSTINT:
                case TypeClass.WCHAR:
                    return OperandWidth.B_WORD;
                //Return switch(type) for dword
                case TypeClass.DWORD:
                case TypeClass.DINT:
                case TypeClass.REAL:
                case TypeClass.TIME_OF_DAY:
                case TypeClass.TIME:
                case TypeClass.POINTER:
                case TypeClass.UDINT:
                case TypeClass.CONSTDINT:
                case TypeClass.DWORD_PARAM:
                    return OperandWidth.B_DWORD;
                // These classes are all B_MULTIWORD, which BitLength reports as 64 bits.
                case TypeClass.DATE_AND_TIME:
                case TypeClass.LREAL:
                case TypeClass.ULINT:
                case TypeClass.LINT:
                case TypeClass.LWORD:
                case TypeClass.CONSTLINT:
                case TypeClass.LTIME:
                case TypeClass.LTIME_OF_DAY:
                case TypeClass.LDT:
                    return OperandWidth.B_MULTIWORD;
                // DTL is listed next to default, so it counts as UNDEFINED like structured and
                // unknown types. BitLength then reports 0 for it, and CheckHWDataType rejects it
                // at once.
                case TypeClass.DTL:
                default:
                    return OperandWidth.UNDEFINED;
            }
        }

        /// <summary>
        /// Returns the length in byte for the size - and the length <b>always</b>
        /// for accesses.
        /// </summary>
        /// <param name="ident">An identificator instance.</param>
        /// <returns>Length of an access in byte.</returns>
        [Pa_Internal, Pa_Pure]
        public static uint ByteLengthFromUserTypeIdent(IIdent ident)
        {
            // Byte length of a storage access, taken from its BitSize with integer division, so 12
            // bits give 1 byte. The cast throws InvalidCastException for storage that is not also
            // an IOperand. Other idents give 0.
            uint result = 0;
            ISimaticStorage simStorage = ident as ISimaticStorage;
            if (simStorage != null)
            {
                result = ((IOperand)simStorage).BitSize / 8;
            }
            return result;
        }

        /// <summary>
        /// Bit length of a type class through its width. For example, REAL gives B_DWORD and so 32,
        /// while DTL gives UNDEFINED and so 0.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static int BitLength(TypeClass ot)
        {
            OperandWidth ow = WidthFromType(ot);
            return BitLength(ow);
        }

        [Pa_Internal, Pa_Pure]
        public static int BitLength(OperandWidth width)
        {
            // UNDEFINED and any other width leave 0. CompareBitSize never matches a width of 0,
            // and IsTypeCastable treats two types of width 0 as equal in length.
            int result = 0;
            switch (width)
            {
                case OperandWidth.B_BIT:
                    result = 1;
                    break;
                case OperandWidth.B_BYTE:
                    result = 8;
                    break;
                case OperandWidth.B_WORD:
                    result = 16;
                    break;
                case OperandWidth.B_DWORD:
                    result = 32;
                    break;
                case OperandWidth.B_MULTIWORD:
                    result = 64;
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Unsigned type of the same width as the ident. For example, an INT ident is B_WORD, which
        /// gives UINT. A BOOL ident gives VOID because no unsigned bit type exists, and a null
        /// ident also gives VOID.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass UnsignedTypeFromIdent(IIdent iid)
        {
            if (iid != null)
            {
                OperandWidth ow = WidthFromIdent(iid);
                return UnsignedTypeFromWidth(ow);
            }
            return TypeClass.VOID;
        }

        /// <summary>
        /// Signed counterpart of UnsignedTypeFromIdent, written as an extension method. BOOL and
        /// other idents without a byte-based width give VOID.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass SignedTypeFromIdent(this IIdent iid)
        {
            if (iid != null)
            {
                OperandWidth ow = WidthFromIdent(iid);
                return SignedTypeFromWidth(ow);
            }
            return TypeClass.VOID;
        }

        /// <summary>
        /// Bit-string type of the same width as the ident. Unlike the signed and unsigned variants,
        /// a single bit maps to BOOL.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass UnorderedTypeFromIdent(IIdent iid)
        {
            if (iid != null)
            {
                OperandWidth ow = WidthFromIdent(iid);
                return UnorderedTypeFromWidth(ow);
            }
            return TypeClass.VOID;
        }

        /// <summary>
        /// Width to bit-string class: bit, byte, word, dword and multiword give BOOL, BYTE, WORD,
        /// DWORD and LWORD, and UNDEFINED gives VOID.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass UnorderedTypeFromWidth(OperandWidth ow)
        {
            switch (ow)
            {
                case OperandWidth.B_BIT: return TypeClass.BOOL;
                case OperandWidth.B_BYTE: return TypeClass.BYTE;
                case OperandWidth.B_WORD: return TypeClass.WORD;
                case OperandWidth.B_DWORD: return TypeClass.DWORD;
                case OperandWidth.B_MULTIWORD: return TypeClass.LWORD;
            }
            return TypeClass.VOID;
        }

        /// <summary>
        /// There is no unsigned one-bit type, so B_BIT falls through to VOID along with UNDEFINED.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass UnsignedTypeFromWidth(OperandWidth ow)
        {
            switch (ow)
            {
                case OperandWidth.B_BYTE: return TypeClass.USINT;
                case OperandWidth.B_WORD: return TypeClass.UINT;
                case OperandWidth.B_DWORD: return TypeClass.UDINT;
                case OperandWidth.B_MULTIWORD: return TypeClass.ULINT;
            }
            return TypeClass.VOID;
        }

        /// <summary>
        /// As with the unsigned table, B_BIT and UNDEFINED give VOID.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass SignedTypeFromWidth(OperandWidth ow)
        {
            switch (ow)
            {
                case OperandWidth.B_BYTE: return TypeClass.SINT;
                case OperandWidth.B_WORD: return TypeClass.INT;
                case OperandWidth.B_DWORD: return TypeClass.DINT;
                case OperandWidth.B_MULTIWORD: return TypeClass.LINT;
            }
            return TypeClass.VOID;
        }

        /// <summary>
        /// For example, REAL is B_DWORD, which gives DWORD, and TIME gives DWORD as well.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass UnorderedTypeFromType(TypeClass ot)
        {
            OperandWidth ow = WidthFromType(ot);
            return UnorderedTypeFromWidth(ow);
        }

        /// <summary>
        /// The bit-string classes map directly to the unsigned type of the same size. Any other
        /// class goes through its width, so INT gives UINT, REAL gives UDINT and BOOL gives VOID.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass UnsignedTypeFromType(TypeClass ot)
        {
            switch (ot)
            {
                case TypeClass.BYTE:
                    return TypeClass.USINT;
                case TypeClass.WORD:
                    return TypeClass.UINT;
                case TypeClass.DWORD:
                    return TypeClass.UDINT;
                case TypeClass.LWORD:
                    return TypeClass.ULINT;
                default:
                    OperandWidth ow = WidthFromType(ot);
                    return UnsignedTypeFromWidth(ow);
            }
        }

        /// <summary>
        /// Signed analogue of UnsignedTypeFromType. A REAL operand gives DINT and LREAL gives LINT,
        /// because only the width is considered.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass SignedTypeFromType(TypeClass ot)
        {
            switch (ot)
            {
                case TypeClass.BYTE:
                    return TypeClass.SINT;
                case TypeClass.WORD:
                    return TypeClass.INT;
                case TypeClass.DWORD:
                    return TypeClass.DINT;
                case TypeClass.LWORD:
                    return TypeClass.LINT;
                default:
                    OperandWidth ow = WidthFromType(ot);
                    return SignedTypeFromWidth(ow);
            }
        }

        /// <summary>
        /// Returns the unsigned type for the unordered bit string types.
        /// For other types the received one will be returned.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass OrderedTypeFromType(TypeClass ot)
        {
            // The hardware flavor is removed only to choose the case. The default branch returns
            // the original ot, not its base type, so a hardware-flavored INT comes back unchanged,
            // while one whose base is WORD gives UINT.
            TypeClass type = HWOperandTypeMapping.HWTypeToBaseType(ot);

            switch (type)
            {
                case TypeClass.BYTE: return TypeClass.USINT;
                case TypeClass.WORD: return TypeClass.UINT;
                case TypeClass.DWORD: return TypeClass.UDINT;
                case TypeClass.LWORD: return TypeClass.ULINT;
                default: return ot;
            }
        }


        /// <summary>
        /// Creates a local-scope native ident for a location. Location.P is refused with null, and
        /// GetLocalPtr is the method that creates it. A null manager throws before that test.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static INativeIdent GetLocalSlot(IIdentManager identManager, Location nativeLocation)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            if (nativeLocation == Location.P)
                return null;

            return identManager.IdentFactory.CreateNativeIdent(nativeLocation, OperandScope.Local);
        }

        /// <summary>
        /// Same factory call keyed by type class. POINTER is refused with null, as Location.P is in
        /// the location overload.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static INativeIdent GetLocalSlot(IIdentManager identManager, TypeClass operandType)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            if (operandType == TypeClass.POINTER)
                return null;

            return identManager.IdentFactory.CreateNativeIdent(operandType, OperandScope.Local);
        }

        /// <summary>
        /// Local native ident at Location.P without a number. The overload below passes an explicit
        /// number to the factory.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static INativeIdent GetLocalPtr(IIdentManager identManager)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            return identManager.IdentFactory.CreateNativeIdent(Location.P, OperandScope.Local);
        }

        [Pa_Internal, Pa_Pure]
        public static INativeIdent GetLocalPtr(IIdentManager identManager, int number)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            return identManager.IdentFactory.CreateNativeIdent(Location.P, OperandScope.Local, number);
        }

        /// <summary>
        /// Call-scope native ident at Location.P with the given number. Together with GetCallSlot
        /// it covers call scope, as the Local, Global and Block variants do for their scopes.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static INativeIdent GetCallPtr(IIdentManager identManager, int ptrNumber)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            return identManager.IdentFactory.CreateNativeIdent(Location.P, OperandScope.Call, ptrNumber);
        }

        /// <summary>
        /// Location.P is tested before the manager, so a P range returns null even when
        /// identManager is null, while other ranges throw ArgumentNullException. GetGlobalSlot and
        /// GetBlockSlot follow the same order.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static INativeIdent GetCallSlot(IIdentManager identManager, Location range, int slotNumber)
        {
            if (range == Location.P)
                return null;

            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            return identManager.IdentFactory.CreateNativeIdent(range, OperandScope.Call, slotNumber);
        }

        [Pa_Internal, Pa_Pure]
        public static INativeIdent GetGlobalSlot(IIdentManager identManager, Location range, int slotNumber)
        {
            if (range == Location.P)
                return null;

            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            return identManager.IdentFactory.CreateNativeIdent(range, OperandScope.Global, slotNumber);
        }

        /// <summary>
        /// Block-scope native ident at Location.P with the given number, the block-scope
        /// counterpart of GetCallPtr.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static INativeIdent GetBlockPtr(IIdentManager identManager, int ptrNumber)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            return identManager.IdentFactory.CreateNativeIdent(Location.P, OperandScope.Block, ptrNumber);
        }

        [Pa_Internal, Pa_Pure]
        public static INativeIdent GetBlockSlot(IIdentManager identManager, Location range, int slotNumber)
        {
            if (range == Location.P)
                return null;

            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            return identManager.IdentFactory.CreateNativeIdent(range, OperandScope.Block, slotNumber);
        }

        /// <summary>
        /// Creates a constant from a raw 64-bit value. The value goes into LIntVal with the
        /// requested data type and the HW constant format, and the factory is called with a null
        /// first argument, an empty name and no format flags.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static IConstant GetConstant(IIdentManager identManager, TypeClass type, OperandWidth width, long constLWord)
        {
            if (identManager == null)
                throw new ArgumentNullException("identManager");

            ParserInitInfo initInfo = new ParserInitInfo();
            initInfo.LIntVal = constLWord;
            initInfo.DataType = type;
            initInfo.ConstantFormat = ConstantValueHandling.Format.HW;
            return identManager.IdentFactory.CreateConstant(
                null,
                string.Empty,
                initInfo,
                ConstantValueHandling.FormatFlags.None);
        }

        [Pa_Internal, Pa_Pure]
        public static IConstant GetConstant(IIdentManager identManager, TypeClass type, string value)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            // The width is only computed here and passed on. The constant's size comes from the
            // type inside the init info.
            OperandWidth width = WidthFromType(type);

            ulong l_gen = StringToUlongVal(value);

            // The cast to long keeps all 64 bits as a signed value.
            // For example, "18446744073709551615" and "-1" both become -1, and "true" becomes 1.
            return GetConstant(identManager, type, width, (long)l_gen);
        }

        /// <summary>
        /// Convert string value formed by value type to ulong.
        /// </summary>
        internal static ulong StringToUlongVal(string value)
        {
            // Parses a constant text in the order boolean, unsigned, signed. Null or empty text
            // gives 0, "true" gives 1 and "false" gives 0 (bool.TryParse ignores case). "42" gives
            // 42, "-5" fails as ulong and parses as long, and text such as "1.5" throws
            // BlockLogicException.
            ulong result;

            if (!string.IsNullOrEmpty(value))
            {
                bool boolP;
                if (bool.TryParse(value, out boolP))
                    result = (ulong)(boolP ? 1 : 0);
                else
                {
                    ulong ulongP;
                    if (ulong.TryParse(value, out ulongP))
                        result = ulongP;
                    else
                    {
                        long longP;
                        if (long.TryParse(value, out longP))
                            result = (ulong)longP;
                        else
                            throw new BlockLogicException("Can't parse input value to string.");
                    }
                }
            }
            else
            {
                result = 0x0;
            }

            return result;
        }

        /// <summary>
        /// Creates a native register of the given operand type for a mask. Masks missing from the
        /// dictionary give null, not an exception, so callers must check the result.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static INativeRegister GetNativeRegister(IIdentManager identManager, RegisterMask registerMask, TypeClass operandType)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            if (TryGetRegisterNameFromRegisterMask(registerMask, out var registerName))
            {
                return identManager.IdentFactory.CreateNativeRegister(registerName, operandType);
            }
            return null;
        }

        [Pa_Internal, Pa_Pure]
        public static bool TryGetRegisterNameFromRegisterMask(RegisterMask registerMask, out RegisterName registerName)
        {
            bool result = s_RegisterMaskToRegisterName.TryGetValue(registerMask, out registerName);
            return result;
        }

        /// <summary>
        /// Builds an access to a named member of a storage or a DB. Storage idents go through the
        /// factory's GetTempMemberAccess with their own ident manager. A DB ident becomes a
        /// two-element structure path of block name and member, with the ident's scope and no
        /// access modifier, or null if the DB has no block object. Any other ident kind throws
        /// NotSupportedException, and an empty member name throws ArgumentNullException.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static ISimaticStorage GetTempMemberAccess(IIdent ident, string member)
        {
            if (ident == null) { throw new ArgumentNullException("ident"); }
            if (string.IsNullOrEmpty(member)) { throw new ArgumentNullException("member"); }

            ISimaticStorage result;

            if (ident is ISimaticStorage)
            {
                var identManager = (IIdentManager)ident.IdentManager;
                result = identManager.IdentFactory.GetTempMemberAccess(identManager, (ISimaticStorage)ident, member, null);
            }
            else if (ident is IDBBlock)
            {
                IIECPLObject block = ((IDBBlock)ident).GetBlockBL();
                if (block == null)
                {
                    return null;
                }
                string name = block.Name;
                result = ((IIdentManagerExternal)ident.IdentManager).IdentFactory.CreateStorageFromStructurePath(
                    null, 
                    new PathElement[] { new PathElement(name, null, DerefFlags.None), new PathElement(member, null, DerefFlags.None) },
                    ident.Scope,
                    AccessModifier.Empty);
            }
            else
            {
                throw new NotSupportedException();
            }
            return result;
        }


        /// <summary>
        /// A null ident is reported as not temporary instead of being passed to the static helper.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsTemporaryIdent(IIdent ident)
        {
            if (ident == null) return false;
            return IdentManagerStaticHelper.IsTemporaryIdent(ident);
        }


        /// <summary>
        /// True for interface accesses whose root section, from TopSection, is External or lies
        /// between Input and Static in the declared order of Section. Non-interface idents always
        /// give false.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsParaStatAccess(this IIdent ident)
        {
            if (!(ident is IInterfaceAccess))
                return false;

            var section = TopSection((IInterfaceAccess)ident);
            if ((section >= Section.Input && section <= Section.Static)
                || section == Section.External)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// The callee's type is the type class of the type operand stored under the interface
        /// info's TypeOperandRefId. If that id does not resolve to an ITypeOperand, VOID is
        /// returned.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass GetCalleeType(IBaseIdentManager identManager, IBlockInterfaceInfo blockInterfaceInfo)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            if (blockInterfaceInfo == null) { throw new ArgumentNullException("blockInterfaceInfo"); }

            ITypeOperand typeOp = identManager.Get(blockInterfaceInfo.TypeOperandRefId) as ITypeOperand;
            if (typeOp != null)
            {
                return typeOp.Type.TypeClass;
            }

            return TypeClass.VOID;
        }

        /// <summary>
        /// If the interface info's ident manager is not an IIdentManager, the `as` cast gives null,
        /// and the called overload throws ArgumentNullException for identManager.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass GetCalleeType(IBlockInterfaceInfo blockInterfaceInfo)
        {
            if (blockInterfaceInfo == null) { throw new ArgumentNullException("blockInterfaceInfo"); }
            if (blockInterfaceInfo.IdentManager == null) { throw new ArgumentNullException("blockInterfaceInfo"); }
            return GetCalleeType(blockInterfaceInfo.IdentManager as IIdentManager, blockInterfaceInfo);
        }

        /// <summary>
        /// Returns the block number, otherwise 0.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static uint GetCalleeNumber(IBlockInterfaceInfo blockInterfaceInfo)
        {
            if (blockInterfaceInfo == null) { throw new ArgumentNullException("blockInterfaceInfo"); }
            if (blockInterfaceInfo.IdentManager == null) { throw new ArgumentNullException("blockInterfaceInfo"); }
            return GetCalleeNumber(blockInterfaceInfo.IdentManager as IIdentManager, blockInterfaceInfo);
        }

        /// <summary>
        /// Returns the block number, otherwise 0.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static uint GetCalleeNumber(IIdentManager identManager, IBlockInterfaceInfo blockInterfaceInfo)
        {
            // Resolves the type operand the same way as GetCalleeType and returns its Number cast
            // to uint, or 0 when the id does not resolve to a type operand.
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            if (blockInterfaceInfo == null) { throw new ArgumentNullException("blockInterfaceInfo"); }

            ITypeOperand typeOp = identManager.Get(blockInterfaceInfo.TypeOperandRefId) as ITypeOperand;
            if (typeOp != null)
            {
                return (uint)typeOp.Number;
            }

            return 0;
        }

        /// <summary>
        /// Every other callee type, VOID included, gives false. A null interface info or ident
        /// manager throws inside GetCalleeType.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool BlockTypeHasInstance(IBlockInterfaceInfo blockInterfaceInfo)
        {
            var result = false;
            TypeClass type = GetCalleeType(blockInterfaceInfo);
            // Only BLOCK_FB and BLOCK_SFB callees are treated as having an instance.
            if (type == TypeClass.BLOCK_FB || type == TypeClass.BLOCK_SFB)
                result = true;

            return result;
        }

        /// <summary>
        /// Resolves the type operand as GetCalleeNumber does, and gives 0 when there is none.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static int GetCalleeTypeRidNumber(IIdentManager identManager, IBlockInterfaceInfo blockInterfaceInfo)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            if (blockInterfaceInfo == null) { throw new ArgumentNullException("blockInterfaceInfo"); }

            ITypeOperand typeOp = identManager.Get(blockInterfaceInfo.TypeOperandRefId) as ITypeOperand;
            if (typeOp != null)
            {
                return (int)typeOp.Type.Rid; //Needs Full 32 Bit Rid
            }

            return 0;
        }

        /// <summary>
        /// The caller's number is zero-based and the native ident's number starts at 1, so number 0
        /// creates the global ACCU ident with number 1.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static INativeIdent GetACCU(IIdentManager identManager, int number)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            int convertToMC7AccuNumber = number + 1;
            return identManager.IdentFactory.CreateNativeIdent(Location.ACCU, OperandScope.Global, convertToMC7AccuNumber);
        }

        /// <summary>
        /// Checks if an access is for an element of an array.
        /// </summary>
        /// <param name="identmanger">IIdentmanager</param>
        /// <param name="ident">Ident.</param>
        /// <param name="normalizedIndexOfElement">Normalized index of the element corresponding to the constant</param>
        /// <param name="arrayBitSize">Size of Array in Bit</param>
        /// <returns>TRUE if it is an array access element, otherwise FALSE.</returns>
        [Pa_Internal]
        public static bool GetArrayInfo(
            IIdentManager identmanger, 
            IIdent ident, 
            out int normalizedIndexOfElement,
            out int arrayBitSize)
        {
            // Convenience overload that drops the lower bound computed by the full version.
            int lowerbound = -1;
            return GetArrayInfo(identmanger, ident, out normalizedIndexOfElement, out arrayBitSize, out lowerbound);
        }

        /// <summary>
        /// Returns true if the constant is not marked as typed constant.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsUntypedConstant(IIdent ident)
        {
            // Non-constants are never untyped. A constant is untyped exactly when the
            // TypedConstant bit is absent from its FormatFlags.
            IConstant constant = ident as IConstant;
            if (constant == null)
                return false;

            return (constant.FormatFlags & ConstantValueHandling.FormatFlags.TypedConstant) != ConstantValueHandling.FormatFlags.TypedConstant;
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsTempAccess(IIdent ident)
        {
            // Accesses without base access objects also count as Temp, because TopSection reports
            // Temp for them.
            var symIdent = ident as IInterfaceAccess;
            if (!(ident is IInterfaceAccess))
                return false;

            return symIdent.TopSection() == Section.Temp;
        }

        /// <summary>
        /// Checks if an access is for an element of an array and returns the lower bound.
        /// </summary>
        /// <param name="identmanager">IIdentmanager</param>
        /// <param name="ident">Ident.</param>
        /// <param name="normalizedIndexOfElement">Normalized index of the element corresponding to the constant</param>
        /// <param name="arrayBitSize">Size of Array in Bit</param>
        /// <returns>TRUE if it is an array access element, otherwise FALSE.</returns>
        /// <param name="lowerbound">lowerbound of ident's member</param>
        [Pa_Internal, Pa_Pure]
        public static bool GetArrayInfo(
            IIdentManager identmanager,
            IIdent ident,
            out int normalizedIndexOfElement,
            out int arrayBitSize,
            out int lowerbound)
        {
            // Gets the element index and array size for an access that ends in a single constant
            // index. The outs start at -1 and the result at false. Only storage with an ident
            // manager, base access objects and exactly one index ref id on the last base object is
            // processed. The index must resolve to a constant. The result is true unless the top
            // type is STRING or WSTRING.
            bool processArrayInfo = false; // Returning false conservatively
            normalizedIndexOfElement = -1;
            arrayBitSize = -1;
            lowerbound = -1;

            ISimaticStorage ss = ident as ISimaticStorage;

            if (identmanager == null || ss == null)
            {
                return false;
            }

            if (ss.BaseAccessObjects == null)
            {
                return false;
            }
            
            int lastBaseAccessObject = ss.BaseAccessObjects.Length - 1; // last element in the list
            // One index ref id on the last base object marks an access of the form Array[x].
            // Multi-index accesses and accesses without an index leave the outs at -1 and return
            // false.
            if (ss.BaseAccessObjects[lastBaseAccessObject].RefIdIndices != null && ss.BaseAccessObjects[lastBaseAccessObject].RefIdIndices.Length == 1) // Array[x]
            {
                IMember member = ss.GetMember();
                long memberOffsetInBits = 0;

                // Only a member whose parent is an array supplies the size and offset. Parents
                // with more than one dimension throw InvalidOperationException instead of being
                // handled.
                if (member != null && member.Parent.TypeData.IsArray)
                {
                    if (1 != member.Parent.TypeData.ArrayDimensions.Length)
                    {
                        throw new InvalidOperationException("Only 1d arrays supported");
                    }
                        
                    IMemoryLayout layout = member.MemoryLayout;

                    if (layout.Member != null)
                    {
                        // Total bit size is the padded element size times the element count. For
                        // example, a padded size of 16 bits and bounds 0..9 give 16 * 10 = 160.
                        // Without a layout member, arrayBitSize stays -1 and the offset stays 0.
                        arrayBitSize = layout.Member.PaddedSize * (member.Parent.TypeData.ArrayDimensions[0].UpperBound - member.Parent.TypeData.ArrayDimensions[0].LowerBound + 1);
                        memberOffsetInBits = layout.Member.Relative;
                    }
                }
                

                // Global accesses must use a static index and a member whose parent is not a
                // section, otherwise false is returned. The lower bound here is the array's
                // declared lower bound, or 1 when the parent is a string.
                if (ss is IGlobalAccess)
                {
                    if (ss.HasIndex != HasIndex.Static)
                    {
                        return false;
                    }

                    if (member == null || member.Parent.IsSection)
                    {
                        return false;
                    }

                    if (member.Parent.TypeData.IsArray)
                    {
                        lowerbound = member.Parent.TypeData.ArrayDimensions[0].LowerBound;
                    }
                    else if (member.Parent.TypeData.IsAnyString)
                    {
                        lowerbound = 1;
                    }

                    int constantIdentRid = ss.BaseAccessObjects[lastBaseAccessObject].RefIdIndices[0];
                    IConstant indexConstId = (IConstant)identmanager.Get(constantIdentRid);

                    int dbValueIndex = indexConstId.ConstantValue.DintVal;
                    normalizedIndexOfElement = dbValueIndex - lowerbound;
                }

                // The index ref id is resolved again for every storage kind. Only a constant index
                // is accepted, and any other ident throws InvalidOperationException.
                IIdent identOfStaticVariable = identmanager.Get(ss.BaseAccessObjects[lastBaseAccessObject].RefIdIndices[0]);

                if (!(identOfStaticVariable is IConstant))
                {
                    throw new InvalidOperationException("Only constants as index are allowed.");
                }

                int pdNumberOfRead = ((IConstant)identOfStaticVariable).ConstantValue.DintVal;

                // With the ArrayInteraferalAccess state set, the element index is 0. Otherwise it
                // is the member's offset divided by the access's bit size.
                if ((ident.IdentState & IdentStates.ArrayInteraferalAccess) != 0)
                {
                    normalizedIndexOfElement = 0;
                }
                else
                {
                    // For example, an offset of 48 bits with a 16-bit access gives index 3.
                    normalizedIndexOfElement = (int)(memberOffsetInBits / ss.BitSize); // Relative offset
                }

                // The lower bound is the written index minus the normalized index. With index
                // constant 5 and normalized index 3, the lower bound is 2.
                lowerbound = pdNumberOfRead - normalizedIndexOfElement;
                // Strings fill the outs but still return false, so callers do not treat character
                // accesses as array elements.
                processArrayInfo = ss.TopType != TypeClass.STRING && ss.TopType != TypeClass.WSTRING;
            }
            return processArrayInfo;

        }

        /// <summary>
        /// Checks if the given Ident is a signed, unsigned, unordered or N.A. (neither of the above) type.
        /// </summary>
        /// <param name="ot">A operand type.</param>
        /// <returns>Mode of type.</returns>
        [Pa_Internal, Pa_Pure]
        public static Signedness GetSignedness(TypeClass ot)
        {
            // Sorts type classes into the Signedness groups. The CONST integer classes and the
            // REAL types count as SIGNED, the four bit-string classes are UNORDERED, and
            // everything else, BOOL and the time types included, is NA.
            Signedness result;

            switch (ot)
            {
                case TypeClass.INT:
                case TypeClass.DINT:
                case TypeClass.REAL:
                case TypeClass.LREAL:
                case TypeClass.LINT:
                case TypeClass.SINT:
                case TypeClass.CONSTSINT:
                case TypeClass.CONSTINT:
                case TypeClass.CONSTDINT:
                case TypeClass.CONSTLINT:
                    result = Signedness.SIGNED;
                    break;
                //-------------------------------------------------------------------
                case TypeClass.ULINT:
                case TypeClass.USINT:
                case TypeClass.UINT:
                case TypeClass.UDINT:
                    result = Signedness.UNSIGNED;
                    break;
                //-------------------------------------------------------------------
                case TypeClass.BYTE:
                case TypeClass.WORD:
                case TypeClass.DWORD:
                case TypeClass.LWORD:
                    result = Signedness.UNORDERED;
                    break;
                //-------------------------------------------------------------------
                default:
                    result = Signedness.NA;
                    break;
            }
            return result;
        }

        [Pa_Internal]
        [Pa_Pure]
        public static bool IsIntOrUnsignedIntOrUnorderedType(TypeClass operandType)
        {
            // Union of the signed integer, bit-string and unsigned checks. REAL types and the
            // CONST integer classes are not included, because IsIntType lists only INT, DINT, SINT
            // and LINT.
            return IsIntType(operandType) || IsUnorderedType(operandType) || IsUnsignedType(operandType);
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsUnorderedType(TypeClass ot)
        {
            switch (ot)
            {
                case TypeClass.BYTE:
                case TypeClass.WORD:
                case TypeClass.DWORD:
                case TypeClass.LWORD:
                    return true;
            }
            return false;
        }

        [Pa_Internal]
        [Pa_Pure]
        public static bool IsAnyReal(TypeClass ot)
        { 
            return ot == TypeClass.REAL || ot == TypeClass.LREAL;
        }

        /// <summary>
        /// Checks if an operand type is of type Unsigned.
        /// </summary>
        /// <returns>true, if it is unsigned type, otherwise false.</returns>
        [Pa_Internal, Pa_Pure]
        public static bool IsUnsignedType(TypeClass ot)
        {
            // Relies on the declared order of TypeClass: ULINT, plus every member declared from
            // USINT through UDINT, counts as unsigned.
            return (ot == TypeClass.ULINT || (ot >= TypeClass.USINT && ot <= TypeClass.UDINT));
        }

        /// <summary>
        /// Checks if an operand type is of type INT.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsIntType(TypeClass ot)
        {
            // Only the four plain signed integers are listed. CONSTINT and the other CONST
            // variants give false.
            switch (ot)
            {
                case TypeClass.INT:
                case TypeClass.DINT:
                case TypeClass.SINT:
                case TypeClass.LINT:
                    return true;
            }
            return false;
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsTimeType(TypeClass ot)
        {
            // Dates, times of day, S5TIME and the date-and-time classes, DTL included, all count
            // as time types.
            return (ot == TypeClass.DATE || ot == TypeClass.TIME_OF_DAY || ot == TypeClass.TIME || ot == TypeClass.S5TIME
                    || ot == TypeClass.DATE_AND_TIME
                    || ot == TypeClass.LTIME || ot == TypeClass.LTIME_OF_DAY || ot == TypeClass.LDT || ot == TypeClass.DTL);
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsUserType(TypeClass ot)
        {
            // STRUCT, FB and FB_TYPE are the user types. GetCheckExceptionRuleFromType maps them
            // to CheckTypeExceptionRule.UserType.
            switch(ot)
            {
                case TypeClass.STRUCT:
                case TypeClass.FB:
                case TypeClass.FB_TYPE:
                    return true;
            }
            return false;
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsIECTimerElapsed(IIdent ident)
        {
            // True only for storage produced by a TypeBox statement whose last base access object
            // is named like sIECTimerElapsed, compared without regard to case. Any other ident
            // gives false.
            ISimaticStorage symAccess = ident as ISimaticStorage;
            if (symAccess == null)
                return false;

            if (symAccess.ParentSpecificStatement == ParentSpecificStatement.TypeBox && symAccess.BaseAccessObjects != null)
            {
                string componentString = symAccess.BaseAccessObjects[symAccess.BaseAccessObjects.Length - 1].Name;
                return sIECTimerElapsed.Equals(componentString, StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }

        [Pa_Internal]
        [Pa_Pure]
        public static bool IsCharInString(IIdent ident)
        {
            // Gives the same result as CheckIsStringChar: true only for storage marked
            // IsStringChar.
            ISimaticStorage symbolic = ident as ISimaticStorage;
            return symbolic != null && symbolic.IsStringChar;
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsStructuredTypeForEditor(TypeClass ot, bool checkParentType)
        {
            // With checkParentType set, a fixed list decides, which includes STRING, WSTRING, DTL
            // and all IEC timer and counter classes. Without it, the shared IsStructuredType
            // helper decides.
            if (checkParentType)
            {
                switch (ot)
                {
                    case TypeClass.ARRAY:
                    case TypeClass.STRUCT:
                    case TypeClass.STRING:
                    case TypeClass.IEC_COUNTER:
                    case TypeClass.IEC_TIMER:
                    case TypeClass.FB:
                    case TypeClass.SFB:
                    case TypeClass.FB_TYPE:
                    case TypeClass.SFB_TYPE:
                    case TypeClass.WSTRING:
                    case TypeClass.DTL:
                    case TypeClass.IEC_LTIMER:
                    case TypeClass.IEC_SCOUNTER:
                    case TypeClass.IEC_DCOUNTER:
                    case TypeClass.IEC_LCOUNTER:
                    case TypeClass.IEC_UCOUNTER:
                    case TypeClass.IEC_USCOUNTER:
                    case TypeClass.IEC_UDCOUNTER:
                    case TypeClass.IEC_ULCOUNTER:
                    case TypeClass.DTANY:
                    case TypeClass.UDT:
                    case TypeClass.UDTTYPE:
                    case TypeClass.CLASS:
                    case TypeClass.SDT:
                    case TypeClass.DTSTRUCT:
                        return true;
                    default:
                        return false;
                }
            }
            else
            {
                return IsStructuredType(ot);
            }
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsStructuredType(TypeClass ot)
        {
            return IdentManagerStaticHelper.IsStructuredType_IdentInfo(ot);
        }

        /// <summary>
        /// Checks if an operand type is suitable for expanding structured types by the expander.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsNotExtensibleType(TypeClass ot)
        {
            // Truth table for the expander. A simple type gives true only for the six block
            // classes. Among structured types, STRING and WSTRING give false, and every other
            // structured type gives true.
            if (!IsStructuredType(ot))
            {
                switch (ot)
                {
                    case TypeClass.BLOCK_FB:
                    case TypeClass.BLOCK_FC:
                    case TypeClass.BLOCK_DB:
                    case TypeClass.BLOCK_SDB:
                    case TypeClass.BLOCK_SFB:
                    case TypeClass.BLOCK_SFC:
                        return true;
                    default:
                        return false;
                }
            }
            else if(ot == TypeClass.STRING || ot == TypeClass.WSTRING)
            {
               return false;
            }
            
            return true;
        }

        /// <summary>
        /// Checks if an operand type is suitable for expanding structured types by the expander.
        /// This function is used by the MOVEX expander.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsNotExtensibleType(IIdent iid, TypeClass ot)
        {
            // References are always reported as not extensible, whatever their type class, so the
            // MOVEX expander does not expand through them.
            if (IsRefToAccess(iid))
                return true;

            return IsNotExtensibleType(ot);
        }

        /// <summary>
        /// A type equal to itself is always castable, and a structured source never is. The listed
        /// destination types are refused. Otherwise the bit lengths decide: WORD to INT gives 16
        /// and 16, so true, while BOOL to BYTE gives 1 and 8, so false. Two types of UNDEFINED
        /// width both give 0, so they count as castable.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsTypeCastable(TypeClass src, TypeClass dest)
        {
            if (src == dest)
            {
                return true;
            }

            if (IsStructuredType(src))
            {
                return false;
            }

            switch (dest)
            {
                case TypeClass.REAL:
                case TypeClass.TIME_OF_DAY:
                case TypeClass.DATE_AND_TIME:
                case TypeClass.LREAL:
                case TypeClass.CONSTSINT:
                case TypeClass.CONSTINT:
                case TypeClass.CONSTDINT:
                case TypeClass.CONSTLINT:
                case TypeClass.LTIME_OF_DAY:
                case TypeClass.DTL:
                    return false;
                default:
                    int opBitLength = BitLength(src);
                    int targetBitLength = BitLength(dest);
                    return targetBitLength == opBitLength ? true : false;
            }
        }

        /// <summary>
        /// Checks whether an ident's type fits one of the pin types through hardware flavors. A
        /// null pin array, or an ident of UNDEFINED width, gives false. Each pair of ident base
        /// type and pin type is tested, and the first accepted pair ends both loops. Each element
        /// of pinTypeArray must be an ISplSwType, otherwise the cast throws InvalidCastException.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool CheckHWDataType(TypeClass identType, Array pinTypeArray)
        {
            bool result = false;
            if (pinTypeArray == null)
            {
                return false;
            }

            TypeClass[] identBaseTypes = HWOperandTypeMapping.HWTypeBaseTypes(identType);
            TypeClass identHwFlavor = HWOperandTypeMapping.HWTypeToBaseType(identType);

            // next check if ident has correct type
            //for Unknown type no match
            if (WidthFromType(identType) == OperandWidth.UNDEFINED)
            {
                return false;
            }

            for (int k = 0; k < identBaseTypes.Length; ++k)
            {
                for (int n = 0; n < pinTypeArray.Length; ++n)
                {
                    TypeClass pinType = ((ISplSwType)pinTypeArray.GetValue(n)).TypeClass;

                    // First match rule: the pin is one of the ident's base types but differs from
                    // identHwFlavor, the ident's type after HWTypeToBaseType.
                    if (identBaseTypes[k] == pinType && identHwFlavor != pinType)
                    {
                        // - ident is base type of pin and HWFlavor of ident does not fit
                        result = true;
                    }

                    //From HW flavoured to base flavoured
                    TypeClass pinBase = HWOperandTypeMapping.HWTypeToBaseType(pinType);
                    // Second match rule: the pin is already a base type and equals the ident's
                    // base type.
                    if (pinBase == pinType && pinBase == identHwFlavor)
                    {
                        // - ident is HWFlavor and pin is HWFlavor of base type of ident
                        result = true;
                    }

                    if (result)
                    {
                        // A match that involves an alarm type, where one side is the flavor of the
                        // other, is withdrawn unless either side is EVENT_ANY.
                        if ((HWOperandTypeMapping.IsAlarmType(identType) || HWOperandTypeMapping.IsAlarmType(pinType)) &&
                            (identHwFlavor == pinType || pinBase == identType))
                        {
                            // - ident is HWFlavor of pin or
                            // - pin is HWFlavor of ident-type
                            if (identType != TypeClass.EVENT_ANY && pinType != TypeClass.EVENT_ANY)
                            {
                                result = false;
                            }
                        }
                    }
                    else if (HWOperandTypeMapping.IsAlarmType(identType) || HWOperandTypeMapping.IsAlarmType(pinType))
                    {
                        // A pair that did not match is still accepted when an alarm type is
                        // involved, the same flavor relation holds, and either side is EVENT_ANY.
                        if (identHwFlavor == pinType || pinBase == identType)
                        {
                            // - ident is HWFlavor of pin or
                            // - pin is HWFlavor of ident-type
                            if (identType == TypeClass.EVENT_ANY || pinType == TypeClass.EVENT_ANY)
                            {
                                result = true;
                            }
                        }
                    }
                    if (result)
                    {
                        break;
                    }
                }
                if (result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// A null object counts as meeting the requirement. Otherwise the PLC scope must be the one
        /// compared here and CheckVersion(4, 1) must be non-negative, meaning version 4.1 or later.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool CheckIsPLC1200Version41OrLater(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                return true;
            }
            var plcInfo = iecplObject.PLC.VersionInfo;
            return plcInfo.PlcScope == PlcScope.S7_1200 && plcInfo.CheckVersion(4, 1) >= 0;
        }

        /// <summary>
        /// This function equalize the sizes of Array.
        /// </summary>
        /// <param name="listDataTypeConditions"></param>
        /// <param name="gateCheckExceptionRule"></param>
        /// <param name="pinDim"></param>
        /// <param name="identDim"></param>
        /// <returns></returns>
        [Pa_Internal, Pa_Pure]
        public static bool CompareNavigatorItemCheckArrayDimensions(
            IList<DataTypeConditions> listDataTypeConditions,
            GateCheckExceptionRule gateCheckExceptionRule,
            IDimension[] pinDim, 
            IDimension[] identDim)
        {
            // Checks that an ident's array dimensions fit a pin's. A non-array ident (no
            // dimensions) and a different dimension count both give false. For each dimension, a
            // dynamic ident bound against a fixed pin bound fails unless the rule is relaxed. Two
            // fixed bounds must span the same distance: [1..10] and [0..9] both span 9 and match.
            // A dynamic pin dimension accepts any ident dimension.
            if (identDim.Length == 0)
            {
                return false;
            }

            if (identDim.Length != pinDim.Length)
            {
                // not the same array size 
                return false;
            }

            for (int n = 0; n < identDim.Length; ++n)
            {
                // The relaxation is the same in every iteration: the DB_DYNAccepted rule, or an
                // ArrayObligatorilyIndexed condition in the list.
                bool isCheckArrayExpInBraces =
                    gateCheckExceptionRule == GateCheckExceptionRule.DB_DYNAccepted ||
                    listDataTypeConditions != null && listDataTypeConditions.Contains(DataTypeConditions.ArrayObligatorilyIndexed);

                if (identDim[n].IsDynamic && !pinDim[n].IsDynamic
                 && !isCheckArrayExpInBraces)
                {
                    return false;
                }

                if (identDim[n].IsDynamic == false && pinDim[n].IsDynamic == false 
                    && (identDim[n].UpperBound - identDim[n].LowerBound) != (pinDim[n].UpperBound - pinDim[n].LowerBound))
                {
                    // but arrays different in sizes
                    return false;
                }
            }
            return true;
        }

        [Pa_Internal, Pa_Pure]
        public static bool CheckHaveIdentDynamicDimension(IDimension[] identDim)
        {
            return identDim.Any((t) => t.IsDynamic);
        }

        /// <summary>
        /// This function compares the maximum lengths of two strings. 
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="pinNavItem"></param>
        /// <param name="identNavItem"></param>
        /// <param name="isPinSymbolicOnly"></param>
        /// <param name="isIdentSymbolicOnly"></param>
        /// <param name="isParentArray"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        [Pa_Internal, Pa_Pure]
        public static bool CompareNavigatorItemCheckStringLength(
            int uid,
            IMemberContainer pinNavItem, 
            IMemberContainer identNavItem,
            bool isPinSymbolicOnly,
            bool isIdentSymbolicOnly,
            bool isParentArray,
            out ErrorInfo errorInfo)
        {
            // Compares the string lengths of a pin and an ident. errorInfo is set to an empty
            // ErrorInfo first and replaced only on the array case below. Both sides must be
            // strings of equal maximum length. An odd maximum length inside an array, with pin and
            // ident differing in symbolic-only access, is refused with PCL_COMPARE_T_ARRAY_MSG.
            // For example, lengths 5 and 5 with only the pin symbolic-only fail, while 254 and 254
            // pass.
            errorInfo = new ErrorInfo();

            if (pinNavItem == null || identNavItem == null)
            {
                return false;
            }

            if (pinNavItem.TypeData.IsAnyString && identNavItem.TypeData.IsAnyString)
            {
                if (pinNavItem.TypeData.MaxStringLength != identNavItem.TypeData.MaxStringLength)
                {
                    return false;
                }
                if (pinNavItem.TypeData.MaxStringLength % 2 != 0 && isPinSymbolicOnly != isIdentSymbolicOnly && isParentArray)
                {
                    errorInfo = new ErrorInfo(uid, BlockLogicError.PCL_COMPARE_T_ARRAY_MSG);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// This function returns ISplSwType from the SDT given in the Navigator.
        /// </summary>
        /// <param name="member">SDT.IMemberContainer</param>
        /// <returns>ISplSwType</returns>
        [Pa_Internal, Pa_Pure]
        public static ISplSwType GetOperandSoftwareTypeFromNavigatorBase(IMemberContainer member)
        {
            // Convenience overload for members that are not array elements.
            return GetOperandSoftwareTypeFromNavigatorBase(member, false);
        }

        /// <summary>
        /// Every spl type built in this class goes through this wrapper over the compatibility type
        /// factory.
        /// </summary>
        private static ISplSwType GetSplType(TypeClass type, uint number, string name)
        {
            return SplTypes.GetCompatibilityWrapperFactory().CreateType(type, number, name);
        }

        /// <summary>
        /// This function returns IOperand from the SDT given in the Navigator.
        /// </summary>
        /// <param name="member">SDT.IMemberContainer</param>
        /// <param name="isParentArray">is parent array</param>
        /// <returns>ISplSwType</returns>
        [Pa_Internal, Pa_Pure]
        public static ISplSwType GetOperandSoftwareTypeFromNavigatorBase(IMemberContainer member, bool isParentArray)
        {
            // A section container has no type of its own. If its parent is an FB or FB_TYPE with
            // an external block, the parent's software type is rebuilt under that block's name.
            // Every other section gets a generic STRUCT with Rid 0 and the name "Struct".
            if (member.IsSection)
            {
                if (member.Parent != null)
                {
                    var memberType = member.Parent.TypeData;
                    if (memberType.OperandType == TypeClass.FB
                        || memberType.OperandType == TypeClass.FB_TYPE)
                    {
                        var fbBlock = memberType.GetExternalBlockLogic();
                        if (fbBlock != null)
                        {

                            var splType = TypeDataUtilities.OperandSoftwareType(memberType);
                            splType = GetSplType(splType.TypeClass, splType.Rid, fbBlock.Name);
                            return splType;
                        }
                    }
                }

                // Normal struct case
                return GetSplType(TypeClass.STRUCT, 0, "Struct");
            }

            ITypeData typeData = member.TypeData;
            // A container that is not an IMember but has FB or FB_TYPE type data is an FB nested
            // in an FB interface. Its software type is renamed to the external block's name as
            // above. Without an external block it falls through to the plain type below.
            if (!(member is IMember) && (typeData.OperandType == TypeClass.FB || typeData.OperandType == TypeClass.FB_TYPE))
            {
                // Structured FB in FB interface
                IIECPLObject fbBlock = typeData.GetExternalBlockLogic();
                if (fbBlock != null)
                {
                    var operandType = TypeDataUtilities.OperandSoftwareType(typeData);
                    operandType = GetSplType(operandType.TypeClass, operandType.Rid, fbBlock.Name);
                    return operandType;
                }
            }

            // For array elements, the element type is returned, either from a reference to an
            // array or from array type data. A reference whose target is not an array falls
            // through to the final line and reports the reference's own type data.
            if (isParentArray)
            {
                if (member.SplType is ISplReferenceType refType)
                {
                    if (refType.ReferencedType is ISplArrayType arrType)
                        return (ISplSwType)arrType.ElementType;
                }
                else if (typeData.IsArray)
                {
                    return TypeDataUtilities.OperandSoftwareType(typeData.ElementType);
                }
            }

            return TypeDataUtilities.OperandSoftwareType(typeData);
        }

        /// <summary>
        /// Only supports IEC block whose block library version uses PCLRuntime
        /// </summary>
        /// <param name="identBlock"></param>
        /// <param name="pinBlock"></param>
        /// <returns></returns>
        [Pa_Internal, Pa_Pure]
        public static bool ImplementsFBT(IIECPLObject identBlock, IIECPLObject pinBlock, out string identVersion, out string pinVersion)
        {
            // Initialized to empty, may be retieved while running the below code.
            identVersion = string.Empty;
            pinVersion = string.Empty;

            // Decides whether an ident block is, or derives from, the pin's type block, and
            // reports both library versions. ST class blocks never match, and the same object
            // always matches without reading versions. Unless both are system data types, each
            // block must be a DB, an internal FB template or a code block. The ident's core object
            // is then followed through GetDerivedFrom until it equals the pin's core object or the
            // chain ends.
            if (identBlock == null)
            {
                return false;
            }

            ICodeBlock codeBlock = identBlock as ICodeBlock;
            if (codeBlock != null && IsSTClassBlock(codeBlock))
            {
                return false;
            }
            if (identBlock == pinBlock)
            {
                return true;
            }
            if (pinBlock == null)
            {
                return false;
            }

            if (!(identBlock is ISystemDataType && pinBlock is ISystemDataType))
            {
                if (!(identBlock is IDataBlock) && !(identBlock is IInternalFunctionBlockTemplate) && !(identBlock is ICodeBlock))
                {
                    return false;
                }
                if (!(pinBlock is IDataBlock) && !(pinBlock is IInternalFunctionBlockTemplate) && !(pinBlock is ICodeBlock))
                {
                    return false;
                }
            }

            var pinFBTObject = pinBlock.CoreObject; 
            var identFbtObject = identBlock.CoreObject;

            // Versions are read before the walk, so they are filled even when the result is false.
            pinVersion = GetVersionStringFromFBTCoreObject(pinFBTObject);
            identVersion = GetVersionStringFromFBTCoreObject(identFbtObject);

            while (identFbtObject != null)
            {
                if (identFbtObject == pinFBTObject)
                {
                    return true;
                }
                identFbtObject = GetDerivedFrom(identFbtObject);
                // Any valid derivedFrom FBT will have a valid version to look for.
                if (identFbtObject != null && string.IsNullOrEmpty(identVersion))
                {
                    identVersion = GetVersionStringFromFBTCoreObject(identFbtObject);
                }
            }

            return false;
        }

        /// <summary>
        /// An ST class block is a code block in the Namespace language with the ClassScope
        /// attribute set.
        /// </summary>
        private static bool IsSTClassBlock(ICodeBlock codeBlock)
        {
            bool isSTClass = ((codeBlock.Language == ProgrammingLanguage.Namespace) 
                && codeBlock.GetBlockAttribute(BlockAttribute.ClassScope));
            return isSTClass;
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsTypeClassicTimerCounter(TypeClass type)
        {
            return type == TypeClass.COUNTER || type == TypeClass.TIMER;
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsTypeClassicTimerCounter(IList<ISplSwType> types)
        {
            // An empty pin type list counts as classic timer or counter, so GetSectionFromIdent
            // then expects Static for a classic timer or counter ident even without pin types. A
            // null list throws NullReferenceException on Count.
            if (types.Count == 0)
            {
                return true;
            }
            return types.Any(t => IsTypeClassicTimerCounter(t.TypeClass));
        }

        /// <summary>
        /// Converts input parameter type to correct type for MOVE.
        /// Important because in the STR_MOVE RLO is unconditionally set to 1.
        /// </summary>
        /// <param name="initInfo">Type will be converted if it is string AND constant.</param>
        [Pa_Internal, Pa_Pure]
        public static TypeClass ConvertStringTypeForMove(IInitInfo initInfo)
        {
            // A constant string whose StringVal has at least three elements and whose length from
            // GetConstantStringLength is 1, 2, 4 or 8 is moved as BYTE, WORD, DWORD or LWORD. For
            // example, a length of 4 gives DWORD. Any other length keeps the original data type.
            var type = initInfo.DataType;
            if (initInfo.StringVal != null && initInfo.StringVal.Length >= 3)
            {
                int strLen = GetConstantStringLength(initInfo);
                if (strLen == 1)
                {
                    type = TypeClass.BYTE;
                }
                else if (strLen == 2)
                {
                    type = TypeClass.WORD;
                }
                else if (strLen == 4)
                {
                    type = TypeClass.DWORD;
                }
                else if (strLen == 8)
                {
                    type = TypeClass.LWORD;
                }
            }

            return type;
        }

        [Pa_Internal, Pa_Pure]
        public static TypeClass ConvertStringTypeForSMove(IInitInfo initInfo)
        {
            // Single characters are widened to their string class, CHAR to STRING and WCHAR to
            // WSTRING. Any other data type is returned unchanged.
            var convertedType = initInfo.DataType;

            switch (convertedType)
            {
                case TypeClass.CHAR:
                    convertedType = TypeClass.STRING;
                    break;
                case TypeClass.WCHAR:
                    convertedType = TypeClass.WSTRING;
                    break;
                default:
                    break;
            }
            return convertedType;
        }

        /// <summary>
        /// Returns the expected section of an ident according to ident type and pin types.
        /// </summary>
        /// <param name="ident"></param>
        /// <param name="isPlusTarget">isPlus</param>
        /// <param name="pinArray">pintype array</param>
        /// <returns>Expected section type according to ident type and pin type</returns>
        [Pa_Internal, Pa_Pure]
        public static Section GetSectionFromIdent(IIdent ident, bool isPlusTarget, IList<ISplSwType> pinArray, bool isClassicCallBox)
        {
            // Starts from Empty and gives a section only for storage. Storage starts with its own
            // section. A multi-part interface access that is not a multi-instance access takes the
            // base section of its external member if there is one. Otherwise it becomes Static
            // when it addresses an FB instance, or an array of FB members, on a plus target or
            // outside a classic call box. Other storage becomes Static only for a classic timer or
            // counter ident passed to classic timer or counter pins.
            var expectedSectionType = Section.Empty;

            if (ident is ISimaticStorage)
            {
                expectedSectionType = ((ISimaticStorage)ident).Section;              // We are looking for the section of IWelratorStorage iids.

                var isAccessExternalOrInouts = ident as IInterfaceAccess;

                bool isMultiInstAccess = ident is IMultInstAccess;

                if (!isMultiInstAccess
                    && isAccessExternalOrInouts != null && isAccessExternalOrInouts.AccessObjects != null && isAccessExternalOrInouts.AccessObjects.Length > 1)
                {
                    // When the member lies inside an external member with a base, that base's
                    // section wins over all the rules below.
                    Section baseMemberSection = GetBaseMemberSection(isAccessExternalOrInouts.GetMember());
                    if (baseMemberSection != Section.Empty)
                    {
                        return baseMemberSection;
                    }

                    bool isPinFB = false;
                    if (isAccessExternalOrInouts.TopType == TypeClass.FB_INSTANCE || isAccessExternalOrInouts.TopType == TypeClass.SFB_INSTANCE)
                    {
                        isPinFB = true;

                    }
                    else
                    {
                        // An array access counts as an FB pin when the member of its first base
                        // access object is of kind FunctionBlock.
                        if (isAccessExternalOrInouts.TopType == TypeClass.ARRAY && isAccessExternalOrInouts.BaseAccessObjects != null && isAccessExternalOrInouts.BaseAccessObjects.Length >= 1)
                        {
                            IMember isMember = isAccessExternalOrInouts.BaseAccessObjects[0].GetMember();
                            if (isMember != null)
                            {
                                isPinFB = (isMember.TypeData.Kind == TypeDataKind.FunctionBlock);
                            }
                        }
                    }
                    if (isPinFB && (isPlusTarget || !isClassicCallBox))
                    {
                        expectedSectionType = Section.Static;
                    }
                }
                else
                {
                    if (IsTypeClassicTimerCounter(TypeFromIdent(ident)) && IsTypeClassicTimerCounter(pinArray))
                    {
                        expectedSectionType = Section.Static;
                    }
                }
            }
            return expectedSectionType;
        }

        /// <summary>
        /// Checks if the bit size of an ident matches one of the pin types.
        /// </summary>
        /// <param name="identBitSize">identBitSize</param>
        /// <param name="pinTypeArray">pinTypeArray</param>
        /// <returns>true if identBitSize exists in pinTypeArray</returns>
        [Pa_Internal, Pa_Pure]
        public static bool CompareBitSize(int identBitSize, ISplSwType[] pinTypeArray)
        {
            // True when some pin type has exactly the ident's bit length, so 16 matches a pin of
            // type INT. Pin types of width 0 never match, and an ident size of -1 always gives
            // false. A null array gives false.
            bool result = false;
            if (pinTypeArray == null)
            {
                return false;
            }

            for (int n = 0; n < pinTypeArray.Length; ++n)
            {
                var bitLength = BitLength(pinTypeArray[n].TypeClass);

                // a zero type will be never equal to an ident size
                if (identBitSize == bitLength && identBitSize > 0)
                {
                    result = true;
                    break;
                }
            }

            if (identBitSize == -1)
            {
                result = false; // no special case
            }

            return result;
        }
        
        /// <summary>
        /// True for interface accesses whose parent or top type is an FB or SFB instance. Other
        /// idents give false.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsMultiInstanceAccess(IIdent ident)
        {
            if (ident is IInterfaceAccess)
            {
                var parentOperandType = ((IInterfaceAccess)ident).ParentOperandType;
                if (parentOperandType == TypeClass.FB_INSTANCE || parentOperandType == TypeClass.SFB_INSTANCE)
                    return true;

                var topType = ((IInterfaceAccess)ident).TopType;
                if (topType == TypeClass.FB_INSTANCE || topType == TypeClass.SFB_INSTANCE)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The Q and ET members of IEC_TIMER and IEC_LTIMER values are read-only. For example, a
        /// component named "et" gives true and "PT" gives false. Non-storage idents and other
        /// parent types give false.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsTimerMemberReadOnly(IIdent ident)
        {
            ISimaticStorage simStorage = ident as ISimaticStorage;
            if (simStorage == null)
                return false;

            if (simStorage.ParentOperandType == TypeClass.IEC_TIMER || simStorage.ParentOperandType == TypeClass.IEC_LTIMER)
            {
                string componentString = simStorage.ComponentName;

                if (sIECQ.Equals(componentString, StringComparison.OrdinalIgnoreCase) ||
                    sIECTimerElapsed.Equals(componentString, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the types to be used for IEC timer instances (instance or value).
        /// </summary>
        /// <returns>Timer types to be applied.</returns>
        [Pa_Internal, Pa_Pure]
        public static ISplSwType[] GetPlusTimerTypes(IIECPLObject iecplObject, bool isOperand)
        {
            // Builds the accepted timer types in a fixed order: IEC_Timer and then IEC_LTimer for
            // operands, or Time and then LTime for values. The long variant is added only for the
            // single PlcScope compared here. A null iecplObject throws NullReferenceException.
            List<ISplSwType> typeList = new List<ISplSwType>();
            bool supportsLTimer = (iecplObject.PLC.PlcScope == PlcScope.S7_1500);

            if (isOperand)
            {
                typeList.Add(GetSplType(TypeClass.IEC_TIMER, IecTimerCounterTypeRid(TypeClass.IEC_TIMER), "IEC_Timer"));
                if (supportsLTimer)
                {
                    typeList.Add(GetSplType(TypeClass.IEC_LTIMER, IecTimerCounterTypeRid(TypeClass.IEC_LTIMER), "IEC_LTimer"));
                }
            }
            else
            {
                typeList.Add(GetSplType(TypeClass.TIME, IecTimerCounterTypeRid(TypeClass.TIME), "Time"));
                if (supportsLTimer)
                {
                    typeList.Add(GetSplType(TypeClass.LTIME, IecTimerCounterTypeRid(TypeClass.LTIME), "LTime"));
                }
            }
            return typeList.ToArray();
        }

        [Pa_Internal, Pa_Pure]
        public static TypeClass ResolveTypeForIECCounterTimer(TypeClass opType)
        {
            // Maps in both directions between a counter or timer value type and its IEC instance
            // type, so applying it twice returns the input: INT gives IEC_COUNTER, which gives INT
            // again. Any other class gives INVALID.
            switch (opType)
            {
                case TypeClass.SINT:
                    return TypeClass.IEC_SCOUNTER;
                case TypeClass.USINT:
                    return TypeClass.IEC_USCOUNTER;
                case TypeClass.INT:
                    return TypeClass.IEC_COUNTER;
                case TypeClass.DINT:
                    return TypeClass.IEC_DCOUNTER;
                case TypeClass.LINT:
                    return TypeClass.IEC_LCOUNTER;
                case TypeClass.UINT:
                    return TypeClass.IEC_UCOUNTER;
                case TypeClass.UDINT:
                    return TypeClass.IEC_UDCOUNTER;
                case TypeClass.ULINT:
                    return TypeClass.IEC_ULCOUNTER;

                case TypeClass.TIME:
                    return TypeClass.IEC_TIMER;
                case TypeClass.LTIME:
                    return TypeClass.IEC_LTIMER;

                // Cases for reverse processing, taking into consideration the case of double remapping of timers 
                // from parent to sub calls
                case TypeClass.IEC_SCOUNTER:
                    return TypeClass.SINT;
                case TypeClass.IEC_USCOUNTER:
                    return TypeClass.USINT;
                case TypeClass.IEC_COUNTER:
                    return TypeClass.INT;
                case TypeClass.IEC_DCOUNTER:
                    return TypeClass.DINT;
                case TypeClass.IEC_LCOUNTER:
                    return TypeClass.LINT;
                case TypeClass.IEC_UCOUNTER:
                    return TypeClass.UINT;
                case TypeClass.IEC_UDCOUNTER:
                    return TypeClass.UDINT;
                case TypeClass.IEC_ULCOUNTER:
                    return TypeClass.ULINT;

                case TypeClass.IEC_TIMER:
                    return TypeClass.TIME;
                case TypeClass.IEC_LTIMER:
                    return TypeClass.LTIME;

                default:
                    return TypeClass.INVALID;
            }
        }

        [Pa_Internal, Pa_Pure]
        public static IList<TypeClass> TransformIECTypes(ISplSwType[] sourceTypes)
        {
            // BLOCK_DB, DB_ANY and INVALID sources are skipped. Other unmapped types, such as
            // BOOL, are added as INVALID, so the result can be shorter than the input and can
            // contain INVALID.
            List<TypeClass> targetTypeList = new List<TypeClass>(sourceTypes.Length);

            foreach (var t in sourceTypes)
            {
                if (t.TypeClass != TypeClass.BLOCK_DB && t.TypeClass != TypeClass.DB_ANY && t.TypeClass != TypeClass.INVALID)
                {
                    targetTypeList.Add(ResolveTypeForIECCounterTimer(t.TypeClass));
                }
            }
            return targetTypeList;
        }

        /// <summary>
        /// findTypeName keeps typeName unless a match is found. The search starts at the
        /// project-library instruction, follows its DependsOn objects and their VisibleParts, and
        /// takes a non-TRef FB template child whose block number equals typeRidFind. The name
        /// becomes "VersionId:OriginalPartName". The break leaves only the children loop, so a
        /// match under a later DependsOn object replaces an earlier one.
        /// </summary>
        private static void GetFBTCoreObject(IInstruction instructionIdent, int typeRidFind, string typeName, out string findTypeName)
        {
            findTypeName = typeName;
            if (instructionIdent == null)
                return;


            ICoreObject instructionCoreObject = ((IInstructionInternal)instructionIdent).GetProjectLibraryInstruction();
            // A missing library instruction, or one that is only a TRef, ends the search with the
            // name unchanged.
            if(instructionCoreObject == null || instructionCoreObject.IsTRef)
                return;

            using (ICoreObjectCollection linkedObjects = instructionCoreObject.GetLinkedObjects(IECPLLibraryTypeData.DependsOn, GetLinkedObjectsFlags.TRefRelatedCopy))
            {
                for (int i = 0; i < linkedObjects.Count; i++)
                {
                    using (ICoreObjectCollection childs = linkedObjects[i].GetLinkedObjects(IECPLLibraryTypeData.VisibleParts, GetLinkedObjectsFlags.TRefRelatedCopy))
                    {
                        foreach (ICoreObject child in childs)
                        {
                            if (child != null && child.IsTRef == false && child.IsTypeOf(FunctionBlockTemplateData.FullName))
                            {
                                int Rid = child.GetBlockNumber();
                                if (Rid == typeRidFind)
                                {
                                    ICoreTypeObjectAttributes typeAttrFbt = child.GetAttributeSet<ICoreTypeObjectAttributes>();
                                    IGeneralBlockSourceData generalFbt = child.GetAttributeSet<IGeneralBlockSourceData>();
                                    findTypeName = typeAttrFbt.VersionId.ToString() + ":" + generalFbt.OriginalPartName;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Picks the pin type name to show for an expected type, trying pins in order. An exact
        /// class match wins. For CLASS_REF_ANY, an FB_INSTANCE or CLASS pin wins. A pin whose name
        /// differs from its enum name, such as a UDT name, wins. Otherwise the name is kept and the
        /// loop goes on, so the last pin's name is returned. For example, expected REAL with pins
        /// "Int" of INT and "MyUdt" of STRUCT gives "MyUdt". A null array gives "".
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static string GetTypeNameFormalSideArray(ISplSwType[] pinTypeArray, TypeClass expectedType)
        {
            string formalSideTypeName = "";
            if (pinTypeArray != null)
            {
                for (int n = 0; n < pinTypeArray.Length; ++n)
                {
                    ISplSwType currentPinType = pinTypeArray[n];
                    if (currentPinType.TypeClass == expectedType)
                    {
                        formalSideTypeName = currentPinType.Name;
                        break;
                    }

                    if (expectedType == TypeClass.CLASS_REF_ANY)
                    {
                        if (currentPinType.TypeClass == TypeClass.FB_INSTANCE || currentPinType.TypeClass == TypeClass.CLASS)
                        {
                            formalSideTypeName = currentPinType.Name;
                            break;
                        }
                    }

                    if (String.Compare(currentPinType.Name, currentPinType.TypeClass.ToString(), System.Globalization.CultureInfo.InvariantCulture, CompareOptions.IgnoreCase | CompareOptions.IgnoreSymbols | CompareOptions.IgnoreWidth) != 0)
                    {
                        // to be able to show the name of the UDT
                        formalSideTypeName = currentPinType.Name;
                        break;
                    }
                    formalSideTypeName = currentPinType.Name;
                }
            }
            return formalSideTypeName;
        }

        /// <summary>
        /// For a type operand, the block is its own block, except for the single PlcScope compared
        /// here, where it is the block reached through GetDerivedFrom on its core object. For
        /// interface and global accesses, it is the external block logic of the member's type. Any
        /// other ident, or a missing member, gives null.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static IIECPLObject GetFBTObjectFromIdent(IIdent ident)
        {
            IIECPLObject externalBlock = null;
            // If the ident has a type operand, then
            // the type operand is the block.
            ITypeOperand typeOperand = ident as ITypeOperand;
            if (typeOperand != null)
            {
                IIECPLObject dbBlock = typeOperand.GetBlockBL();
                if (dbBlock != null)
                {
                    if (dbBlock.PLC.PlcScope == PlcScope.S7_1500)
                    {
                        externalBlock = IecplUtilities.GetIECPLObject(GetDerivedFrom(dbBlock.CoreObject));
                    }
                    else
                    {
                        externalBlock = dbBlock;
                    }
                }
            }
            else
            {
                if (ident is IInterfaceAccess || ident is IGlobalAccess)
                {
                    var member = ((ISimaticStorage)ident).GetMember();
                    externalBlock = member?.TypeData.GetExternalBlockLogic();
                }
            }
            return externalBlock;
        }

        /// <summary>
        /// Compares the hardware base type with the fixed list of classic operand classes. NONE and
        /// STRING are included, while WSTRING, LREAL, the unsigned and the 64-bit types are not.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsClassicOperandType(TypeClass opType)
        {
            TypeClass identHWBaseType = HWOperandTypeMapping.HWTypeToBaseType(opType);

            switch(identHWBaseType)
            {
                case TypeClass.NONE:
                case TypeClass.BOOL:
                case TypeClass.BYTE:
                case TypeClass.CHAR:
                case TypeClass.WORD:
                case TypeClass.INT:
                case TypeClass.DWORD:
                case TypeClass.DINT:
                case TypeClass.REAL:
                case TypeClass.DATE:
                case TypeClass.TIME_OF_DAY:
                case TypeClass.TIME:
                case TypeClass.S5TIME:
                case TypeClass.DATE_AND_TIME:
                case TypeClass.STRING:
                case TypeClass.COUNTER:
                case TypeClass.TIMER:
                case TypeClass.CONSTINT:
                case TypeClass.CONSTDINT:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if block is marked with the symbolic access only attribute.
        /// </summary>
        /// <param name="dataBlockIdent"></param>
        /// <returns></returns>
        [Pa_Internal, Pa_Pure]
        public static bool GetIsBlockSymbolicAccessOnly(IDBBlock dataBlockIdent)
        {
            // Null, or a DB without a block object, counts as not symbolic-only.
            IIECPLObject dbBlock = dataBlockIdent?.GetBlockBL();
            return dbBlock != null && dbBlock.OnlySymbolicAccess;
        }

        /// <summary>
        /// Get the names of all datatypes of the PinType.
        /// </summary>
        /// <returns></returns>
        [Pa_Internal, Pa_Pure]
        public static string GetTypeNameFromPinTypeArray(ISplSwType[] typeArray)
        {
            // Joins the pin type names with ", ". For example, Int and Real give "Int, Real", and
            // an empty array gives "". The separator depends on the text built so far, so an empty
            // first name adds no separator: "" and "Real" give "Real". A null array throws.
            StringBuilder typeListName = new StringBuilder();

            for(int i = 0; i < typeArray.Length; i++)
            {
                string typeName = typeArray[i].Name;

                if(typeListName.Length == 0)
                {
                    typeListName.Append(typeName);
                }
                else //add a seperator
                {
                    typeListName.Append(", ");
                    typeListName.Append(typeName);
                }
            }

            return typeListName.ToString();
        }
        
        [Pa_Internal, Pa_Pure]
        public static string GetTypeNameFromPinTypeArray(TypeClass[] typeArray)
        {
            // Same joining as the overload above, with the TypeClass enum names as the texts.
            StringBuilder typeListName = new StringBuilder();

            for (int i = 0; i < typeArray.Length; i++)
            {
                string typeName = typeArray[i].ToString();

                if (typeListName.Length == 0)
                {
                    typeListName.Append(typeName);
                }
                else //add a seperator
                {
                    typeListName.Append(", ");
                    typeListName.Append(typeName);
                }
            }

            return typeListName.ToString();
        }


        /// <summary>
        /// If ident is symbolic access to the static/retain area return FALSE.
        /// If ident is DBBlock with symbolic access only return FALSE, otherwise TRUE.
        /// </summary>
        /// <param name="ident"></param>
        /// <returns></returns>
        [Pa_Internal, Pa_Pure]
        public static bool IsClassicAccess(this IIdent ident)
        {
            // Storage accessing the Static or Retain area, and DBs with symbolic access only, are
            // not classic. Every other ident is classic, including storage that is neither an
            // interface nor a global access, whose area stays Empty. The result is always the
            // negation of IsTypeSafeAreaAccess.
            if (ident is ISimaticStorage)
            {
                ParameterArea parameterArea = ParameterArea.Empty;
                if (ident is IInterfaceAccess)
                {
                    parameterArea = ((IInterfaceAccess)ident).AccessedArea;
                }
                else if (ident is IGlobalAccess)
                {
                    parameterArea = ((IGlobalAccess)ident).AccessedArea;
                }
                if (parameterArea == ParameterArea.Static || parameterArea == ParameterArea.Retain)
                {
                    return false;
                }
            }
            else if (ident is IDBBlock)
            {
                var dataBlockIdent = (IDBBlock)ident;
                if (GetIsBlockSymbolicAccessOnly(dataBlockIdent))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Check agains actual datatype if check is needed for access to PLC data
        /// </summary>
        /// <param name="ident">Ident</param>
        /// <param name="identType">operand type of ident</param>
        /// <param name="checkExpectedType">expected type</param>
        /// <returns>true if check needed</returns>
        [Pa_Internal, Pa_Pure]
        public static bool NeedClassicAccessCheck(IIdent ident, TypeClass identType, TypeClass checkExpectedType)
        {
            // Non-interface idents always need the check, and so do accesses whose type differs
            // from the expected one. An interface access of the expected type needs it only when
            // its parent is an FB_INSTANCE. An SFB_INSTANCE parent does not trigger it.
            if (!(ident is IInterfaceAccess))
            {
                return true;
            }

            //is expected check type a datatype
            if (identType != checkExpectedType)
            {
                return true;
            }

            //is parent a multi instance
            if (((IInterfaceAccess)ident).ParentOperandType == TypeClass.FB_INSTANCE)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check for type safe area access (static/retain area or symbolic only data block)
        /// </summary>
        /// <param name="ident">Ident</param>
        /// <returns>true if check needed</returns>
        [Pa_Internal, Pa_Pure]
        public static bool IsTypeSafeAreaAccess(IIdent ident)
        {
            // Same ident cases as IsClassicAccess with the opposite answer: Static or Retain
            // storage and symbolic-only DBs give true, and every other ident gives false.
            if (ident is ISimaticStorage)
            {
                ParameterArea parameterArea = ParameterArea.Empty;
                if (ident is IInterfaceAccess)
                {
                    parameterArea = ((IInterfaceAccess)ident).AccessedArea;
                }
                else if (ident is IGlobalAccess)
                {
                    parameterArea = ((IGlobalAccess)ident).AccessedArea;
                }
                if (IsTypeSafeAreaAccess(parameterArea))
                {
                    return true;
                }
            }
            else if (ident is IDBBlock)
            {
                var dataBlockIdent = (IDBBlock)ident;
                if (GetIsBlockSymbolicAccessOnly(dataBlockIdent))
                {
                    return true;
                }
            }
            return false;
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsTypeSafeAreaAccess(ParameterArea paramArea)
        {
            if (paramArea == ParameterArea.Static || paramArea == ParameterArea.Retain)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only an array of one or two pin types gives an expected type, and that type is the first
        /// entry. A null array, an empty one or one with three or more entries gives VOID.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static TypeClass GetExpectedTypeFromArray(ISplSwType[] array)
        {
            if (array != null && !(array.Length == 0 || array.Length > 2))
            {
                return array[0].TypeClass;
            }

            return TypeClass.VOID;
        }

        /// <summary>
        /// Checks a constant for its type changeability.
        /// </summary>
        /// <param name="ident"></param>
        /// <param name="expectedType"></param>
        /// <param name="isPlusTarget"></param>
        /// <returns>true if type is changeable</returns>
        [Pa_Internal, Pa_Pure]
        public static bool IsTypeQualifiedConstant(IIdent ident, TypeClass expectedType, bool isPlusTarget)
        {
            // Overload for callers that do not need the adjusted ident type. The NONE placeholder
            // is discarded after the call.
            var inoutType = TypeClass.NONE;
            return IsTypeQualifiedConstant(ident, expectedType, isPlusTarget, ref inoutType);
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsTypeQualifiedConstant(IIdent ident, TypeClass expectedType, bool isPlusTarget, ref TypeClass identType)
        {
            // Non-constants give false. A constant outside the LibraryWithConst scope, or one
            // flagged TypedConstant, always gives true. Float constants give true for integer,
            // unsigned or bit-string expected types. String or CHAR constants on plus targets give
            // true, with identType set to CHAR, when the expected type is numeric and the first
            // StringVal element equals 1. WSTRING or WCHAR constants are handled the same way with
            // WCHAR. Every other case gives false.
            if (ident is IConstant)
            {
                if (ident.Scope != OperandScope.LibraryWithConst || (((IConstant)ident).ConstantValue.ConstantFormatFlags & ConstantValueHandling.FormatFlags.TypedConstant)
                    != 0)
                {
                    return true;
                }
                else if (((IConstant)ident).ConstantValue.ConstantFormat == ConstantValueHandling.Format.Float)
                {
                    if (IsIntOrUnsignedIntOrUnorderedType(expectedType))
                    {
                        // For DWORD, UDINT and DINT, a non-zero float whose magnitude lies within
                        // REAL's range changes identType to REAL. For example, 2.5 expected as
                        // DINT gives true with REAL, while 1e-40 gives true with identType
                        // unchanged.
                        if (expectedType == TypeClass.DWORD || expectedType == TypeClass.UDINT || expectedType == TypeClass.DINT)
                        {
                            double constantLRealValue = ((IConstant)ident).ConstantValue.LRealVal;
                            if (Math.Abs(constantLRealValue) >= s_RealMin && Math.Abs(constantLRealValue) <= s_RealMax &&
                                constantLRealValue != 0.0)
                            {
                                // To be able to calculate the constant at compile time as a REAL.
                                identType = TypeClass.REAL;
                            }
                        }
                        return true;
                    }
                }
                // Now strings. If on the plus and identType belongs to CHAR or STRING, then they are changeable.
                else if (((((IConstant)ident).ConstantValue.DataType == TypeClass.STRING)
                          || (((IConstant)ident).ConstantValue.DataType == TypeClass.CHAR)) && isPlusTarget)
                {
                    // This branch targets numeric parameter group for type conversion.
                    if (IsIntOrUnsignedIntOrUnorderedType(expectedType) && ((IConstant)ident).ConstantValue.StringVal[0] == 1)
                    {
                        identType = TypeClass.CHAR;
                        return true;
                    }
                }
                // WString support, for reference see the branch above.
                else if ((((IConstant)ident).ConstantValue.DataType == TypeClass.WSTRING || ((IConstant)ident).ConstantValue.DataType == TypeClass.WCHAR) && isPlusTarget)
                {
                    if (IsIntOrUnsignedIntOrUnorderedType(expectedType))
                    {
                        if (((IConstant)ident).ConstantValue.StringVal[0] == 1)
                        {
                            identType = TypeClass.WCHAR;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        [Pa_Internal, Pa_Pure]
        public static bool CheckIsStringChar(IIdent ident)
        {
            // Non-storage idents are never string characters.
            bool isChar = false;
            if (ident is ISimaticStorage)
            {
                isChar = ((ISimaticStorage)ident).IsStringChar;
            }
            return isChar;
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsDBType(TypeClass opType)
        {
            // Only DB_ANY, DB_DYN and DB_VARIANT count. BLOCK_DB is not a DB type here.
            if (opType == TypeClass.DB_ANY || opType == TypeClass.DB_DYN || opType == TypeClass.DB_VARIANT)
            {
                return true;
            }
            return false;
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsDBHWTypeUsed(TypeClass opActualType, TypeClass opFormalType)
        {
            // For classic syntax check we need to check old and new DB types.
            bool isFormalType = IsDBType(opFormalType);
            bool isActualType = IsDBType(opActualType);
            bool result = false;
            if (isActualType && isFormalType)
            {
                result = true;
            }
            else if (isActualType && HWOperandTypeMapping.HWTypeToBaseType(opFormalType) == HWOperandTypeMapping.HWTypeToBaseType(opActualType))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// For WSTRING the length is stored in the first two StringVal elements, high part first.
        /// Elements 1 and 4 give 256 * 1 + 4 = 260. Other types take element 1 alone. A null init
        /// info, a null StringVal, or one with fewer than two elements gives 0.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static int GetConstantStringLength(IInitInfo initInfo)
        {
            if (initInfo != null)
            {
                if (initInfo.DataType == TypeClass.WSTRING)
                {
                    // string length is split up to two bytes.
                    if (initInfo.StringVal != null && initInfo.StringVal.Length >= 2)
                        return (256 * initInfo.StringVal[0] + initInfo.StringVal[1]);
                }
                else
                {
                    if (initInfo.StringVal != null && initInfo.StringVal.Length >= 2)
                        return initInfo.StringVal[1];
                }
            }
            return 0;
        }

        /// <summary>
        /// True only for a DB ident whose block interface provides an IExtensionMemory service with
        /// a non-zero volatile or retain size. Other idents and DBs without the service give false.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsExtensionMemoryActive(IIdent ident)
        {
            var dbIdent = ident as IDBBlock;
            var blockElement = dbIdent?.GetBlockBL();
            if (blockElement != null)
            {
                var blockInterface = blockElement.BlockInterface;
                var extensionMemory = blockInterface != null ? DlcExtensions.GetService<IExtensionMemory>(blockInterface) : null;
                if (extensionMemory != null)
                {
                    if (extensionMemory.VolatileSize != 0 || extensionMemory.RetainSize != 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// For storage, the version comes from the library info of the member's external type. For
        /// a DB ident, it comes from the DB's source library info. Any other ident, or missing
        /// info, gives PlcLibElementVersionId.Empty.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static PlcLibElementVersionId GetVersionGuidFromIdent(IIdent ident)
        {
            VelvoTroLibraryInfo plcLibraryInfo = null;
            if (ident is ISimaticStorage)
            {
                IMember member = ((ISimaticStorage)ident).GetMember();
                IIECPLObject externalTypeObject = member?.TypeData.GetExternalBlockLogic();
                plcLibraryInfo = externalTypeObject?.PlcLibraryInfo;
            }
            else if (ident is IDBBlock)
            {
                var dbBlock = ((IDBBlock)ident).GetBlockBL() as IDataBlock;
                plcLibraryInfo = dbBlock?.SourceLibraryInfo;
            }

            if (plcLibraryInfo == null)
            {
                return PlcLibElementVersionId.Empty;
            }

            return plcLibraryInfo.VersionGuid;
        }

        /// <summary>
        /// The gate rules MoveBlockOrDestPin, FillBlockOrDestPin and MovePinLegacyStringNoConst
        /// count as move or fill blocks.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsGateMoveOrFillBlock(GateCheckExceptionRule gateException)
        {
            if (gateException == GateCheckExceptionRule.MoveBlockOrDestPin || gateException == GateCheckExceptionRule.FillBlockOrDestPin || gateException == GateCheckExceptionRule.MovePinLegacyStringNoConst)
                return true;

            return false;
        }

        /// <summary>
        /// The gate rules Fb, FbStatOut and SfbOrUdtIn count as call boxes.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsGateCallBox(GateCheckExceptionRule gateException)
        {
            if (gateException == GateCheckExceptionRule.Fb || gateException == GateCheckExceptionRule.FbStatOut
                || gateException == GateCheckExceptionRule.SfbOrUdtIn)
                return true;

            return false;
        }

        [Pa_Internal, Pa_Pure]
        public static bool ContainsArrayExpectedType(ISplSwType[] formalTypeArray, TypeClass searchedType)
        {
            // Linear search for an exact TypeClass match. A null array throws
            // NullReferenceException.
            for (int i = 0; i < formalTypeArray.Length; i++)
            {
                if (formalTypeArray[i].TypeClass == searchedType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get access modifier.
        /// </summary>
        /// <param name="ident">ident</param>
        /// <returns>SimpleAccessModifier</returns>
        [Pa_Internal, Pa_Pure]
        public static SimpleAccessModifier GetAccessModifierFromIdent(IIdent ident)
        {
            // Only simple accesses carry a modifier here. Every other ident reports
            // SimpleAccessModifier.Zero.
            if (ident is ISimpleAccess)
            {
                if (((ISimpleAccess)ident).SimAccModifier != SimpleAccessModifier.Zero)
                    return ((ISimpleAccess)ident).SimAccModifier;
            }
            return SimpleAccessModifier.Zero;
        }

        /// <summary>
        /// Get operand range from ident range and access type.
        /// Only for SimpleAccess, GlobalAccess, TypeOperand, Constant or Address.
        /// </summary>
        /// <param name="ident">Ident</param>
        /// <returns>OperandRange</returns>
        [Pa_Internal, Pa_Pure]
        public static OperandRange GetOperandRangeFromIdent(IIdent ident)
        {
            // Derives the range by ident kind. A simple access uses its own Range. A global access
            // maps Global, Static and Retain areas to DB, Static and Retain. A type operand maps
            // its block class. A constant that is not an address is Immediate, and so is an
            // address typed ANY or NONE. Every other case, including unmapped areas and block
            // classes, stays Empty.
            OperandRange operandRange = OperandRange.Empty;
            if (ident is ISimpleAccess)
            {
                operandRange = ((ISimpleAccess)ident).Range;
            }
            else
            {
                if (ident is IGlobalAccess)
                {
                    switch (((IGlobalAccess)ident).AccessedArea)
                    {
                        case ParameterArea.Global:
                            operandRange = OperandRange.DB;
                            break;
                        case ParameterArea.Static:
                            operandRange = OperandRange.Static;
                            break;
                        case ParameterArea.Retain:
                            operandRange = OperandRange.Retain;
                            break;
                        default:
                            // leave the operandRange unchanged, as before
                            break;
                    }
                }
                else
                {
                    if (ident is ITypeOperand)
                    {
                        BlockClass blockClass = ((ITypeOperand)ident).BlockType;
                        switch (blockClass)
                        {
                            case BlockClass.DB:
                            case BlockClass.SDB:
                            case BlockClass.UDTTYPE:
                                operandRange = OperandRange.DB;
                                break;

                            case BlockClass.FB:
                            case BlockClass.SFB:
                            case BlockClass.BlockTypeUdtFc:
                                operandRange = OperandRange.DynObject;
                                break;

                            case BlockClass.DBI:
                            case BlockClass.IDB:
                                operandRange = OperandRange.DI;
                                break;
                        }
                    }
                    else
                    {
                        if (ident is IConstant && !(ident is IAddress))
                        {
                            operandRange = OperandRange.Immediate;
                        }
                        else
                        {
                            if (ident is IAddress)
                            {
                                TypeClass operandType = ((IAddress)ident).Type.TypeClass;
                                if (operandType == TypeClass.ANY || operandType == TypeClass.NONE)
                                {
                                    operandRange = OperandRange.Immediate;
                                }
                            }
                        }
                    }
                }
            }

            return operandRange;
        }

        /// <summary>
        /// Returns the CheckTypeExceptionRule for the type given.
        /// </summary>
        /// <param name="type">type name</param>
        /// <returns>ExceptionRule</returns>
        [Pa_Internal, Pa_Pure]
        public static CheckTypeExceptionRule GetCheckExceptionRuleFromType(TypeClass type)
        {
            // STRUCT, FB and FB_TYPE give UserType, ARRAY gives StructureInOut, VARIANT gives
            // FunctionBlock, and every other type gives None.
            CheckTypeExceptionRule rule = CheckTypeExceptionRule.None;
            if (IsUserType(type))
            {
                rule = CheckTypeExceptionRule.UserType;
            }
            else if (type == TypeClass.ARRAY)
            {
                rule = CheckTypeExceptionRule.StructureInOut;
            }
            else if (type == TypeClass.VARIANT)
            {
                rule = CheckTypeExceptionRule.FunctionBlock;
            }
            return rule;
        }

        /// <summary>
        /// The LAD and FBD variants listed, drive, PLC and F variants included, count as graphical
        /// languages. A null compile unit gives false.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsCompileUnitOfLanguageFBDLAD(ICompileUnit compileUnit)
        {
            if (compileUnit != null)
            {
                switch (compileUnit.ProgrammingLanguage)
                {
                    case ProgrammingLanguage.LAD:
                    case ProgrammingLanguage.FBD:
                    case ProgrammingLanguage.LAD_DRIVE:
                    case ProgrammingLanguage.FBD_DRIVE:
                    case ProgrammingLanguage.LAD_PLC:
                    case ProgrammingLanguage.FBD_PLC:
                    case ProgrammingLanguage.F_LAD:
                    case ProgrammingLanguage.F_FBD:
                        return true;

                }
            }
            return false;
        }

        /// <summary>
        /// True only for compile units whose language is BRIVOBEX. A null unit gives false.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsCompileUnitOfLanguageBRIVOBEX(ICompileUnit compileUnit)
        {
            if (compileUnit != null)
            {
                if (compileUnit.ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if the target PLC (CodeBlock) supports the passed language level.
        /// </summary>
        /// <param name="codeBlock"></param>
        /// <param name="expectedLanguageLevel"></param>
        /// <returns></returns>
        [Pa_Internal, Pa_Pure]
        public static bool CheckLanguageLevel(IIECPLObject codeBlock, PlcLanguageLevel expectedLanguageLevel)
        {
            // Three conditions must hold: a valid core object, no InvalidVersion bit in the
            // feature-set error, and a feature set whose target language level is at least the
            // expected one. Otherwise the result is false. A null codeBlock throws
            // NullReferenceException.
            if (codeBlock.CoreObject.IsValidObject())
            {
                IFeatureSetProvider featureSetProvider = codeBlock.PLC.FeatureSetProvider;

                // This call never throws an exception, error situations are covered via the FeatureSetError property
                if ((featureSetProvider.GetFeatureSetError() & FeatureSetError.InvalidVersion) > 0)
                {
                    // verification failed
                    return false;
                }

                IInternalFeatureSet plcFeatureSet = featureSetProvider.GetFeatureSet<IInternalFeatureSet>();
                if (plcFeatureSet != null)
                {
                    if (plcFeatureSet.GetTargetLanguageLevel() >= expectedLanguageLevel)
                    {
                        // All good, the target plc supports the required language level
                        return true;
                    }
                }
            }

            // Return false as default, as we don't want to see any error messages until we support the
            // target code block correctly.
            return false;
        }

        /// <summary>
        /// True only where DB_ANY on an FBT pin is supported, the ident's type is DB_ANY, and the
        /// ident is an interface, global or simple access.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsIdentVariableOfDBAnyOnFBT(IIdent ident, TypeClass identType, IIECPLObject codeBlock, IIECPLObject pinTypeBlock)
        {
            if (!IsDBAnyOnFBTSupported(codeBlock, pinTypeBlock))
                return false;

            if (identType == TypeClass.DB_ANY)
            {
                if (ident is IInterfaceAccess || ident is IGlobalAccess || ident is ISimpleAccess)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks only the language level, without the pin-block test of the overload below.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsDBAnyOnFBTSupported(IIECPLObject codeBlock)
        {
            return CheckLanguageLevel(codeBlock, PlcLanguageLevel.SetPlcr_v13);
        }

        /// <summary>
        /// A null pin block gives false before the language level is checked. After the level
        /// check, only TA blocks and call-box code blocks accept DB_ANY.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsDBAnyOnFBTSupported(IIECPLObject codeBlock, IIECPLObject pinTypeBlock)
        {
            if (pinTypeBlock == null)
                return false;

            // We have to check here, if the plc applicable.
            if (!CheckLanguageLevel(codeBlock, PlcLanguageLevel.SetPlcr_v13))
                return false;

            // Only call box or TA blocks support DB_ANY on pin
            if (IsBlockTABlock(pinTypeBlock) || IsBlockCallBox(pinTypeBlock as ICodeBlock))
                return true;

            return false;
        }

        /// <summary>
        /// returns TRUE if block is a call box otherwise false
        /// </summary>
        /// <param name="typeBlock"></param>
        /// <returns></returns>
        private static bool IsBlockCallBox(ICodeBlock typeBlock)
        {
            // Compares the highest byte of the software type's Rid with the fixed value in the
            // mask test. The lower 24 bits play no part, and a null block gives false.
            if (typeBlock == null)
                return false;

            return ((typeBlock.SwType.Rid & 0xFF000000u) == 0x93000000u);
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsBlockTABlock(IIECPLObject typeBlock)
        {
            // A block counts as a TA block if its core object is a technological data block or it
            // is an internal FB template.
            if (typeBlock == null)
                return false;

            if (typeBlock.CoreObject.IsTypeOf(TechnologicalDataBlockData.FullName))
                return true;

            if (typeBlock is IInternalFunctionBlockTemplate)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This helper returns the internal member for the given ident.
        /// </summary>
        /// <param name="ident">IIdent</param>
        /// <param name="isPlusTarget">isPlusTarget</param>
        /// <returns>InternalMember</returns>
        [Pa_Internal, Pa_Pure]
        public static IMemberContainer GetInterfaceMember(IIdent ident, bool isPlusTarget, VELVOTROInfo plc)
        {
            // Resolves the interface member behind an ident, which can also be a whole data view.
            // Simple accesses use their member. Without one, an FB-typed access returns the data
            // view of the block named by its type, and any other access searches the data view of
            // the block named by its first base object's type. Other storage uses its member. On
            // plus targets, DB idents of the listed types return the Static section of their data
            // view.
            IMember interfaceMember = null;

            ISimpleAccess simAccess = ident as ISimpleAccess;
            if (simAccess != null)
            {
                interfaceMember = ((ISimaticStorage)simAccess).GetMember();
                // For classic call box pin types we can meet a macro, so we have to take a look at block interface, to get
                // internal member.
                if (interfaceMember == null)
                {
                    if (simAccess.Type.TypeClass == TypeClass.FB || simAccess.Type.TypeClass == TypeClass.FB_TYPE)
                    {
                        // The block is found by the access's type name. The whole data view of the
                        // FB is returned, not a single member. The plc argument is used only in
                        // these fallbacks.
                        IIECPLObject fbBlock = plc.Lookup.FindBlockByName(null, simAccess.Type.Name, BlockClass.Any);
                        if (fbBlock == null)
                        {
                            return null;
                        }

                        return fbBlock.BlockInterface.CreateDataView(ViewElements.External | ViewElements.InOut
                                | ViewElements.Input | ViewElements.Static | ViewElements.Retain);
                    }
                    else if (simAccess.BaseAccessObjects != null && simAccess.BaseAccessObjects.Any())
                    {
                        IIECPLObject dbBlock = plc.Lookup.FindBlockByName(null, simAccess.BaseAccessObjects[0].Type.Name, BlockClass.Any);
                        if (dbBlock != null)
                        {
                            IMemberContainer iDataView = dbBlock.BlockInterface.CreateDataView(ViewElements.External | ViewElements.InOut
                                | ViewElements.Input | ViewElements.Static | ViewElements.Retain);
                            // The search in the DB's view is depth-first and matches the member's
                            // software type name against the access's type name, so it returns
                            // null when no member has that type.
                            return FindMemberInMemberView(iDataView, simAccess.Type.Name);
                        }
                    }

                }
            }
            else if (ident is ISimaticStorage)
            {
                interfaceMember = ((ISimaticStorage)ident).GetMember();
            }
            else if (isPlusTarget && ident is IDBBlock)
            {
                TypeClass dbType = ((IOperand)ident).Type.TypeClass;
                if( dbType == TypeClass.SFB || 
                    dbType == TypeClass.SFB_TYPE || 
                    dbType == TypeClass.BLOCK_DB || 
                    dbType == TypeClass.FB || 
                    dbType == TypeClass.FB_TYPE)
                {
                    var dbIdent = (IDBBlock)ident;
                    IMemberDataView memberDataView = dbIdent.GetMemberDataView();
                    // A disposed data view is not read, so interfaceMember stays null.
                    if (memberDataView != null && memberDataView.IsDisposed == false)
                    {
                        interfaceMember = memberDataView.Children.GetBySection(Section.Static);
                    }
                }
            }
            return interfaceMember;
        }

        /// <summary>
        /// Check if given language is STL or STL_DRIVE
        /// </summary>
        /// <param name="language">input language</param>
        /// <returns></returns>
        [Pa_Internal, Pa_Pure]
        public static bool IsProgrammingLanguageSTL(ProgrammingLanguage language)
        {
            if (language == ProgrammingLanguage.STL || language == ProgrammingLanguage.STL_DRIVE)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if given language is BRIVOBEX
        /// </summary>
        /// <param name="language">input language</param>
        /// <returns></returns>
        [Pa_Internal, Pa_Pure]
        public static bool IsProgrammingLanguageBRIVOBEX(ProgrammingLanguage language)
        {
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Out, InOut and StatOut members are passed by reference. Non-IMember containers and null
        /// give false.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsParameByReferenceTransmitted(IMemberContainer member)
        {
            if (member != null && member is IMember)
            {
                if (((IMember)member).ParameterAccess == ParameterAccess.Out
                    || ((IMember)member).ParameterAccess == ParameterAccess.InOut
                    || ((IMember)member).ParameterAccess == ParameterAccess.StatOut)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only for by-reference members whose type counts as structured, excluding POINTER,
        /// ANY and VARIANT, and only when the ArrayObligatorilyIndexed condition is absent. A null
        /// member gives false at the first test.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool CheckRemanence(IMemberContainer member, IList<DataTypeConditions> dataTypeConditionsList)
        {
            if (!IsParameByReferenceTransmitted(member))
                return false;
                
            if (dataTypeConditionsList != null && dataTypeConditionsList.Contains(DataTypeConditions.ArrayObligatorilyIndexed))
                return false;

            TypeClass type = member.TypeData.OperandType;
            if (IsStructuredType(type))
            {
                //special cases
                switch (type)
                {
                    case TypeClass.POINTER:
                    case TypeClass.ANY:  
                    case TypeClass.VARIANT:
                        return false;
                    default:
                        return true;
                }
            }          
            return false;
        }
        
        /// <summary>
        /// SFB, SFB_TYPE, UDT, UDTTYPE and SDT count as block SDT types. IsTypeMultiSDT below
        /// accepts the same set without SFB.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsTypeBlockSDT(TypeClass ot)
        {
            switch (ot)
            {
                case TypeClass.SFB:
                case TypeClass.SFB_TYPE:
                case TypeClass.UDT:
                case TypeClass.UDTTYPE:
                case TypeClass.SDT:
                    return true;
                default:
                    return false;
            }
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsTypeMultiSDT(TypeClass ot)
        {            
            if (ot == TypeClass.SFB_TYPE || ot == TypeClass.UDT || ot == TypeClass.UDTTYPE || ot == TypeClass.SDT)
            {
                return true;
            }
                    
            return false;
        }

        /// <summary>
        /// Only a container whose parent is a member data view is checked, and it is a DB when its
        /// view's block object is an IDataBlock.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsBlockDB(IMemberContainer pinNavItem)
        {
            if (!(pinNavItem?.Parent is IMemberDataView))
            {
                return false;
            }

            return IsBlockDB(pinNavItem.MemberView);
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsBlockDB(IMemberView memberDataView)
        {
            return memberDataView?.BlockBL is IDataBlock;
        }

        /// <summary>
        /// Get an external FBT object for a Type Safe UDT pin type.
        /// </summary>
        /// <param name="genericInterface"></param>
        /// <param name="swType"></param>
        /// <returns></returns>
        [Pa_Internal, Pa_Pure]
        public static IIECPLObject GetPinExtendedTypeFBT(IInstruction genericInterface, ISplSwType swType)
        {
            // Finds the library FBT for a type-safe UDT pin. The pin Rid gives a block number, and
            // GetFBTCoreObject turns it into "VersionId:Name" or leaves the pin type name. If
            // ParseReference gives no criteria, the raw name is converted to criteria instead. The
            // lookup runs in the PLC library of the instruction's external context, and null is
            // returned when the context, library or entry is missing.
            string findTypeName;
            GetFBTCoreObject(genericInterface, PLCLibraryUtilities.RidToBlockNumber(swType.Rid), swType.Name, out findTypeName);

            // GetFBTCoreObject returns FBT as VersionId:FBT_NAME
            LookupCriteria criteria = (LookupCriteria)LibBlockRef.ParseReference(findTypeName);
            var plc = genericInterface.IdentManager.ExternalContext.ContextBL;

            var lookupInLibrary = plc?.PLC.PlcLibrary?.LookupInLibrary(criteria ?? (LookupCriteria)findTypeName, null);
            return lookupInLibrary?.ConcretePart;
        }

        [Pa_Internal, Pa_Pure]
        public static string GetIdentDisplay(IIdent ident, string identDisplayOverwrite)
        {
            // A non-empty override text replaces the ident's own display text.
            if (!string.IsNullOrEmpty(identDisplayOverwrite))
            {
                return identDisplayOverwrite;
            }
            else
            {
                return ident.Display();
            }
        }

        /// <summary>
        /// Checks if an ident with an access modifier is allowed as parameter.
        /// </summary>
        /// <param name="uid">uid</param>
        /// <param name="ident">ident</param>
        /// <param name="identDisplayOverwrite">This parameter is needed for the "nameAndValue" param (Do NOT remove).</param>
        /// <param name="gateException">gateException</param>
        /// <param name="dataTypeConditionsList">dataTypeConditionsList</param>
        /// <param name="errorInfo">errorInfo</param>
        /// <returns>true if modifier is allowed</returns>
        [Pa_Internal, Pa_Pure]
        public static bool IsModifierAllowed(
            int uid, 
            IIdent ident,
            string identDisplayOverwrite,
            GateCheckExceptionRule gateException,
            IList<DataTypeConditions> dataTypeConditionsList,
            out ErrorInfo errorInfo)
        {
            // Checks, in order: non-storage and accesses without a modifier are allowed. The two
            // IO rules refuse with NAVI_WRITE_ACCESS_DENIED, naming the modifier and the display
            // text. A null condition list allows the access. AwNotAllowed and then WriteProtection
            // refuse with their own errors. The first refusal found is the one reported.
            errorInfo = new ErrorInfo();

            if (!(ident is ISimaticStorage))
            {
                return true;
            }

            if (((ISimaticStorage)ident).AccessModifier == AccessModifier.Empty)
            {
                return true;
            }
            
            if (gateException == GateCheckExceptionRule.IORuleForTaSyntaxRule || gateException == GateCheckExceptionRule.IORulesForCheckedRead)
            {
                errorInfo = new ErrorInfo(uid, BlockLogicError.NAVI_WRITE_ACCESS_DENIED, ((ISimaticStorage)ident).AccessModifier.ToString(), GetIdentDisplay(ident, identDisplayOverwrite));
                return false;
            }

            if (dataTypeConditionsList == null)
            {
                return true;
            }

            if (dataTypeConditionsList.Contains(DataTypeConditions.AwNotAllowed))
            {
                errorInfo = new ErrorInfo(uid, BlockLogicError.PLCS_WRITE_NOT_ALLOWED);
                return false;
            }

            // Check write protection
            if (dataTypeConditionsList.Contains(DataTypeConditions.WriteProtection))
            {
                errorInfo = new ErrorInfo(uid, BlockLogicError.IDENT_IN_BLOCK_WRITE_PROTECTED);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A reference operand is always a reference access. A REF_TO-typed ident is one only while
        /// it is not dereferenced, so a reference variable counts but the same variable with one
        /// dereference does not. A null ident gives false.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        public static bool IsRefToAccess(IIdent ident)
        {
            if (ident == null)
                return false;

            var m3Ref = ident as IReferenceOperand;
            if (m3Ref != null)
                return true;

            TypeClass ot = TypeFromIdent(ident);
            if (ot == TypeClass.REF_TO && InDereferencedAccess(ident) == 0)
            {
                return true;
            }

            return false;
        }


        [Pa_Internal, Pa_Pure]
        public static bool IsRefToMember(IMemberContainer member)
        {
            if (member == null)
                return false;

            ITypeData typeData = member.TypeData;
            if (typeData.IsReference)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// (Symbolic) accesses of this type will only be understood by the block if the actual block instance type 
        /// is known. E.g. if you provide a TIMER or COUNTER, then you need to have these types on the destination.
        /// The datatype CLASS is also treated as a type instance data. 
        /// </summary>
        /// <returns>returns true, if the ident type is a type instance type</returns>
        [Pa_Internal, Pa_Pure]
        public static bool IsTypeInstanceType(ISplSwType type)
        {
            // Timer and counter classes qualify through TypeSystemUtilities, and FB, SFB and class
            // classes through the switch. Every other class gives false.
            if (TypeSystemUtilities.IsTimerOrCounter(type.TypeClass))
            {
                return true;
            }

            switch (type.TypeClass)
            {                
                case TypeClass.FB_INSTANCE:
                case TypeClass.BLOCK_FB:
                case TypeClass.BLOCK_SFB:
                case TypeClass.FB:
                case TypeClass.SFB:
                case TypeClass.CLASS_REF_ANY:
                case TypeClass.FB_TYPE:
                case TypeClass.SFB_TYPE:
                case TypeClass.CLASS:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the count of indirections done in the symbolic access.
        /// </summary>
        /// <param name="ident"></param>
        /// <returns>0 if there is no (additional) indirection contained in the access expression.</returns>
        [Pa_Internal, Pa_Pure]
        public static int InDereferencedAccess(IIdent ident)
        {
            // Counts the access objects whose DerefFlagsValue is not None. For example, three
            // objects of which two are dereferenced give 2. Only interface and global accesses are
            // examined, and other idents, or a null AccessObjects array, give 0.
            int result = 0;
            if (!(ident is ISimaticStorage))
            {
                return result;
            }

            IAccessObject[] accessObjects = null;
            if (ident is IInterfaceAccess)
            {
                accessObjects = ((IInterfaceAccess)ident).AccessObjects;
            }
            else if (ident is IGlobalAccess)
            {
                accessObjects = ((IGlobalAccess)ident).AccessObjects;
            }

            if (accessObjects == null)
            {
                return result;
            }

            foreach (var accessObject in accessObjects)
            {
                if (accessObject.DerefFlagsValue != DerefFlags.None)
                {
                    result++;
                }
            }

            return result;
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsTypeRefToType(TypeClass op)
        {            
            // Relies on the declared order of TypeClass: every member from REF_TO_ANY through
            // REF_TO_STRUCT inclusive counts.
            return op >= TypeClass.REF_TO_ANY && op <= TypeClass.REF_TO_STRUCT;
        }

        [Pa_Internal, Pa_Pure]
        public static bool IsReadOnlyAllowed(GateCheckExceptionRule gateException, IList<DataTypeConditions> dataTypeConditionsList)
        {
            // SfbOrUdtIn, DB_DYNAccepted and LabelCheckRule fall through to the same return, so
            // all three allow read-only operands. Any other rule allows them only with the
            // ArrayObligatorilyIndexed condition.
            switch (gateException)
            {
                case GateCheckExceptionRule.SfbOrUdtIn:
                    // system function blocks gets STAT_IN identifier where a STAT_OUT is needed,
                case GateCheckExceptionRule.DB_DYNAccepted:
                case GateCheckExceptionRule.LabelCheckRule:
                    // GOTO label check
                    return true;
            }

            if (dataTypeConditionsList != null && dataTypeConditionsList.Contains(DataTypeConditions.ArrayObligatorilyIndexed))
                return true;

            return false;
        }

        /// <summary>
        /// Returns the cross reference usage and the operation of the ident at the given location.
        /// </summary>
        public static void GetLocationInfo(IIdent ident, int compileUnitId, int uId, out CrossRefAccessKind usage, out int operation)
        {
            // The first location whose UId and NetId match supplies the access kind and operation
            // id. Without a match, the outs are Unknown and -1. A null ident throws
            // ArgumentNullException.
            if (ident == null) { throw new ArgumentNullException("ident"); }

            foreach (var location in ident.Locations)
            {
                if (location.UId == uId && location.NetId == compileUnitId)
                {
                    usage = location.AccessKind;
                    operation = location.OperationId;
                    return;
                }
            }

            usage = CrossRefAccessKind.Unknown;
            operation = -1;
        }

        #region private

        /// <summary>
        /// Get the internal member from an external member.
        /// This may be used to replace certain idents by external idents
        /// in the compiler. The DriveLib Uses actually this concept heavily.
        /// </summary>
        /// <param name="block">External fbt</param>
        /// <returns>Core Object of the Internal Block</returns>
        internal static Siemens.Automation.ObjectFrame.ICoreObject GetDerivedFrom(Siemens.Automation.ObjectFrame.ICoreObject block)
        {
            // Steps from a block's core object to the one it derives from. A DB of an FBT, or a
            // technological DB, follows its GeneratedFromMaster link. If that link is empty, a
            // non-DB returns the core object of its base object from InterfaceModelHelper, and a
            // DB follows its IsGeneratedFrom link. A null block gives null, and ImplementsFBT
            // relies on that to end its walk.
            if (block == null)
            {
                return null;
            }

            // For dbs and TO types: they may be linked to another dbType object = block type
            Siemens.Automation.ObjectFrame.ICoreObject coreBlockType = null;
            if (IsDbOfFbt(block) || block.IsTypeOf(TechnologicalDataBlockData.FullName)) // optimization: reduce the following calls
            {
                coreBlockType = block.GetLinkedObject(Siemens.Welrator.Lang.Model.Blocks.DataBlockData.GeneratedFromMaster); // Only for DBs.
            }

            // The type block is derived from DataBlockData
            var linkedObject = coreBlockType;
            if (coreBlockType == null)
            {
                if (!block.IsTypeOf(DataBlockData.FullName))
                {
                    //if block is not a db then get his ExternalMember
                    return ((FBLink)InterfaceModelHelper.GetBaseObject(IecplUtilities.GetIECPLObject(block)))?.CoreObject;
                }

                linkedObject = block.GetLinkedObject(DataBlockData.IsGeneratedFrom);
            }

            return linkedObject;
        }

        private static bool IsDbOfFbt(ICoreObject dataBlock)
        {
            // The type test comes first, so the data-block attribute set is read only for DBs.
            return dataBlock.IsTypeOf(DataBlockData.FullName) && dataBlock.GetAttributeSet<IGeneralDataBlockSourceData>().Type == Siemens.Welrator.Lang.Model.Blocks.DatablockType.IDBofFBT;
        }

        /// <summary>
        /// Get the version string of the FBT's corresponding LibraryBlock, given the FBT's core object.
        /// </summary>
        /// <param name="fbtCoreObject"></param>
        /// <returns>String representing the fbt's version: the original library entry without its leading version part,
        ///          prefixed with a space</returns>
        private static string GetVersionStringFromFBTCoreObject(ICoreObject fbtCoreObject)
        {
            // An FB template is used as it is, and any other object is first mapped through
            // GetDerivedFrom. Its IsDerivedFrom link must lead to a library type, whose
            // OriginalLibrary text is cut after its first ':' and prefixed with a space. For
            // example, "A:B" gives " B". Without a ':', IndexOf gives -1, so the whole text is
            // kept with the space in front.
            Siemens.Automation.ObjectFrame.ICoreObject TRef = fbtCoreObject.IsTypeOf(FunctionBlockTemplateData.FullName) ?
                                                              fbtCoreObject : GetDerivedFrom(fbtCoreObject);
            if (TRef == null)
            {
                return string.Empty;
            }

            fbtCoreObject = TRef.GetLinkedObject(Siemens.Automation.ObjectFrame.CoreObject.IsDerivedFrom);
            if (fbtCoreObject != null && fbtCoreObject.IsTypeOf(IECPLLibraryTypeData.FullName))
            {
                ICoreLibObjectAttributes coreLibAttributes = fbtCoreObject.GetAttributeSet<ICoreLibObjectAttributes>();

                // IMPORTANT ! We may only use OriginalLibrary here
                string typeBlockWithLibraryVersionGuid = coreLibAttributes.OriginalLibrary;

                // Skipping to ':' and incrementing past ':' in string
                // Removing version info part of the string 
                // original string  "DT_2:0101020800000002:FB 1.V1.4;TI_PLC;"
                int versionIndexPosition = typeBlockWithLibraryVersionGuid.IndexOf(":");

                //remove the version and replace with a space
                if (versionIndexPosition + 1 < typeBlockWithLibraryVersionGuid.Length)
                {
                    typeBlockWithLibraryVersionGuid = " " + typeBlockWithLibraryVersionGuid.Substring(versionIndexPosition + 1);
                }

                return typeBlockWithLibraryVersionGuid;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the section of the member passed as argument 
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        [Pa_Internal, Pa_Pure]
        internal static Section GetBaseMemberSection(IMember member)
        {
            // Only the section of the base of an external member counts. Members that are not
            // inside an external member, and null, give Empty.
            IMemberContainer insideExternalMember = member?.InsideExternalMember;
            if (insideExternalMember?.Base != null)
            {
                return insideExternalMember.Base.Section;
            }
            return Section.Empty;
        }

        /// <summary>
        /// Depth-first search that returns the first member whose software type name equals the
        /// requested name, compared case-sensitively, and descends into members that have children.
        /// It gives null for a null view or when nothing matches.
        /// </summary>
        [Pa_Internal, Pa_Pure]
        private static IMember FindMemberInMemberView(IMemberContainer memberView, string findMemberTypeName)
        {
            IMember findedMemberType = null;
            if (memberView != null)
            {
                foreach (IMember member in memberView)
                {
                    var mType = TypeDataUtilities.OperandSoftwareType(member.TypeData);
                    if (mType.Name.Equals(findMemberTypeName))
                    {
                        findedMemberType = member;
                        break;
                    }
                    else if (member.ChildrenCount > 0)
                    {
                        findedMemberType = FindMemberInMemberView(member, findMemberTypeName);
                        if (findedMemberType != null)
                        {
                            break;
                        }
                    }
                }
            }
            return findedMemberType;
        }

        #endregion private

        #endregion
    }
}
