namespace Siemens.Welrator.Lang.Build.DOL.Compiler
{
    using System;
    using System.Linq;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;

    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
    using Siemens.Welrator.Lang.Library.SystemLibrary.DOL;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using VersionCheckResult = Siemens.Welrator.PlcLanguages.BlockLogic.LVSDefines.VersionCheckResult;
    using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
    using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;

    /// <summary>
    /// Class for welrator datablock compiler utilities.
    /// </summary>
    internal static class WelratorDatablockCompilerUtilities
    {
        /// <summary>
        /// Indicates that the DataBlock's and the type's interface are not consistent.
        /// </summary>
        public const int DbTypeInconsistent = 1;
        
        /// <summary>
        /// Update datablock type according to the related type object.
        /// </summary>
        /// <param name="dataBlockBl">DataBlock object.</param>
        /// <param name="updateLibraryType">if true, the DB-Interface will be updated due to the dependent library type</param>
        public static UpdateResult UpdateDatablockType(IDataBlock dataBlockBl, bool updateLibraryType)
        {
            if (dataBlockBl == null)
            {
                throw new ArgumentNullException(nameof(dataBlockBl));
            }

            // SourceObject may be null or inconsistent; it is then replaced by the type resolved
            // from the library info, and if that also fails the interface is simply regenerated
            // from scratch.
            var typeObject = dataBlockBl.SourceObject;
            var dbType = dataBlockBl.DatablockType;
            //Check
            if (dbType.Type == DatablockType.InconsistentType && typeObject != null)
            {
                MessageCellParameters messageParameters = new MessageCellParameters(null, new object[] { "BlockLogic: " + DbTypeInconsistent.ToString() });
                dataBlockBl.FeedbackContext.Log(Logger.Categories.FeedbackBlocklogic, Logger.MessageCodes.BL_INT_ERROR, default(DisplayStrategy), messageParameters);
                return UpdateResult.Error;
            }

            if (typeObject == null || typeObject.Kind == BlockKind.Inconsistent)
            {
                // Only reached when no usable source object exists, so a library copy may now be
                // pulled into the PLC and linked to the DB as a side effect.
                typeObject = ResolveTypeInCaseOfLibraryType(dbType, dataBlockBl);

                if (typeObject == null)
                {
                    return UpdateResult.GenerateInterface;
                }
            }

            //Normally done by DLC for IDBs, but in the libraryType case we might not get here
            //i.e. case where DLC has its own SourceObject, which is different to LibraryTypeSourceObject
            if (!AdaptExtendedBlockTypeForPlusIfNecessary(typeObject,dataBlockBl))
            {
                return UpdateResult.GenerateInterface;
            }

            ICoreObject typeObjectCore = typeObject.CoreObject;
            VELVOTROLibraryServiceInternal libraryService = dataBlockBl.PLC.Services.Get<VELVOTROLibraryServiceInternal>();
            UpdateResult result;
            
            if (updateLibraryType)
            {
                result = CheckElementVersionAndRelinkDB(libraryService, dataBlockBl, ref typeObjectCore);
            }
            else
            {
                result = CheckElementVersion(libraryService, dataBlockBl, typeObjectCore);
            }
            
            // Runs after the version check on purpose, so the type information, know-how
            // protection and folder placement follow the type the DB is linked to after any
            // relink.
            InstanceDBUtil.UpdateDatablockTypeInformations(dataBlockBl,typeBL:null);
            InstanceDBUtil.CopyKnowHowProtection(dataBlockBl, typeObjectCore, dataBlockBl.DatablockType.Type);

            // Only failsafe DBs are moved, and the move is made relative to the current type
            // object.
            if (InternalUtilities.IsFailsafeObject(dataBlockBl.CoreObject))
            {
                InstanceDBUtil.MoveToSystemblocksFolder(typeObjectCore, dataBlockBl.CoreObject);
            }

            return result;
        }

        /// <summary>
        /// Resolves the type in the case of library type.
        /// </summary>
        /// <param name="dbType">Type of the db.</param>
        /// <param name="dataBlockBl">The data block bl.</param>
        private static IIECPLObject ResolveTypeInCaseOfLibraryType(DatablockTypeStructure dbType, IDataBlock dataBlockBl)
        {
            var libraryInfo = dataBlockBl.SourceLibraryInfo;

            // Resolution needs both a type name and library info; without either, null is returned
            // and the caller falls back to regenerating the interface.
            if (!string.IsNullOrEmpty(dbType.OfType.Name) && libraryInfo != null)
            {
                PlcLibElementVersionId libraryElementVersionId = libraryInfo.VersionGuid;
                // ForceProposalUsage and SuppressLeadingZeroCheck are passed unchanged to
                // CopyToPlc; the copy places the library element in the PLC, and its concrete part
                // becomes the new type.
                LookupOption lookupOption = LookupOption.ForceProposalUsage | LookupOption.SuppressLeadingZeroCheck;

                VelvoTroLibElement plcLibraryElement = dataBlockBl.PLC.PlcLibrary.CopyToPlc(libraryElementVersionId, lookupOption);
                
                IIECPLObject libraryTypeBl = plcLibraryElement?.ConcretePart;
                
                if (libraryTypeBl != null)
                {
                    return CheckAndRelinkNewLibraryType(libraryTypeBl, dataBlockBl);
                }
            }

            return null;
        }

