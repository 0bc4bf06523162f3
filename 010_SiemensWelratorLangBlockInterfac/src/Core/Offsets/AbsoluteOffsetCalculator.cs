/*
 * Computes the absolute bit offset of a member inside its block by walking from the member up
 * through its parents and adding each level's offset. GetOptimizedAbsoluteOffset resolves the
 * realm (retain or volatile) and hands off to GetClassicAbsoluteOffset when the realm resolves to
 * Standard. At each level, CalcArrayElementOffset first tries to treat the member as an array or
 * string element. Otherwise the line's own offset is added, plus multi-instance start offsets from
 * GetMultiFbOffset or static section base offsets. An Empty result means the current context has
 * no offset for the member.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Statement;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Offsets
{
    internal class AbsoluteOffsetCalculator
    {
        /// <summary>
        /// In the context of EXPORT (== GetBlob() == LRECORD_BLOB_EXT-request and fast getter), user wants to get the
        /// NENA offsets that are stored in the OffsetStorage (even if this is semantically wrong).
        /// By this, an IDB can only have offsets in the classic realm (in OB) whereas Volatile/Retain
        /// must be remembered in the InstanceDB.
        /// Whereas during compile, a classic IDB shall not have got classic offsets at all.
        /// </summary>
        public AbsoluteOffsetInfo GetOptimizedAbsoluteOffset(Member member,
            ParameterArea initialRemanence = ParameterArea.Unknown,
            bool forDbBlobGen = false, bool insideSlotVar = false)
        {
            // Captured before the loop because member is reassigned while walking up; the top
            // declaration is needed for the Undefined realm rule, for the FB-parent test and for
            // the final volatile type-coding addition.
            var parentDeclaration = member.Declaration;

            // Default realm for multi-instances when the caller passes no initialRemanence.
            ParameterArea remanence = ParameterArea.VolNotRetain;
            if (member.TypeDataPrivate.IsMultiInstance)
            {
                // Multi-instances get an optimized offset only during DB blob generation; every
                // other caller receives Empty.
                if (!forDbBlobGen)
                    return AbsoluteOffsetInfo.Empty;
                if (TypeDataUtilities.IsFBT(member.TypeDataPrivate))
                {
                    // FBT instances without the MultiInstanceCapability attribute, and base
                    // members, have no offset of their own.
                    if (!IsFbtMultiInstanceCapable(member))
                        return AbsoluteOffsetInfo.Empty;

                    if (member.IsBase)
                        return AbsoluteOffsetInfo.Empty;
                }
                if (initialRemanence != ParameterArea.Unknown)
                    remanence = initialRemanence;
            }
            else
            {
                // An explicit initialRemanence overrides the member's own remanence.
                remanence = (initialRemanence != ParameterArea.Unknown)
                    ? initialRemanence
                    : member.Remanence;

                // Undefined resolves by access mode: symbolic-only declarations use VolNotRetain,
                // all others Standard, which then takes the classic path below.
                if (remanence == ParameterArea.Undefined)
                    remanence = parentDeclaration.SymbolicAccessOnly
                        ? ParameterArea.VolNotRetain
                        : ParameterArea.Standard;
                if (remanence == ParameterArea.Standard)
                {
                    return GetClassicAbsoluteOffset(member, insideSlotVar);
                }
            }

            // Accumulates bits over all levels, starting with the member itself.
            int relative = 0;
            do
            {
                // Taken before this step because member is replaced at the end of the iteration.
                var parentMember = member.ParentPrivate as Member;
                // When the member is an array or string element, only the index offset is added
                // and the walk moves straight to the parent, without the section skip used below.
                if (!CalcArrayElementOffset(member, ref relative, remanence, true))
                {
                    var line = member.GetLine();
                    switch (line.TypeData.Kind)
                    {
                        case TypeDataKind.FB:
                        {
                            // A multi-FB start offset is added only when the line belongs to a
                            // nested parent or to a shared DB; a top-level FB line of the
                            // declaration itself adds nothing.
                            var parent = line.Parent;
                            if (parent != null)
                            {
                                {
                                    // touching a member variable
                                    if (!ReferenceEquals(parent, parentDeclaration) ||
                                        line.Declaration.IsSharedDB)
                                    {
                                        // Outside the MA section the walk stops: the offset
                                        // gathered so far is returned, or Empty during blob
                                        // generation.
                                        if (parent.Section != Section.MA)
                                        {
                                            if (!forDbBlobGen)
                                                return new AbsoluteOffsetInfo(remanence, relative);
                                            return AbsoluteOffsetInfo.Empty;
                                        }

                                        relative += GetMultiFbOffset(line, remanence);
                                    }
                                }
                            }

                            break;
                        }
                        case TypeDataKind.Fbt:
                            // Same section rule as the FB case, but without checking the line's
                            // parent.
                            if (line.Section != Section.MA)
                            {
                                if (!forDbBlobGen)
                                    return new AbsoluteOffsetInfo(remanence, relative);
                                return AbsoluteOffsetInfo.Empty;
                            }

                            relative += GetMultiFbOffset(line, remanence);
                            break;
                        default:
                            {
                                // Ordinary members add their own optimized offset; negative,
                                // slot-encoded values are reduced by GetNormalizedOffset.
                                relative += GetNormalizedOffset(line.OptimizedOffset, member);

                                if (line.IsFirstLevelMemberFB)
                                {
                                    switch (line.Section)
                                    {
                                        case Section.SI:
                                        {
                                            // A complex SI member ends the walk: Empty unless
                                            // inside a slot variable, where the result is relative
                                            // with an Undefined realm.
                                            if (TypeDataUtilities.IsComplexType(line.TypeData))
                                            {
                                                if (!insideSlotVar)
                                                    return AbsoluteOffsetInfo.Empty;
                                                return new AbsoluteOffsetInfo(ParameterArea.Undefined, relative);
                                            }

                                            break;
                                        }

                                        case Section.MA:
                                        {
                                            // MA members add the base offset of the static section
                                            // in their containing part for the current realm.
                                            var section = line.ContainingPart.GetStaticSectionBaseOffset(remanence);

                                            relative += section;

                                            break;
                                        }
                                    }
                                }

                                break;
                            }
                    }

                    // A section member contributes no offset here, so the walk jumps past it to
                    // the section's parent.
                    member = parentMember is SectionMember
                        ? parentMember.ParentPrivate as Member
                        : parentMember;
                }
                else
                {
                    member = parentMember;
                }
            } while (member != null);

            // Non-retained data blocks add the volatile type-coding size in front of the data;
            // e.g. a member at 16 inside a struct at 64 gives 80 plus that size.
            if (parentDeclaration.BlockTypeFamily == BlockTypeFamily.Data && !parentDeclaration.IsDbRetained())
            {
                relative += CalcUtils.GetVolatileTypeCodingSize(parentDeclaration); // IDB's "own" type position
            }

            return new AbsoluteOffsetInfo(remanence, relative);
        }

        /// <summary>
        /// Reads the MultiInstanceCapability attribute from the external block logic of the line's
        /// type; false when the logic or the attribute is absent, and the cast throws if the
        /// attribute is not a bool.
        /// </summary>
        private static bool IsFbtMultiInstanceCapable(IMember member)
        {
            // Fbt call (=UDT with members) can have a instructions list attached. Usually in LAD/FBD.
            // Non-Capable FBT's do not attach this field.

            var line = member.GetLine();
            var typeData = line.TypeData;
            
            var iec = typeData.GetExternalBlockLogic();
            if (iec == null)
                return false;

            var eaa = iec;

            object? classicIec = eaa.GetExpandoBlockAttribute("MultiInstanceCapability");
            if (classicIec == null)
                return false;

            return ((bool)classicIec);
        }

        private static int GetMultiFbOffset(IXmlPartLine line, ParameterArea parameterArea)
        {
            // Multi-FB offsets live only in block or DB storage roots; any other root throws.
            IXmlPartRoot storageRootPart = line.ContainingPart.StorageRootPart;

            if (!(storageRootPart is XmlBlockPart) && !(storageRootPart is XmlDBPart))
                throw new BlockInterfaceException(line.Declaration + ": get MultiFB-offset for normal member " + line);

            int relative;

            Usage usage = storageRootPart.ExternalTypeInstanceManager.GetUsage(line);
            // Only Retain2 and VolNotRetain have usage offsets; other realms, VolRetain included,
            // throw.
            switch (parameterArea)
            {
                case ParameterArea.Retain2:
                    relative = usage.RetainedOffset;
                    break;
                case ParameterArea.VolNotRetain:
                    relative = usage.VolatileOffset;
                    break;
                default:
                    throw new BlockInterfaceException(line.Declaration + ": No offset for " + line + " in realm " +
                                                      parameterArea);
            }

            // Inside a library type the usage offset is returned as is; otherwise the start of the
            // multi-FB area for the realm is added.
            if (line.Context.InsideLibraryType)
                return relative;

            return relative + storageRootPart.OffsetStorage.GetStartOfMultiFB(parameterArea);
        }

        /// <summary>
        /// Doesnt return
        /// - retain relative
        /// - any offset for members that are defined outside this UDT
        /// So after calculation of all rltv offsets, remanence has to be calculated and start-of converted
        /// </summary>
        public AbsoluteOffsetInfo GetClassicAbsoluteOffset(IMemberPrivate member, bool insideSlotVar = false,
            bool forDbBlobGen = false)
        {
            // Multi-instances have no classic offset during blob generation.
            if (forDbBlobGen && member.TypeDataPrivate.IsMultiInstance)
            {
                return AbsoluteOffsetInfo.Empty;
            }

            // Decided once from the starting member's view; it controls the section skip below and
            // how IsSectionOfMultiInstance looks for the instance.
            bool hasSections = (member.MemberViewPrivate).CanShow(ViewElements.Sections);

            int retval = 0;
            // Kept to tell whether the walk has left the starting member.
            var memberIDBase = member.MemberID;
            do
            {
                var parentMember = member.ParentPrivate as Member;
                // Array elements use standard (non-optimized) element sizes.
                if (!CalcArrayElementOffset(member, ref retval, ParameterArea.Standard))
                {
                    var line = member.GetLine();

                    // Stops at a multi-instance outside MA, so the result stays relative to that
                    // instance.
                    if (line.Section != Section.MA && line.TypeData.IsMultiInstance)
                        break;

                    // Inside a slot variable, negative offsets count as 0.
                    int offset = GetNormalizedOffset(line.StandardOffset, member, insideSlotVar);
                    retval += offset;
                    if (line.IsFirstLevelMemberFB)
                    {
                        var parent = line.Parent;

                        if (line.Section == Section.SI && TypeDataUtilities.IsComplexType(line.TypeData))
                        {
                            if (insideSlotVar)
                            {
                                // Reached from a nested member, the SI member's own offset is
                                // taken out again, so the result is relative to its start: nested
                                // 8 plus SI offset 32 returns 8.
                                if (member.MemberID != memberIDBase)
                                {
                                    retval -= offset;
                                }
                                return new AbsoluteOffsetInfo(ParameterArea.Undefined, retval);
                            }

                            if (forDbBlobGen)
                                return AbsoluteOffsetInfo.Empty;
                            // Adds the parent's offset and returns with an Undefined realm, unless
                            // the parent is a section of a multi-instance, in which case the walk
                            // continues.
                            retval += parent.StandardOffset;
                            if (!IsSectionOfMultiInstance(parentMember, hasSections))
                                return new AbsoluteOffsetInfo(ParameterArea.Undefined, retval);
                        }
                        else if (parent != null)
                        {
                            // Inside a slot variable, the parent's offset is added only for MA
                            // parents or sections of multi-instances.
                            if (!insideSlotVar || parent.Section == Section.MA ||
                                IsSectionOfMultiInstance(parentMember, hasSections))
                            {
                                retval += parent.StandardOffset;
                            }
                        }

                        // When sections are shown, the section level is skipped.
                        if (hasSections)
                            parentMember = parentMember.ParentPrivate as Member;
                    }

                    member = parentMember;
                }
                else
                {
                    member = parentMember;
                }
            } while (member != null);

            return new AbsoluteOffsetInfo(ParameterArea.Standard, retval);
        }

        /// <summary>
        /// With sections, the parent must be a section whose own parent is a multi-instance;
        /// without sections, the parent itself must be one.
        /// </summary>
        private static bool IsSectionOfMultiInstance(IMember? parent, bool hasSections)
        {
            if (parent == null)
                return false;

            if (hasSections)
            {
                if (!parent.IsSection)
                    return false;
                var grandparent = parent.Parent as IMember;
                if (grandparent == null)
                    return false;
                return grandparent.TypeData.IsMultiInstance;
            }
            else
            {
                return parent.TypeData.IsMultiInstance;
            }
        }

        private static int GetNormalizedOffset(int offset, IMemberContainerPrivate member,
            bool insideSlotVar = false)
        {
            // int.MinValue marks an undefined offset and throws.
            if (offset == int.MinValue)
                // undefined
                throw new BlockInterfaceException(member.Declaration + "/" + member + ": invalid standard offset");
            if (offset < 0)
            {
                // Negative values are slot-encoded: 0 inside a slot variable, otherwise
                // NormalizeSlot extracts the offset part.
                if (insideSlotVar)
                {
                    return 0;
                }

                OffsetStorage.NormalizeSlot(offset, out _, out offset);
            }

            return offset;
        }

        /// <summary>
        /// Returns true only when it added an element offset from the last index of the member ID;
        /// false leaves relative unchanged.
        /// </summary>
        private static bool CalcArrayElementOffset(IMemberPrivate member, ref int relative,
            ParameterArea parameterArea, bool optimized = false)
        {
            //indices should be empty for unaffected tds
            var indices = member.MemberID.LastIndexNoClone;
            if (indices == null)
                return false; //not an array    

            var typeData = member.ParentPrivate.TypeDataPrivate;

            if (!typeData.IsArray && !typeData.IsAnyString)
                return false; //all fine

            int elementBitSize = (int)typeData.ElementBitSize;
            if (typeData.IsAnyString && !typeData.IsArray)
            {
                // CHAR strings use 8-bit elements, other strings 16-bit; for index 1 with CHAR
                // this adds 8*(1-1+2)=16 bits.
                elementBitSize = typeData.IsType(Lang.Types.DOLExternal.TypeSystem.TypeClass.CHAR)
                    ? 8
                    : 16;

                var index = indices[indices.Length - 1] - 1 + 2;
                relative += elementBitSize*index;
                return true;
            }

            // Element size 0 is computed from the instance or struct size.
            if (elementBitSize == 0)
            {
                // string out of array of struct, AoS, etc.:
                elementBitSize = typeData.Kind == TypeDataKind.Fbt || typeData.OperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.FB_T
                    ? GetSizeForMultiFb(member, parameterArea, optimized)
                    : GetStructSize(member, parameterArea, optimized);
            }
            else if (!optimized)
            {
                // In standard layout BOOL elements count 1 bit, and odd string arrays are rounded
                // up to a word.
                if (typeData.IsByteBool())
                    // special case, BOOL - size is 1 in optimized, 2 in std
                    elementBitSize = 1;
                else if (typeData.IsOddStringArray)
                    elementBitSize =
                        elementBitSize.RoundUpWord();
            }
            else
            {
                // In optimized layout, bit elements of UDTs that are neither library blocks nor
                // IDBs take 8 bits.
                if (elementBitSize == 1)
                    // special case: bit -> 8 bit
                {
                    var section = member.MemberViewPrivate.Declaration;
                    if (!section.IsLibraryBlockOrIDB && section.BlockTypeFamily == BlockTypeFamily.Udt)
                        elementBitSize = 8;
                }
            }

            // E.g. position 3 with 16-bit elements adds 48.
            var pos = typeData.CalcElementPosition(indices);
            var offsetRel = elementBitSize*pos;
            relative += offsetRel;
            return true;
        }

        private static int GetStructSize(IMemberPrivate member, ParameterArea parameterArea,
            bool optimized, bool retainPadding = false)
        {
            // Classic size is rounded to a word; optimized size is padded by PadOptimizedSize,
            // after rounding to 64 for Retain2 when retainPadding is set.
            var declaration = CalcUtils.GetStructInfo(member.GetLine(), out int classicSize, out int nenaSize);
            if (retainPadding && parameterArea == ParameterArea.Retain2)
                nenaSize = TypeDataUtilities.RoundUp64(nenaSize);

            if (!optimized)
            {
                return classicSize.RoundUpWord();
            }

            return CalcUtils.PadOptimizedSize(nenaSize, declaration, member.ParentPrivate.TypeDataPrivate);
        }

        private static int GetSizeForMultiFb(IMemberPrivate member, ParameterArea parameterArea, bool optimized)
        {
            // Non-volatile realms use the struct size with retain padding; volatile uses the child
            // block part's volatile size rounded to 64, and throws when the child part is not a
            // block part.
            if (parameterArea != ParameterArea.VolNotRetain)
                return GetStructSize(member, parameterArea, optimized, true);

            var part = ((member.GetLine()).ChildrenPart as XmlBlockPart);
            if (part != null)
                return part.OverallVolatileBitSize.RoundUp64();

            throw new BlockInterfaceException(member.Name +
                                              " is a MultiInstance, but its Part says sth different ..");
        }
    }
}
