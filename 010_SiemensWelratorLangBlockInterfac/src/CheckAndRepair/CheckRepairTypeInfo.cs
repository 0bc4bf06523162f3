using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Compile.OMSp;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency.Facade;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using static Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.ConfiguredTypes;
using OMSPlus = Siemens.Automation.OMSPlus;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair;

internal class CheckRepairTypeInfo
{
    private IMakeInformation MakeInformation { get; set; }
    private IDeclaration Declaration { get; set; }
    private Logger Logger { get; set; }
    private bool TypeInfoValid { get; set; }

    /// <summary>
    /// Returns true when the check is skipped or the stored type infos match; false after any
    /// logged mismatch, duplicate or unreadable binary.
    /// </summary>
    public bool Check(IDeclaration declaration, Logger logger, IMakeInformation makeInformation)
    {
        if (declaration == null)
            throw new ArgumentNullException(nameof(declaration));
        Declaration = declaration;
        Logger = logger;
        MakeInformation = makeInformation;
        TypeInfoValid = true;
        if(!CanCheck())
            return true;
        // A null container means there is no stored type info, and the block counts as valid.
        using(TypeInfoContainer oldTypeInfoContainer = GetStoredTypeInfos())
        {
            if(oldTypeInfoContainer != null)
            {
                var oldTypeInfoRIds = CheckLocalIDs(oldTypeInfoContainer);
                // A null dictionary means duplicate local IDs were found, so the runtime IDs are
                // not compared.
                if(oldTypeInfoRIds != null)
                    CheckRuntimeIDs(oldTypeInfoRIds);
            }
            return TypeInfoValid;
        }
    }
    public void Repair(IDeclaration declaration)
    {
        if (declaration == null)
            throw new ArgumentNullException(nameof(declaration));
        // Update timestamp only on the declaration, to avoid repairing other block in shadow workspace
        declaration.UpdateTimeStamps(Timestamps.OMSpTypeModified);
        IXmlPartRoot rootPart = declaration.RootPart;
        // A constant root part also keeps its own copy of the new timestamp.
        if (rootPart.PartCoreObject.GetCoreAttributes().IsConstant)
            rootPart.VersionData.OMSpTypeModified = declaration.BlockTimestamps.OMSpTypeModified;
        // Definitively some compile is needed. This way conditions can be kept more restrictive
        declaration.BlockLogicObject.CompileState = CompileNeededFor.UnspecifiedForBlock;
        return;
    }

    private void CheckRuntimeIDs(IDictionary<string, uint> typeInfoRIds)
    {
        IMemberStructuralView nominalView = Declaration.CreateStructuralView(ViewElements.Members | ViewElements.TimerCounter);
        foreach(IMember member in nominalView.RecursiveAll<IMember>())
        {
            var typeData = (ITypeDataPrivate)member.TypeData;       // typeData is enough because no runtime id for arrays
            if(!typeData.IsExternalType && !typeData.IsPlainStruct())           // an external type or sys lib type may have been updated in the meantime
                continue;
            uint parentId = GetRuntimeId(member.Parent);
            // Keys use the same "parentRid:lid" form as CheckLocalIDs, so entries from both sides
            // match. For example, parent 12 and local ID 3 give "12:3".
            string key = parentId.ToString() + ":" + member.LocalId.ToString(); // the key must be a string because otherwise a hash code is used for dictionary index and LID and RID would contribute both (e.g. if they are too close)
            // Members missing from the stored type info are not treated as errors.
            if(!typeInfoRIds.TryGetValue(key, out uint oldRId))
            {
                continue;
            }
            if(!typeData.IsLibraryType && typeData.IsExternalType)
                typeData.UpdateBlock(null, null);      // type object may have been changed and runtime ID may be wrong
            uint currentRId = (uint)typeData.GetElementTypeCurrentRId();
            if(oldRId != currentRId)
            {
                TypeInfoValid = false;
                Logger?.LogWrongRidInTypeInfo(member, parentId, oldRId, currentRId);
            }
        }
    }