        /// <summary>
        /// Links the DB to the given type over whichever relation it already uses: first
        /// IsGeneratedFrom, then GeneratedFromMaster, and otherwise the relation its DatablockType
        /// reports as the source relation. The same type is returned in every case.
        /// </summary>
        private static IIECPLObject CheckAndRelinkNewLibraryType(IIECPLObject libraryType, IDataBlock dataBlockBl)
        {
            RelationId relation = DataBlockData.IsGeneratedFrom;

            var current = dataBlockBl.CoreObject.GetLinkedObject(relation);

            if (current == null)
            {
                relation = DataBlockData.GeneratedFromMaster;
                current = dataBlockBl.CoreObject.GetLinkedObject(relation);
            }
            if (current == null)
            {
                relation = dataBlockBl.DatablockType.Type.GetSourceRelationId();
            }
            else 
            {   //Note: we already have the same type, so do nothing
                if (current == libraryType.CoreObject)
                {
                    return libraryType;
                }
                //Not the same type, we need to relink:
                dataBlockBl.CoreObject.RemoveLink(relation, current);
            }
             dataBlockBl.CoreObject.AddLink(relation, libraryType.CoreObject);

            return libraryType;
        }

        /// <summary>
        /// Checks the version of DB and source. If the versions are not identical, adapt the type to the program and check again. 
        /// If the type is still different, the database is relinked.
        /// </summary>
        /// <param name="libraryService">The library service</param>
        /// <param name="dataBlockBl">The data block business logik object.</param>
        /// <param name="typeObject"> the type object (Code Block or GDBType)</param>
        /// <returns>UpdateResult</returns>
        private static UpdateResult CheckElementVersionAndRelinkDB(VELVOTROLibraryServiceInternal libraryService, IDataBlock dataBlockBl, ref ICoreObject typeObject)
        {
            var typeObjectAttributeSet = typeObject.GetAttributeSet<ICoreTypeObjectAttributes>();
            // A type without a version id or type object id is not a versioned library type, so
            // there is nothing to compare and the interface is regenerated.
            if (typeObjectAttributeSet.VersionId == Guid.Empty || typeObjectAttributeSet.TypeObjectId == Guid.Empty)
            {
                return UpdateResult.GenerateInterface;
            }
            // first try to find a new version of the type object parent
            var retObject = libraryService.AdaptVersionOfDBParent(typeObject, dataBlockBl.ControllerTarget, dataBlockBl.FeedbackContext);
            // A null result from adapting the parent version counts as failure; the caller treats
            // Error as a failed compile.
            if (retObject == null)
            {
                return UpdateResult.Error;
            }

            // then relink the DB if necessary
            RelinkDBInCaseVersionChanged(ref typeObject, retObject, dataBlockBl);
            // The source data is read after the relink, so OriginalPartName comes from the type
            // that may be new; the first version check below, however, still uses the ids read
            // before the relink.
            var dbAttributeSet = typeObject.GetAttributeSet<IGeneralBlockSourceData>();
            var checkVersionResult = libraryService.CheckElementVersion(dataBlockBl.ControllerTarget, typeObjectAttributeSet.TypeObjectId, typeObjectAttributeSet.VersionId, dbAttributeSet.OriginalPartName);
            if (checkVersionResult == VersionCheckResult.DifferentVersion)
            {
                // DifferentVersion on the first check: a DB that is not in the Current change
                // state gets a full regeneration, and one that is Current only gets an interface
                // update.
                if (dataBlockBl.CurrentChangeState != ChangeState.Current)
                {
                    //there is nothing to inform the user about, if the version update fails we should regenerate the interface of the DB
                    return UpdateResult.GenerateInterface;
                }
                else
                {
                    return UpdateResult.UpdateInterface;
                }
            }
            
            
            
            // Attributes are read again because the relink may have replaced typeObject with a
            // different version.
            typeObjectAttributeSet = typeObject.GetAttributeSet<ICoreTypeObjectAttributes>();
            checkVersionResult = libraryService.CheckElementVersion(dataBlockBl.ControllerTarget, typeObjectAttributeSet.TypeObjectId, typeObjectAttributeSet.VersionId, dbAttributeSet.OriginalPartName);
            if (checkVersionResult != VersionCheckResult.Equal)
            {
                string conflictingElement;
                string differentVersion;
                // Only the first conflicting dependent element is reported, and only when the
                // service finds one; the result below is decided either way.
                if (libraryService.GetFirstVersionConflictOfDependantElements(dataBlockBl.ControllerTarget, typeObjectAttributeSet.TypeObjectId, typeObjectAttributeSet.VersionId, out conflictingElement, out differentVersion))
                {
                    object[] args = { conflictingElement, differentVersion };
                    MessageCellParameters messageParameters = new MessageCellParameters(null, args);
                    dataBlockBl.FeedbackContext.Log(Logger.Categories.FeedbackBlocklogic, Logger.MessageCodes.BL_LIBRARYVERSIONCONFLICT_EX, default(DisplayStrategy), messageParameters);
                }

                // if there is still a difference, it could be that the DB could not find the correct version or because the type is not up to date
                // if the DB is not up to date, relinking the DB will not get an error, if there is an other problem the type of the DB will be unknown
                return checkVersionResult == VersionCheckResult.NotFound ? UpdateResult.Error : UpdateResult.UpdateInterface;
            }

            // if the version is already equal to the source version, do not update the interface
            return UpdateResult.GenerateInterface;
        }

