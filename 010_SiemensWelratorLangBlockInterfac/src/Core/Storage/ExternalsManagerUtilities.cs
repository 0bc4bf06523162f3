using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Data;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.External;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Blocks.Bde.Mappings;
using Siemens.Welrator.Lang.Blocks.DOLExternal.ModelAggregation;
using Siemens.Welrator.Lang.BlockHandling.Interfaces.ModelAggregation;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Cache;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.BlockLogic.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockLogic.Block.Compiler.Internal.MLFB;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Documents.DocumentService.Internal;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.MC7plus.External.Bde;
using Siemens.Welrator.Lang.NamedValueTypes.Internal;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.ObjectModel.UserTypes.UDT;
using Siemens.Welrator.Lang.ObjectModel.UserTypes.UDT.Extensions;
using Siemens.Welrator.Lang.ObjectModel.Exceptions;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLM.MemberManagement;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ResourceHandling.Internal;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Toolbox.SPL;
using Siemens.Welrator.Lang.Toolbox.SPL.Exceptions;
using Siemens.Welrator.Lang.Toolbox.SPL.IExpressionEvaluatorExtensions;
using Siemens.Welrator.Lang.Toolbox.XmlSerializer;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.TisServer.Transfer;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataModel;
using Siemens.Welrator.PlcLanguages.Infrastructure.Utilities;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.DataModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using RuntimeId = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal static class ExternalsManagerUtilities
    {
        ///<summary>
        ///Iterate the extension parts of this instance manager. 
        ///</summary> 
        public static T IterateExtensionParts<T>(this IExternalTypeInstanceManager epm, ref string storagePath, Func<T, string, bool> predicate, bool checkLibBlocks = true)
            where T : XmlExtensionPart
        {
            string basePath = Utilities.GetPathStringWithoutIndices(storagePath);
            // try to find fitting ext types
            foreach (IExternalType eType in epm.ExternalTypes)
            {
                foreach (Usage current in eType.Usages)
                {
                    string usagePath = current.Path;
                    // A usage matches only when its path is a whole-segment prefix of the
                    // index-free path: the next character must be ':' so "A:B" does not match
                    // "A:BC". The length check also keeps the indexer in range.
                    if (basePath.Length > usagePath.Length && basePath[usagePath.Length] == ':' &&
                        basePath.StartsWith(usagePath))
                    {
                        // The sub path is cut from the original storagePath, so indices inside it
                        // are kept; only the comparison above ignores them.
                        string storagePathPart = GetStorageSubPath(storagePath, usagePath);
                        // The first matching usage decides the result: an unusable sub path ends
                        // the search with null instead of trying other usages.
                        if (storagePathPart.IsEmpty()) return null;

                        var subPart = eType.SubPart;
                        // Without checkLibBlocks a sub part that comes from a library gives no result.
                        T result = subPart == null || !checkLibBlocks && subPart.IsFromLib ? null :
                            subPart.IterateExtensionParts<T>(ref storagePathPart, predicate, true, checkLibBlocks);
                        // storagePath is rewritten to the path relative to the sub part only on
                        // success, so on null the caller still holds the path it passed in.
                        if (result != null) storagePath = storagePathPart;

                        return result;
                    }
                }
            }

            return null;
        }


        private static string GetStorageSubPath(string storagePath, string usagePath)
        {
            string[] usageElements = usagePath.Split(':');
            // Splitting into at most usage-count + 1 pieces keeps every ':' of the remainder in
            // the last piece. Example: usage "a:b" with storage "a:b:c:d" gives ["a", "b", "c:d"]
            // and returns "c:d".
            string[] storageElements = storagePath.Split(new[] { ':' }, usageElements.Length + 1);

            // Fewer pieces mean the storage path has nothing after the usage part, so an empty
            // string tells the caller there is no sub path.
            if (storageElements.Length != usageElements.Length + 1) return string.Empty;
            return storageElements[storageElements.Length - 1];
        }

        /// <summary>
        /// Get the path from a (WatchTable) UId. 
        /// </summary>
        /// <param name="epm">The extTypeMgr instance to search the usage in</param>
        /// <param name="uid">The UId for which the usagePath is</param>
        /// <returns>The path with the given UId, null if not found.</returns>
        public static string GetPathFromXRefUId(this IExternalTypeInstanceManager epm, uint uid)
        {
            foreach (Usage currUsage in epm.Usages.Values)
            {
                // The uid is matched against the hash of the member id, so two members with equal
                // hashes resolve to whichever usage comes first.
                if (currUsage.MemberID.GetHashCode() == uid)
                    return currUsage.Path;
            }
            return null;
        }

        /// <summary>
        /// Get the external type's declaration object.
        /// </summary>
        /// <param name="et">An extType instance</param>
        /// <param name="storageManager">The StorageManager instance of the instanceUDT</param>
        /// <returns>The declaration of the external type.</returns>
        public static IDeclaration GetExternalDeclaration(this IExternalType et, IStorageManager storageManager)
        {
            // The resolved block is cached on the external type; lookup runs only while et.Block
            // is null, and a failed lookup is retried on the next call.
            if (et.Block == null)
            {
                if (et.LibRef == null)
                {
                    // UDT
                    var lookupTable = storageManager.Declaration.PLC.Lookup;
                    var bl = lookupTable.FindBlockByName(null, et.Name, BlockClass.Undefined);
                    // Anything that is not a valid user block is treated as not found, leaving
                    // et.Block null.
                    var block = Utilities.IsValidUserBlock(bl) ? bl : null;
                    et.Block = ((IBusinessLogicObject)block)?.CoreObject;
                }
                else
                {
                    // library block type
                    et.Block = null;
                    var libType = storageManager.GetLibraryTypeResolver().ResolveLibBlock(et.LibRef, true, true);
                    // A resolved library block is accepted only when both version GUID and part
                    // name equal the reference, so a different version of the type stays
                    // unresolved.
                    if (libType != null && libType.LibRef.VersionGuid == et.LibRef.VersionGuid &&
                        libType.LibRef.PartName == et.LibRef.PartName)
                    {
                        et.Block = ((IBusinessLogicObject)libType.Block).CoreObject;
                    }
                }
            }

            var businessBlock = et.Block;
            return businessBlock?.GetDeclaration();
        }


        /// <summary>
        /// Get the GUID which encodes an external type with name, version and origin
        /// </summary>
        /// <param name="root">The root part of the type</param>
        /// <returns>The part type id of the type.</returns>
        public static Guid GetTypeGuid(this XmlPartRoot root)
        {
            return root.PartCoreObject.GetAttributeSet<IInterfaceLibraryData>().PartTypeId;
        }


        // Needed for storing Bodies of instanceUDT/FBT which may have instances which have instances which for example have init data.
        public static List<string> CombineUsagePaths(this IExternalType extType, IList<string> usagePaths)
        {
            // With no outer paths the type's own usage paths are returned unchanged.
            if (usagePaths == null || usagePaths.Count == 0)
                return extType.GetUsagePaths();

            // Every outer path is combined with every usage, giving outer-count × usage-count
            // paths. Example: outer ["x", "y"] and usages ["a"] give ["x:a", "y:a"].
            var combPaths = from usage in extType.Usages
                            from path in usagePaths
                            select path + ":" + usage.Path;

            return combPaths.ToList();
        }

        /// <summary>
        /// Compare two types by name. 
        /// Used when external types are matching in their name.
        /// </summary>
        /// <param name="first">The one external type</param>
        /// <param name="second">The other external type</param>
        /// <returns>True if both types are the same, false otherwise.</returns>
        public static bool HasSameName(this IExternalType first, IExternalType second)
        {
            // Library types compare by part name and project types by name; a library type never
            // equals a project type.
            if (first.LibRef == null)
                return second.LibRef == null && first.Name == second.Name;
            return second.LibRef != null && first.LibRef.PartName == second.LibRef.PartName;
        }

        /// <summary>
        /// Compare if two types have the same version or origin (compiler version).
        /// </summary> 
        public static bool HasSameVersion(this IExternalType first, IExternalType second)
        {
            // Project types compare by origin and library types by version GUID; mixing the two
            // always gives false.
            if (first.LibRef == null)
                return second.LibRef == null && first.Origin == second.Origin;
            return second.LibRef != null && first.LibRef.VersionGuid == second.LibRef.VersionGuid; //Version
        }

        /// <summary>
        /// Get the paths of the usages stored inside an external type instance.
        /// </summary>
        /// <param name="extType">An instance of an external type</param>
        /// <returns>The external type's usage's paths as strings.</returns>
        public static List<string> GetUsagePaths(this IExternalType extType)
        {
            return extType.Usages.Select(usage => usage.Path).ToList();
        }

        /// <summary>
        /// Find a line specified with an id path
        /// </summary>
        public static XmlPartLine FindLine(this IXmlPartRoot root, MemberID memberID)
        {
            var idPath = memberID.IdPathNoClone;
            // The path is walked one id per level from the root; idPath must hold at least one
            // element. A missing member on any level gives null, and the cast fails if the found
            // line is not an XmlPartLine.
            ILine partLine = root.FindMemberById(idPath[0]);

            for (int i = 1; i < idPath.Length && partLine != null; ++i)
                partLine = partLine.ChildrenPart.FindMemberById(idPath[i]);

            return (XmlPartLine)partLine;
        }

        /// <summary>
        /// Returns true, if there is a MULTIFB and isActivated is true in the extTypeMgr
        /// </summary> 
        public static bool IsExtMemActivated(this IExternalTypeInstanceManager epm)
        {
            if (!epm.HasMultiFBs)
                return false;

            // Nested multi-instances are searched depth first, so activated extension memory at
            // any depth counts.
            foreach (var extType in epm.ExternalTypes)
                if (extType.IsMultiFB)
                {
                    var subPart = extType.SubPart;
                    var extMemory = subPart.Data.ExtensionMemory;
                    if (extMemory != null && extMemory.IsActivated)
                        return true;
                    
                    if (IsExtMemActivated(subPart.ExternalTypeInstanceManager))
                        return true;
                }

            return false;
        }

        public static bool IsCurrentVersion(this IXmlPartRoot rootPart)
        {
            var versionRoot = rootPart == null
                ? null
                : rootPart.PartCoreObject.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);

            // A part counts as current only when the version root links to it; a null part is
            // never current.
            return versionRoot != null;
        }

        public static bool Has(this UpdateKind kind, UpdateKind flags)
        {
            // True only when every bit of flags is set; with flags equal to zero this is always
            // true.
            return (kind & flags) == flags;
        }

        public static bool HasAny(this UpdateKind kind, UpdateKind flags)
        {
            // True when at least one bit of flags is set; with flags equal to zero this is always
            // false.
            return (kind & flags) != 0;
        }

        /// <summary>
        /// Removes all usages from LibBlocks that are created during ImportInterface
        /// </summary>
        /// <param name="epm"></param>
        public static void CleanupLibBlocksAfterImport(this IExternalTypeInstanceManager epm)
        {
            foreach (var keyValuePair in epm.Usages.ToList())
            {
                if (keyValuePair.Value.Section != Section.Temp)
                    continue;

                // Only usages in the Temp section are removed.
                epm.RemoveUsage(keyValuePair.Key);
            }
        }

        /// <summary>
        /// Handles the name of the type of a line
        /// </summary>
        /// <returns>
        /// true if the name was checked or updated successfully
        /// false if the name is too long
        /// </returns>
        public static bool UpdateLineTypeName(this IExternalType et, IXmlPartLine line, string externalName, bool namespaceChanged)
        {
            ITypeDataPrivate typeData = line.TypeData;
            // For external type and instance DB references the name sits on the element type, so
            // the check and rename use that instead of the line's own type.
            if (typeData.RefTo == RuntimeId.RefToKind.ExternalType || typeData.RefTo == RuntimeId.RefToKind.InstanceDB)
                typeData = typeData.ElementTypePrivate;

            string internalName = typeData.ElementName.RemoveDoubleQuotes();
            // If the line's referencename is the same as the external interface we don't have to do anything
            if (externalName == internalName && !namespaceChanged)
                return typeData.CheckTypeNameLength();

            // +Rename/or nothing if new type name is too long
            // we don't update the names in lib-blocks
            return et.LibRef != null && 
                   et.LibRef.InstrTypeGuid != Guid.Empty || line.ChangeTypeName(internalName, externalName, et.Block);
        }

        //not noload-friendly, only to be executed by exception event handlers
        internal static CompilerMessage ValidateExternalType(ICoreObject externalType, bool checkingOnly)
        {
            
            var valRes = ValidationResult.UpToDate;

            IDeclaration declaration = externalType.GetDeclaration();
            
            // In check mode the declaration is only asked whether it is up to date; otherwise it
            // is validated, which can also report a recursion.
            if (checkingOnly)
            {
                var informer = declaration.StorageManager.GetConsistencyChecker(true);
                if (informer.IsUpToDate == false)
                {
                    valRes = ValidationResult.OutOfDate;
                }
            }
            else
            {
                valRes = declaration.StorageManager.ValidateDeclaration(true, false);
            }

            switch (valRes)
            {
                // An out-of-date declaration that has offsets is reported as not compiled; without
                // offsets it is reported as missing offsets.
                case ValidationResult.OutOfDate: return declaration.HasOffsets ? 
                    CompilerErrorFactory.CreateNotCompiledError(declaration) : 
                    CompilerErrorFactory.CreateOffsetsMissingError(declaration);
                
                case ValidationResult.RecursionError: return CompilerErrorFactory.CreateTypeError("MsgTypeRecursion", declaration.Name);
                
                default: break;
            }

            // Null means the type is up to date and there is nothing to report.
            return null;
        }
    }
}
