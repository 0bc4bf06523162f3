/*
 * Checks the stored structure nesting depth of a block declaration's interface against a depth
 * recomputed from its lines, then logs each mismatch and either repairs it or reports failure.
 * CheckRepair compares the root part, while CalculateStructDepthOverLines recurses into nested
 * struct, section and external-type parts and checks or repairs those sub-parts on the way. A
 * caller-supplied set of already checked root parts is shared across calls so that a root part is
 * not checked twice. During project conversion, UpdateTypeFlags also clears a type flag on visited
 * parts and marks them for saving.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair;

internal class CheckRepairStructDepth
{
    private IDeclaration Declaration { get; }
    private Logger Logger { get; }
    private bool Repair { get; }
    private bool IsProjectConvertActive { get; }
    private bool FromSystemLibrary => Declaration.IsLibraryBlockOrIDB;
    /// <summary>
    /// Starts true and is only ever set to false, never reset, so one failed call leaves it false
    /// for later calls on the same instance.
    /// </summary>
    private bool Result { get; set; }
    public CheckRepairStructDepth(IDeclaration declaration, Logger logger, bool repair, bool isProjectConvertActive)
    {
        if (declaration == null)
            throw new ArgumentNullException(nameof(declaration));
        if (logger == null)
            throw new ArgumentNullException(nameof(logger));
        Declaration = declaration;
        Logger = logger;
        Repair = repair;
        IsProjectConvertActive = isProjectConvertActive;
        Result = true;
    }
    public bool CheckRepair(PEHashSet<ICoreObject> checkedRootParts)
    {
        // Returning true here means "nothing to report", not that the depth was verified.
        if (!CanCheckStructDepth())
            return true;
        IXmlPartRoot rootPart = Declaration.RootPart;
        // The set may be null, in which case every call recomputes and nothing is recorded.
        if (checkedRootParts?.Contains(rootPart.PartCoreObject) == true)
            return true;
        IEnumerable<ILine> lines = EnumerateLines(rootPart);
        ushort actualDepth = CalculateStructDepthOverLines(lines, checkedRootParts);
        ushort invalidDepth = rootPart.PartData.OffsetInfo.StructDepth;
        if (invalidDepth != actualDepth)
        {
            // A stored depth larger than the actual one is only a warning; a stored depth that is
            // too small is an error, e.g. stored 5 with actual 2.
            bool logAsError = actualDepth < invalidDepth;
            // Repair needs the repair switch and a non-system-library block, plus either an active
            // project conversion or an error-level mismatch on an IntegratedDB.
            bool repair = (Repair && !FromSystemLibrary) && (IsProjectConvertActive || (logAsError && Declaration.BlockTypeFamily == BlockTypeFamily.IntegratedDB));
            VELVOTROInfo target = Declaration.BlockLogicObject.PLC;
            // A warning-only mismatch becomes an error once the actual depth reaches 16384 on an
            // ATS target.
            if (!logAsError && !repair && actualDepth >= 16384 && target.Environment == TargetEnvironment.ATS)  // Huge stack needs flag also in runtime environment for S7-1200
                logAsError = true;
            Logger.LogInvalidStructDepth(Declaration.CoreObject, invalidDepth, actualDepth, logAsError, repair);
            if (!repair)
                Result = false;
            else
            {
                // Type flags are updated before the depth is written, so the repaired offset
                // storage sees the cleared flag.
                UpdateTypeFlags(rootPart);
                rootPart.OffsetStorage.RepairStructDepth(actualDepth);
            }
        }
        else
        {
            // Even when the depth matches, a conversion that cleared the flag rewrites the same
            // depth so that the change is stored.
            if (UpdateTypeFlags(rootPart))
                rootPart.OffsetStorage.RepairStructDepth(actualDepth);
        }
        // The root is recorded after the check whether it passed or not.
        checkedRootParts?.Add(rootPart.PartCoreObject);
        return Result;
    }
    private bool CanCheckStructDepth()
    {
        if (Declaration.IsInstanceDB)
            return false;
        if (Declaration.BlockTypeFamily == BlockTypeFamily.ShareDB)
            return false;
        if (!IsProjectConvertActive)
        {
            // Outside conversion, the check also requires existing offsets, no undeclared symbolic
            // member types and offsets derived from type flags.
            if (!Declaration.HasOffsets)     // check structure depth is not possible if offsets are missing and can't be computed because there are undeclared symbolic member types
                return false;
            if (Declaration.Has(InterfaceState.MayHaveUndeclaredSymbolicMemberTypes))
                return false;
            if (!Declaration.RootPart.HasOffsetsByTypeFlags)
                return false;
        }
        if (Declaration.BlockLogicObject is IBlock block && InternalUtilities.IsCodedFailsafeBlock(block))
            return false;
        return true;
    }
    private ushort CalculateStructDepthOverLines(IEnumerable<ILine> lines, PEHashSet<ICoreObject> checkedRootParts)
    {
        // Each line's depth counts itself plus its children, and sections add nothing. For
        // example, a section holding struct A, which holds struct B of scalars, gives B 1+1=2, A
        // 2+1=3 and the section 3.
        ushort maxDepth = 1;
        foreach (var line in lines)
        {
            var childrenpart = line.ChildrenPart;
            // Lines without a children part can't raise the depth above the starting value of 1.
            if (childrenpart == null || Utilities.IsOverlay(line))   // don't consider overlay for calculation (because variables in overlay are more self-containing
                continue;
            // Top-level InOut lines of complex type, and top-level Input/Output lines of
            // system-library blocks that aren't passed by value, are not counted.
            if (line.MemberID.Depth == 1 && (line.Section == Section.InOut && Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataUtilities.IsComplexType(line.TypeData) ||
                FromSystemLibrary && (line.Section == Section.Input || line.Section == Section.Output) && ((XmlPartLine)line).ParameterAccess != ParameterAccess.Value))
                continue;
            // Used as-is unless one of the branches below recomputes it.
            ushort occupiedDepth = childrenpart.StructDepth;
            if (Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataUtilities.IsPlainStruct(line.TypeData))
            {
                occupiedDepth = CalculateStructDepthOverLines(childrenpart.LineCollection, checkedRootParts);
                CheckRepairSubPartStructDepth(occupiedDepth, childrenpart, Repair && !FromSystemLibrary);
            }
            else if (line.IsSection)
            {
                occupiedDepth = CalculateStructDepthOverLines(childrenpart.LineCollection, checkedRootParts);
                // On the else branch FromSystemLibrary is false, so passing Repair matches the
                // plain-struct branch's condition.
                if (FromSystemLibrary || line.Section != Section.StaticVariables || childrenpart.MemberContext.GenerateOffsets1200V3 || childrenpart.StorageRootPart.Has(InterfaceContext.AllowFormalConstant))  // ignore statics only of types with S7_Optimized_Access = false because some instances of these types may exist with S7_Optimized_Access = true
                {
                    if (UpdateTypeFlags(childrenpart))
                        childrenpart.PartData.OffsetInfo = childrenpart.OffsetInfo;
                }
                else
                    CheckRepairSubPartStructDepth(occupiedDepth, childrenpart, Repair && Repair);
            }
            else if (line.Id == 49u)
            {
                occupiedDepth = CalculateStructDepthOverLines(childrenpart.LineCollection, checkedRootParts);
                if (UpdateTypeFlags(childrenpart))
                    childrenpart.PartData.OffsetInfo = childrenpart.OffsetInfo;
            }
            else if (IsProjectConvertActive && !line.TypeData.IsLibraryType)
            {
                // External types are recomputed only during conversion and only for non-library
                // types; otherwise their stored depth is trusted.
                occupiedDepth = CheckRepairExternalDepthDuringConvert(childrenpart, checkedRootParts);
            }
            if (!line.IsSection)
                occupiedDepth++;
            maxDepth = Math.Max(occupiedDepth, maxDepth);
        }
        return maxDepth;
    }
    private void CheckRepairSubPartStructDepth(ushort subPartDepth, IXmlStructuralPartBase subPart, bool repair)
    {
        if (subPartDepth != subPart.StructDepth)
        {
            // A virtual part has no core object of its own, so the log is attached to the
            // declaration.
            ICoreObject object_ = subPart.IsVirtual ? Declaration.CoreObject : subPart.PartCoreObject;
            // Sub-part mismatches are always logged as errors, whichever direction they go.
            Logger.LogInvalidStructDepth(object_, subPart.StructDepth, subPartDepth, true, repair);
            if (!repair)
            {
                Result = false;
            }
            else
            {
                SetStructDepth(subPart, subPartDepth);
            }
        }
        else if (UpdateTypeFlags(subPart))
            subPart.PartData.OffsetInfo = subPart.OffsetInfo;
        return;
    }
    /// <summary>
    /// Already checked roots return their stored depth after syncing OffsetInfo from PartData.
    /// Other roots are recomputed, corrected if their depth differs and then recorded in the set.
    /// </summary>
    private ushort CheckRepairExternalDepthDuringConvert(IXmlStructuralPartBase externalRoot, PEHashSet<ICoreObject> checkedRootParts)
    {
        // Type conversion can happen in an arbitrary order
        // So we can't rely on correct external structure depth being available for external types if target block is converted before it
        if (checkedRootParts?.Contains(externalRoot.PartCoreObject) == true)
        {
            externalRoot.OffsetInfo = externalRoot.PartData.OffsetInfo;
            return externalRoot.StructDepth;
        }
        IEnumerable<ILine> lines = EnumerateLines(externalRoot);
        ushort actualDepth = CalculateStructDepthOverLines(lines, checkedRootParts);
        if (actualDepth != externalRoot.StructDepth)
        {
            SetStructDepth(externalRoot, actualDepth);
        }
        checkedRootParts?.Add(externalRoot.PartCoreObject);
        return actualDepth;
    }
    private void SetStructDepth(IXmlStructuralPartBase subPart, ushort structDepth)
    {
        UpdateTypeFlags(subPart);
        // The depth is set before OffsetInfo is copied into PartData so that the persisted data
        // carries the new value.
        subPart.StructDepth = structDepth;
        subPart.PartData.OffsetInfo = subPart.OffsetInfo;
    }
    /// <summary>
    /// Returns true only during conversion and only when the HasOnlyEmptyPathOrStaticZoneOffsets
    /// flag was set. It then clears bit 0x0200 with the mask and marks non-shadow parts dirty.
    /// </summary>
    private bool UpdateTypeFlags(IXmlStructuralPartBase part)
    {
        if (!IsProjectConvertActive)
            return false;
        if (!(part.TypeFlags.Has(TypeFlags.HasOnlyEmptyPathOrStaticZoneOffsets)))
            return false;
        part.TypeFlags = (TypeFlags)((ushort)part.TypeFlags & 0xFDFF);
        if (!(part.MemberContext is MemberContextShadow))
            ((IXmlPartBase)part).SetDirty(true);
        return true;
    }
    private static IEnumerable<ILine> EnumerateLines(IXmlStructuralPartBase root)
    {
        // Only block parts have sections to filter; other parts yield their lines unchanged.
        return root is XmlBlockPart ? EnumerateSections(root.LineCollection) : root.LineCollection;
    }
    private static IEnumerable<ILine> EnumerateSections(IEnumerable<ILine> sections)
    {
        // Argument and static range-check sections are left out of the depth calculation.
        return sections.Where(section => section.Section != Section.ArgumentRangeCheck && section.Section!= Section.StaticRangeCheckOut);
    }
}
