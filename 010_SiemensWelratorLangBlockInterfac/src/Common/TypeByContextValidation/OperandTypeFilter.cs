/*
 * Decides whether a type class may be declared in a block interface section, and removes
 * controller-specific operand types from an MDD cache. IsInvalid first checks a nested-level bit
 * map for FB and STATDB blocks. It then applies per-type rules that read the declaration's
 * features, block type and family. Last, for declarations that are not references, it checks a
 * per-section blacklist picked from s_SectionFilter by the section's integer value. The reference
 * helpers decide where persistent and non-persistent references may appear, and
 * IsTypeAllowedForReference screens the target type of a reference. All state is static, read-only
 * lookup data.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface.Common.TypeByContextValidation
{
    internal static class OperandTypeFilter
    {
        /// <summary>
        /// The seven event type classes; the same seven also appear in the in-out, static, dynamic,
        /// constant and return blacklists.
        /// </summary>
        private static readonly IEnumerable<TypeClass> s_AlarmTypes = new[]
        {
            TypeClass.EVENT_ANY,
            TypeClass.EVENT_ATT,
            TypeClass.EVENT_DETACH,
            TypeClass.EVENT_GEN,
            TypeClass.EVENT_IN,
            TypeClass.EVENT_OUT,
            TypeClass.EVENT_OUTIN,
        };

        private static readonly IEnumerable<TypeClass> s_BlockTypes = new[]
        {
            TypeClass.FB,
            TypeClass.SFB,
        };

        private static readonly IEnumerable<TypeClass> s_MultiFb = new[]
        {
            TypeClass.FB,
            TypeClass.ALLOWEDINBLOCKTYPEINST,
            TypeClass.SFB,
            TypeClass.ALLOWEDINMULTIINSTITF
        };

        /// <summary>
        /// Timer and counter type classes that Filter400, and through it Filter300, take out of the
        /// MDD.
        /// </summary>
        private static readonly IEnumerable<TypeClass> s_IecTypes = new[]
        {
             TypeClass.TMR,
             TypeClass.CTU,
             TypeClass.TP,
             TypeClass.CTRDINT,
             TypeClass.CTUD,
             TypeClass.CTC,
             TypeClass.CTUD_DATE_AND_TIME,
             TypeClass.TON,
             TypeClass.CTD,
             TypeClass.TOF,
        };

        /// <summary>
        /// Blacklist for slot 1 of s_SectionFilter. Besides the timer and counter classes it lists
        /// elementary, string, array and UDT classes, so in that section a non-reference INT with
        /// no earlier rejection reaches this list and is rejected.
        /// </summary>
        private static readonly IEnumerable<TypeClass> s_FilterOutputSection = new[]
        {
            TypeClass.TMR,
            TypeClass.TOF,
            TypeClass.TON,
            TypeClass.TP,
            TypeClass.CTU,
            TypeClass.CTD,
            TypeClass.CTUD,
            TypeClass.CTRDINT,
            TypeClass.CTC,
            TypeClass.CTUD_DATE_AND_TIME,
            TypeClass.ARRAY,
            TypeClass.STRING,
            TypeClass.ALLOWEDINBLOCKTYPEINST,
            TypeClass.ALLOWEDINMULTIINSTITF,
            TypeClass.UDT,
            TypeClass.UDTVIEW,
            TypeClass.BOOL,
            TypeClass.REAL,
            TypeClass.LREAL,
            TypeClass.SINT,
            TypeClass.INT,
            TypeClass.DINT,
            TypeClass.LINT,
            TypeClass.USINT,
            TypeClass.UINT,
            TypeClass.UDINT,
            TypeClass.ULINT,
            TypeClass.DATE_AND_TIME,
            TypeClass.TIME,
            TypeClass.LTIME,
            TypeClass.S5_TIME,
            TypeClass.LTOD,
            TypeClass.LDT,
            TypeClass.DATE,
            TypeClass.TIME_OF_DAY,
            TypeClass.BIT_STRING8,
            TypeClass.BIT_STRING16,
            TypeClass.BIT_STRING32,
            TypeClass.BIT_STRING64,
            TypeClass.LBYTE,
            TypeClass.LWORD,
            TypeClass.BYTE,
            TypeClass.WORD,
            TypeClass.DWORD,
            TypeClass.CHAR,
            TypeClass.S5TIMER,
            TypeClass.WSTRING,
        };
        /// <summary>
        /// Blacklist for slot 3, with the same entries as s_FilterStaticSection: timer and counter
        /// classes, block classes, constants, event classes, ANY and POINTER.
        /// </summary>
        private static readonly IEnumerable<TypeClass> s_FilterInOutSection = new[]
        {
            TypeClass.TMR,
            TypeClass.TOF,
            TypeClass.TON,
            TypeClass.TP,
            TypeClass.CTU,
            TypeClass.CTD,
            TypeClass.CTUD,
            TypeClass.CTRDINT,
            TypeClass.CTC,
            TypeClass.CTUD_DATE_AND_TIME,
            TypeClass.BLOCK_DB,
            TypeClass.BLOCK_DI,
            TypeClass.BLOCK_FB,
            TypeClass.BLOCK_FC,
            TypeClass.BLOCK_OB,
            TypeClass.BLOCK_SDB,
            TypeClass.BLOCK_SFB,
            TypeClass.BLOCK_SFC,
            TypeClass.CONST,
            TypeClass.CONSTANTSTRING,
            TypeClass.EVENT_ANY,
            TypeClass.EVENT_ATT,
            TypeClass.EVENT_DETACH,
            TypeClass.EVENT_GEN,
            TypeClass.EVENT_IN,
            TypeClass.EVENT_OUT,
            TypeClass.EVENT_OUTIN,
            TypeClass.ANY,
            TypeClass.POINTER,
        };

        private static readonly IEnumerable<TypeClass> s_FilterStaticSection = new[]
        {
            TypeClass.TMR,
            TypeClass.TOF,
            TypeClass.TON,
            TypeClass.TP,
            TypeClass.CTU,
            TypeClass.CTD,
            TypeClass.CTUD,
            TypeClass.CTRDINT,
            TypeClass.CTC,
            TypeClass.CTUD_DATE_AND_TIME,
            TypeClass.BLOCK_DB,
            TypeClass.BLOCK_DI,
            TypeClass.BLOCK_FB,
            TypeClass.BLOCK_FC,
            TypeClass.BLOCK_OB,
            TypeClass.BLOCK_SDB,
            TypeClass.BLOCK_SFB,
            TypeClass.BLOCK_SFC,
            TypeClass.CONST,
            TypeClass.CONSTANTSTRING,
            TypeClass.EVENT_ANY,
            TypeClass.EVENT_ATT,
            TypeClass.EVENT_DETACH,
            TypeClass.EVENT_GEN,
            TypeClass.EVENT_IN,
            TypeClass.EVENT_OUT,
            TypeClass.EVENT_OUTIN,
            TypeClass.ANY,
            TypeClass.POINTER,
        };

        /// <summary>
        /// The static blacklist plus DB_WWW; used for slot 9.
        /// </summary>
        private static readonly IEnumerable<TypeClass> s_FilterDynamicSection = new[]
        {
            TypeClass.TMR,
            TypeClass.TOF,
            TypeClass.TON,
            TypeClass.TP,
            TypeClass.CTU,
            TypeClass.CTD,
            TypeClass.CTUD,
            TypeClass.CTRDINT,
            TypeClass.CTC,
            TypeClass.CTUD_DATE_AND_TIME,
            TypeClass.BLOCK_DB,
            TypeClass.BLOCK_DI,
            TypeClass.BLOCK_FB,
            TypeClass.BLOCK_FC,
            TypeClass.BLOCK_OB,
            TypeClass.BLOCK_SDB,
            TypeClass.BLOCK_SFB,
            TypeClass.BLOCK_SFC,
            TypeClass.CONST,
            TypeClass.CONSTANTSTRING,
            TypeClass.EVENT_ANY,
            TypeClass.EVENT_ATT,
            TypeClass.EVENT_DETACH,
            TypeClass.EVENT_GEN,
            TypeClass.EVENT_IN,
            TypeClass.EVENT_OUT,
            TypeClass.EVENT_OUTIN,
            TypeClass.ANY,
            TypeClass.POINTER,
            TypeClass.DB_WWW,
        };

        /// <summary>
        /// Constant-section blacklist; compared with the static one it adds the multi-instance
        /// classes, UDT, UDTVIEW, STRING, ARRAY, VARIANT and DB_WWW.
        /// </summary>
        private static readonly IList<TypeClass> s_FilterConstantSection = new[]
        {
            TypeClass.TMR,
            TypeClass.TOF,
            TypeClass.TON,
            TypeClass.TP,
            TypeClass.CTU,
            TypeClass.CTD,
            TypeClass.CTUD,
            TypeClass.CTRDINT,
            TypeClass.CTC,
            TypeClass.CTUD_DATE_AND_TIME,
            TypeClass.ALLOWEDINBLOCKTYPEINST,
            TypeClass.ALLOWEDINMULTIINSTITF,
            TypeClass.UDT,
            TypeClass.UDTVIEW,
            TypeClass.BLOCK_DB,
            TypeClass.BLOCK_DI,
            TypeClass.BLOCK_FB,
            TypeClass.BLOCK_FC,
            TypeClass.BLOCK_OB,
            TypeClass.BLOCK_SDB,
            TypeClass.BLOCK_SFB,
            TypeClass.BLOCK_SFC,
            TypeClass.CONST,
            TypeClass.CONSTANTSTRING,
            TypeClass.EVENT_ANY,
            TypeClass.EVENT_ATT,
            TypeClass.EVENT_DETACH,
            TypeClass.EVENT_GEN,
            TypeClass.EVENT_IN,
            TypeClass.EVENT_OUT,
            TypeClass.EVENT_OUTIN,
            TypeClass.STRING,
            TypeClass.ARRAY,
            TypeClass.ANY,
            TypeClass.POINTER,
            TypeClass.VARIANT,
            TypeClass.DB_WWW,
        };

        /// <summary>
        /// Like the static blacklist plus ALLOWEDINBLOCKTYPEINST and ALLOWEDINMULTIINSTITF; used
        /// for slot 6.
        /// </summary>
        private static readonly IEnumerable<TypeClass> s_FilterReturnSection = new[]
        {
            TypeClass.TMR,
            TypeClass.TOF,
            TypeClass.TON,
            TypeClass.TP,
            TypeClass.CTU,
            TypeClass.CTD,
            TypeClass.CTUD,
            TypeClass.CTRDINT,
            TypeClass.CTC,
            TypeClass.CTUD_DATE_AND_TIME,
            TypeClass.ALLOWEDINBLOCKTYPEINST,
            TypeClass.ALLOWEDINMULTIINSTITF,
            TypeClass.BLOCK_DB,
            TypeClass.BLOCK_DI,
            TypeClass.BLOCK_FB,
            TypeClass.BLOCK_FC,
            TypeClass.BLOCK_OB,
            TypeClass.BLOCK_SDB,
            TypeClass.BLOCK_SFB,
            TypeClass.BLOCK_SFC,
            TypeClass.CONST,
            TypeClass.CONSTANTSTRING,
            TypeClass.EVENT_ANY,
            TypeClass.EVENT_ATT,
            TypeClass.EVENT_DETACH,
            TypeClass.EVENT_GEN,
            TypeClass.EVENT_IN,
            TypeClass.EVENT_OUT,
            TypeClass.EVENT_OUTIN,
            TypeClass.ANY,
            TypeClass.POINTER,
        };

        /// <summary>
        /// Blacklists indexed by (int)section, so the order of entries is tied to the Section
        /// enum's values. A null slot means no blacklist, and the static filter fills both slot 5
        /// and slot 8. With ten entries, a section value of 10 or more throws
        /// IndexOutOfRangeException in IsInvalid.
        /// </summary>
        private static readonly IEnumerable<TypeClass>[] s_SectionFilter =
        {
            null,
            s_FilterOutputSection,
            null,
            s_FilterInOutSection,
            null,
            s_FilterStaticSection,
            s_FilterReturnSection,
            null,
            s_FilterStaticSection,
            s_FilterDynamicSection,
        };

        /// <summary>
        /// One bit per type class, indexed by its integer value; a set bit makes IsInvalid reject
        /// that type class for FB and STATDB blocks.
        /// </summary>
        private static readonly BitArray s_ForbiddenInNestedLevelMap;

        /// <summary>
        ///  Indicates if variables of given type may declared 
        /// in the specified variable scope and nesting level.
        /// </summary>
        /// <param name="op"> The type class to check it is not allowed or allowed in specified scope and nesting level.</param>
        /// <param name="section">The section in which the type is supposed to be used.</param>
        /// <param name="decl">The type data of composition object. For example <code>ARRAY [1..10] OF INT</code> then composition object is <code>ARRAY</code></param>
        /// <param name="isNested">True indicates that a type is nested in some parent type. For example <code>STRUCT R: ARRAY [1..10] OF INT END_STRUCT </code>then the composition object of the nested type is <code>ARRAY</code></param>
        /// <param name="isRefTo">True indicate that the composition object is of type reference To. <code>VAR REF: REF_TO INT; VAR R:ARRAY[1 .. 2] OF INT; </code> for the above variable declarations, <code>REF</code> refers to <code>INT</code> and <code>R</code> refers to <code>INT</code></param>
        /// <returns>Returns true if the type can't be declared in specified variable scope else returns false if the type can be declared</returns>
        public static bool IsInvalid(TypeClass op, Section section, IDeclaration decl, bool isNested, bool isRefTo)
        {
            var blockType = decl.BlockType;

            // For FB and STATDB blocks the nested-level map is checked before any per-type rule
            // and overrides them all. It is skipped only for reference declarations whose features
            // support persistent reference types.
            if (blockType == BlockClass.FB || blockType == BlockClass.STATDB)
            {
                if (!isRefTo || !decl.Features.SupportsPersistentReferenceTypes)
                {
                    // Simple FB instance nested inside:
                    // FB/STATDB is not allowed here
                    if (IsInvalidInNestedLevel(op))
                        return true;
                }
            }

            // Each case either decides outright or breaks to the section blacklist; type classes
            // with no case go straight to the blacklist.
            switch (op)
            {
                // VOID is valid only as a return type.
                case TypeClass.VOID: // NONE.
                    return !(section == Section.Return);

                case TypeClass.FB:
                case TypeClass.ALLOWEDINBLOCKTYPEINST:
                    // A reference to an FB is valid only where persistent references are allowed;
                    // a plain instance follows the multi-instance and parameter-instance rules.
                    if (isRefTo)
                        return !IsValidMultiInstanceReference(section, decl);
                    return !IsMultiInstanceOrParameterInstanceAllowed(decl, section);

                case TypeClass.SFB:
                case TypeClass.ALLOWEDINMULTIINSTITF:
                    // SFB and ALLOWEDINMULTIINSTITF are rejected in every section.
                    return true;

                case TypeClass.UDT:
                case TypeClass.UDTVIEW:
                    // A UDT is rejected when the block belongs to a unit other than the default
                    // one. With no unit code element or unit, the negation below returns true for
                    // every section except input, so input is the only accepted section.
                    var unit = decl.BlockLogicObject.UnitCodeElement?.Unit;
                    if (unit != null && !unit.IsDefaultUnit)
                    {
                        return true;
                    }
                    return !(section == Section.Input);

                case TypeClass.STRUCT:
                    // STRUCT in the output section is allowed only for SFB blocks; in the constant
                    // section it is forbidden for symbolic-access-only declarations; other
                    // sections fall through to the blacklist.
                    if (section == Section.Output)
                    {
                        return blockType != BlockClass.SFB;
                    }
                    else if (section == Section.Constant)
                    {
                        return decl.SymbolicAccessOnly;
                    }
                    break;

                // BLOCK_FC is rejected in output only for UDT block types, and in constant only
                // for symbolic-access-only declarations. In other sections the blacklist decides,
                // and it lists BLOCK_FC for slots 3, 5, 6, 8 and 9.
                case TypeClass.BLOCK_FC:
                    if (section == Section.Output)
                    {
                        return blockType == BlockClass.UDT;
                    }
                    else if (section == Section.Constant)
                    {
                        return decl.SymbolicAccessOnly;
                    }
                    break;

                // BLOCK_FB and VARIANT are rejected outright only in the output section of UDT
                // block types; otherwise the blacklist decides.
                case TypeClass.BLOCK_FB:
                case TypeClass.VARIANT:
                    if (section == Section.Output && blockType == BlockClass.UDT)
                    {
                        return true;
                    }
                    break;

                case TypeClass.POINTER:
                    // Nested or symbolic-access-only pointers skip these family checks and go
                    // straight to the blacklist. Otherwise a POINTER is rejected, for example, in
                    // the input section of a function block family, while a data block family
                    // rejects it only in in-out.
                    if (isNested || decl.SymbolicAccessOnly)
                        break;
                    var blockTypeFamily = decl.BlockTypeFamily;
                    bool invalid = blockTypeFamily == BlockTypeFamily.FunctionBlock && (section == Section.Input || section == Section.Output || section == Section.InOut);
                    bool invalid2 = blockTypeFamily == BlockTypeFamily.DataBlock && section == Section.InOut;

                    if (invalid || invalid2)
                        return true;

                    break;

                // WSTRING never reaches the blacklist: it is valid exactly where
                // IsReferenceTypeAllowed allows it.
                case TypeClass.WSTRING:
                    return !IsReferenceTypeAllowed(decl, section, isNested);

                // OB_ANY is valid only in organization block family declarations, whatever the
                // section.
                case TypeClass.OB_ANY:
                    return !(decl.BlockTypeFamily == BlockTypeFamily.OrganizationBlock);
            }

            // Reference declarations skip the blacklist, so a reference to a blacklisted class
            // passes unless an earlier check rejected it. Example: TON with isRefTo false in slot
            // 1 of a non-FB block is found in s_FilterOutputSection, and the method returns true.
            if (!isRefTo)
            {
                var filter = s_SectionFilter[(int)section];
                if (filter != null && filter.Contains(op))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gives the same answer as IsPersistentReferenceAllowed.
        /// </summary>
        private static bool IsValidMultiInstanceReference(Section section, IDeclaration decl)
        {
            if (IsPersistentReferenceAllowed(decl, section))
            {
                return true;
            }
            return false;
        }

        public static bool IsReferenceTypeAllowed(IDeclaration decl, Section section, bool isNested)
        {
            // Non-nested, symbolic-access-only declarations with non-persistent reference support
            // may use reference types in the constant section, and SFB blocks may also use them in
            // input, output and return. Every other case falls back to the persistent rule.
            if (!isNested && decl.Features.SupportsNonPersistentReferenceTypes && decl.SymbolicAccessOnly)
            {
                if (section == Section.Constant)
                {
                    return true;
                }
                if (decl.BlockType == BlockClass.SFB)
                {
                    if (section == Section.Input || section == Section.Output || section == Section.Return)
                    {
                        return true;
                    }
                }
            }

            return IsPersistentReferenceAllowed(decl, section);
        }

        private static bool IsPersistentReferenceAllowed(IDeclaration decl, Section section)
        {
            // Needs persistent reference support and either symbolic-only access or a Function
            // block family. Even then only input, output, static, return and temp qualify, so
            // in-out and constant are refused.
            if (decl.Features.SupportsPersistentReferenceTypes &&
                (decl.SymbolicAccessOnly || decl.BlockTypeFamily == BlockTypeFamily.Function))
            {
                return section == Section.Input || section == Section.Output || section == Section.Static
                    || section == Section.Return || section == Section.Temp;
            }

            return false;
        }

        /// <summary>
        /// Validates for a given <see cref="TypeClass"/> and a given <see cref="ITypeData"/> if 
        /// it is allowed as part of a reference declaration.
        /// </summary>
        public static bool IsTypeAllowedForReference(IDeclaration decl, TypeClass type, ITypeDataPrivate td = null)
        {
            // The first group of type classes is never a valid reference target; FB, INTERFACE and
            // REFERENCE depend on feature flags; the rest depend on td.
            switch (type)
            {
                case TypeClass.VOID:
                case TypeClass.ANY:
                case TypeClass.CONST:
                case TypeClass.BLOCK_FB:
                case TypeClass.BLOCK_FC:
                case TypeClass.UDT:
                case TypeClass.UDTVIEW:
                case TypeClass.CONSTANTSTRING:
                case TypeClass.VARIANT:
                case TypeClass.STRUCT:
                    return false;
                case TypeClass.FB:
                    // An FB interface target is accepted with non-persistent FBT reference
                    // support, even when persistent references are not supported.
                    if (td != null
                        && td.Kind == TypeDataKind.FBInterface
                        && decl.Features.SupportsNonPersistentFbtReference
                    )
                    {
                        return true;
                    }
                    return decl.Features.SupportsPersistentReferenceTypes;
                case TypeClass.INTERFACE:
                case TypeClass.REFERENCE:
                    return decl.Features.SupportsPersistentReferenceTypes;

                case TypeClass.ARRAY:
                case TypeClass.POINTER:
                    // Without type data, ARRAY and POINTER are accepted. A fixed-array reference
                    // is accepted only without dynamic dimensions. Any other type data is accepted
                    // only when it has no string length.
                    if (td == null)
                    {
                        return true;
                    }
                    else if (td.IsArray && td.RefTo == RefToKind.REF_TO_FIXED_ARRAY)
                    {
                        return !TypeDataUtilities.ContainsDynamicDimensions(td);
                    }
                    else
                    {
                        return td.StringLength == null;
                    }
                default:
                    // Any other type class is accepted unless its type data contains dynamic
                    // dimensions.
                    return !TypeDataUtilities.ContainsDynamicDimensions(td);
            }
        }

        public static bool IsInvalidInNestedLevel(TypeClass op)
        {
            // The type class's integer value is the bit index; a value at or beyond the map's
            // length throws ArgumentOutOfRangeException.
            return s_ForbiddenInNestedLevelMap[(int)op];
        }

        private static BitArray CreateMap(BitArray source, params IEnumerable<TypeClass>[] filters)
        {
            // Cloning leaves the source map unchanged. A new map has 255 bits, all false, so type
            // class values must stay below 255.
            var map = source == null ? new BitArray(255) : (BitArray)source.Clone();

            // Sets the bit of every type class in every filter, and duplicates across filters are
            // harmless. Example: CreateMap(s_BlockTypes, s_AlarmTypes) sets 2 + 7 = 9 bits.
            foreach (var filter in filters)
                foreach (var op in filter)
                    map[(int)op] = true;

            return map;
        }

        private static BitArray CreateMap(params IEnumerable<TypeClass>[] filters)
        {
            return CreateMap(null, filters);
        }

        /// <summary>
        /// validates if multiinstance is allowed in entities based on block family awareness feature
        /// </summary>
        internal static bool IsMultiInstanceOrParameterInstanceAllowed(IDeclaration decl, Section section)
        {
            // The static section always accepts FB instances; elsewhere only PlusPLC declarations
            // can. For those, the global switch that disables context validation accepts them in
            // every section.
            if (section == Section.Static) return true;

            if (decl.IsPlusPLC)
            {
                if (GlobalContext.DisableBlockInterfaceContextValidation)
                    return true;

                return IsParameterInstanceAllowed(decl, section);
            }

            return false;
        }

        internal static bool IsParameterInstanceAllowed(IDeclaration decl, Section section)
        {
            // In-out accepts parameter instances for every block family; input and output accept
            // them only for function block family declarations.
            if (section == Section.InOut) return true;
            return decl.BlockTypeFamily == BlockTypeFamily.FunctionBlock && (section == Section.Input || section == Section.Output);
        }

        /// <summary>
        /// Removes from the MDD the operand types the controller family does not offer; a family
        /// without a filter of its own keeps them all.
        /// </summary>
        internal static void Filter(PlcScope plcScope, MDDCache mdd)
        {
            switch (plcScope)
            {
                case PlcScope.S7300:
                    Filter300(mdd);
                    break;
                case PlcScope.S7400:
                    Filter400(mdd);
                    break;
                case PlcScope.S71200:
                    Filter1200(mdd);
                    break;
            }
        }

        private static void Filter300(MDDCache mdd)
        {
            // Removes SYMBOLIC_PARAMETER and then applies the S7400 filter too, so S7300 also
            // loses the IEC timer and counter classes.
            mdd.FilterOperandTypes(new TypeClass[] { TypeClass.SYMBOLIC_PARAMETER });
            Filter400(mdd);
        }

        private static void Filter400(MDDCache mdd)
        {
            mdd.FilterOperandTypes(s_IecTypes);
        }

        private static void Filter1200(MDDCache mdd)
        {
            // For S71200 only the BLOCK_FC and BLOCK_FB operand types are removed.
            mdd.FilterOperandTypes(new TypeClass[] { TypeClass.BLOCK_FC, TypeClass.BLOCK_FB });
        }
    }
}