        /// <summary>
        /// Check only, with no relinking: any result other than Equal is logged as BL_CHECK_105F
        /// with the author and version of the block the type is derived from, and the compile
        /// fails.
        /// </summary>
        private static UpdateResult CheckElementVersion(VELVOTROLibraryServiceInternal libraryService, IDataBlock dataBlockBl, ICoreObject typeObject)
        {
            var typeObjectAttributeSet = typeObject.GetAttributeSet<ICoreTypeObjectAttributes>();
            if (typeObjectAttributeSet.VersionId == Guid.Empty || typeObjectAttributeSet.TypeObjectId == Guid.Empty)
            {
                return UpdateResult.GenerateInterface;
            }

            var dbAttributeSet = typeObject.GetAttributeSet<IGeneralBlockSourceData>();
            var checkVersionResult = libraryService.CheckElementVersion(dataBlockBl.ControllerTarget, typeObjectAttributeSet.TypeObjectId, typeObjectAttributeSet.VersionId, dbAttributeSet.OriginalPartName);

            if (checkVersionResult != VersionCheckResult.Equal)
            {
                ICoreObject fbcObject = typeObject.GetLinkedObject(CodeBlockData.IsDerivedFrom);
                // Text is built as "<author> V<version>", and the first message argument is left
                // empty.
                string version = PLCLibraryUtilities.GetVersionNo(fbcObject, false, false);
                string author = fbcObject.GetCoreAttributes().Author;
                
                object[] message = { "", author + " V" + version };
                MessageCellParameters messageParameters = new MessageCellParameters(null, message);
                dataBlockBl.FeedbackContext.Log(Logger.Categories.FeedbackBlocklogic, Logger.MessageCodes.BL_CHECK_105F, default(DisplayStrategy), messageParameters);

                return UpdateResult.Error;
            }

            return UpdateResult.GenerateInterface;
        }


        /// <summary>
        /// if the type object has a new version the relink operation is necessary
        /// </summary>
        /// <param name="typeObject">the old type</param>
        /// <param name="retObject">the new type object</param>
        /// <param name="dataBlockBl">the current DB</param>
        private static void RelinkDBInCaseVersionChanged(ref ICoreObject typeObject, ICoreObject retObject, IDataBlock dataBlockBl)
        {
            // A deleted type is replaced by the DB's current IsGeneratedFrom or GeneratedFromMaster
            // link before comparing, so the old link that gets removed is one that still exists.
            if (typeObject.IsDeleted)
            {
                typeObject = dataBlockBl.CoreObject.GetLinkedObject(DataBlockData.IsGeneratedFrom)
                    ?? dataBlockBl.CoreObject.GetLinkedObject(DataBlockData.GeneratedFromMaster);
            }

            if (typeObject != retObject)
            {
                // Code block types are linked over IsGeneratedFrom; every other type is linked
                // over GeneratedFromMaster.
                if (typeObject.IsTypeOf(CodeBlockData.FullName))
                {
                    dataBlockBl.CoreObject.RemoveLink(DataBlockData.IsGeneratedFrom, typeObject);
                    dataBlockBl.CoreObject.AddLink(DataBlockData.IsGeneratedFrom, retObject);
                }
                else
                {
                    dataBlockBl.CoreObject.RemoveLink(DataBlockData.GeneratedFromMaster, typeObject);
                    dataBlockBl.CoreObject.AddLink(DataBlockData.GeneratedFromMaster, retObject);
                }

                typeObject = retObject;
            }
        }

        /// <summary>
        /// Adapts the extended block type (FB, FC, OB) for optimized DB by no(!) means of library types.
        /// </summary>
        /// <param name="typeObject">The project or library source object (FB, FC or GDB=PLC_EbType)</param>
        /// <param name="dataBlockBl">The data block bl.</param>
        private static bool AdaptExtendedBlockTypeForPlusIfNecessary(IIECPLObject typeObject, IDataBlock dataBlockBl)
        {
            // Only PlusCode targets derive a technology from the type; other targets always return
            // true.
            if(dataBlockBl.TargetContext=="PlusCode")
            {
                //Attention: we actually do not want to instantiate an opt DB from 
                //          library itself
                dataBlockBl.Technology = typeObject.GetDBTypeForTypeInstance(false);

                if (dataBlockBl.Technology == DataBlockTechnology.Unknown)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