    private uint GetRuntimeId(IMemberContainer member)
    {
        if (member is IMemberView)     // block or temp view contains unused UDT instances too, so its runtime ID is not valuable
            return (uint)BlockRid(Declaration).RID;  // top level ID is always block
        return (uint)((ITypeDataPrivate)member.TypeData).GetElementTypeCurrentRId();       // typeData is enough because no runtime id for arrays
    }

    private PEDictionary<string, uint> CheckLocalIDs(TypeInfoContainer container)
    {
        bool error = false;
        PEDictionary<string, uint> dict = new PEDictionary<string, uint>();
        List<OMSPlus.Managed.TypeInfo> oldTypeInfos = container.GetTypeInfoList();
        foreach(OMSPlus.Managed.TypeInfo typeInfo in oldTypeInfos)
        {
            // The open type info of a DB derived from a type belongs to the type, so it is not
            // compared here.
            if(IsTypeInfoOfDbOfType(typeInfo))
                continue;
            uint containerRId = typeInfo.RID.RID;
            foreach(Siemens.Welrator.Lang.BlockInterface.IStructureRefBase structRef in typeInfo.GetMembers<Siemens.Welrator.Lang.BlockInterface.IStructureRefBase>())
            {
                uint localId = structRef.Lid;
                uint nestedRId = structRef.RidOfNestedTypeInfo;
                string key = containerRId.ToString() + ":" + localId.ToString();
                // Only the first entry for a key is kept. Any duplicate marks the whole check
                // invalid and stops the runtime ID comparison.
                if(dict.ContainsKey(key))
                    // duplicate local ID in type info does sometimes happen. It must be handled gracefully.
                {
                    Logger?.LogDuplicateLidInTypeInfo(containerRId, localId);
                    error = true;
                    continue;
                }
                dict.Add(key, nestedRId);
            }
        }
        if(error)
        {
            TypeInfoValid = false;
            return null;
        }
        return dict;
    }
    private bool IsTypeInfoOfDbOfType(OMSPlus.Managed.TypeInfo typeInfo)
    {
        return Declaration.BlockType == BlockClass.DataBlock && typeInfo.StuctureType == OMSPlus.Managed.TypeInfoStructureType.OpenTypeInfo;
    }

    private TypeInfoContainer GetStoredTypeInfos()
    {
        var soLoadableBinary = Declaration.BlockLogicObject.LoadableBinary as IPlusLoadableBinary;
        List<byte[]> storedContainers = (soLoadableBinary as IPlusLoadableBinaryBase)?.GetOmspStructData();
        if(storedContainers == null)
            return null;
        try
        {
            return TypeInfoContainer.Create(storedContainers);
        }
        catch(OMSPException)    // unsupported type info format
        {
            Logger?.LogCannotLoadTypeInfoBinaries();
            TypeInfoValid = false;
        }
        return null;
    }
    private bool CanCheck()
    {
        // Instance DBs and classic PLCs have no stored type info to compare.
        if(Declaration.IsInstanceDB || Declaration.IsClassicPLC)
            return false;
        var logicObject = Declaration.BlockLogicObject;
        if(logicObject.Kind != BlockKind.Normal)     // For safety, e.g. KOP takes over many checks from OMS
            return false;
        // A block already waiting for compilation will get new type info, so checking the stored
        // one would give nothing useful.
        if(logicObject.CompileState != CompileNeededFor.None)
            return false;
        if(((IBLBlockInterfaceInternal)Declaration).NeedCompile(true, false))
            return false;
        // Without make information, the remaining compile check is skipped and the block is
        // checked.
        if(MakeInformation == null)     // No action in HeadlessCheckDisallowed mode
            return true;
        if(MakeInformation.TryGetNeedsToBeCompiled(Declaration.CoreObject, out bool needsToBeCompiled) && needsToBeCompiled)
            return false;
        return true;
    }
}
