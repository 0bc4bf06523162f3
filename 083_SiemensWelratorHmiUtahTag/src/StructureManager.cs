using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.Runtime;
using Siemens.Welrator.Hmi.Utah.Common.Stubs;
using Siemens.Welrator.Hmi.Utah.Common.TypeConverters;
using Siemens.Welrator.Hmi.Utah.Common.UtahOctetStreams;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.Extensability;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Provides an instance of IHmiStructureManager.
    /// </summary>
    [UtahManager]
    [UtahLocal]
    [Startup(ProjectTargets.Engineering, StartupAttribute.StartupOptions.PermissionRequired, PermissionCheckerTypeName = "Siemens.Welrator.Hmi.Utah.Common.Services.IStartupCheckService")]
    public class StructureManager : HmiObjectManager, INameServiceSupport, IMigrationDataTypes
    {
        /// <summary>
        /// Standard constructor.
        /// </summary>
        public StructureManager()
            : base(TypeResolver.Structure)
        {
        }

        //--------------------------------------------------------
        // First Level Overrides
        //--------------------------------------------------------
        /// <summary>
        /// Adds folder information to the IFolderInfo.
        /// </summary>
        /// <param name="folderInfo">The IFolderInfo to which the information is added.</param>
        public override void AddFolderInformation(IFolderInfo folderInfo)
        {
            // Project nodes get a single-type folder only under the structure-types folder, since
            // projects have no direct structure folder view.
            if (TypeResolver.IsProject(folderInfo.Id.HmiType))
			    {
				    //Caution: there is no project folder view for Structures
				    if (folderInfo.Id.FolderType == FolderTypes.StructureTypes)
				    {
					    folderInfo.AddFolder(TypeResolver.Structure, 0, FolderTypes.SingleType, GetDefaultFolderName(null), false);
				    }
			    }
            else if (TypeResolver.IsStructure(folderInfo.Id.HmiType))
			{
				if (folderInfo.Id.FolderType == FolderTypes.SingleType)
				{
					folderInfo.AddType(TypeResolver.Structure);
				}
			}
        }

        /// <summary>
        /// Adds the StructureEntry to the allowed ArrayList.
        /// </summary>
        /// <param name="forAllAllowedHmiTypes">The ArrayList to which the StructureEntry type is added.</param>
        /// <returns>A ArrayList of all allowed types.</returns>
        public override ArrayList AddForAllAllowedHmiTypes(ArrayList forAllAllowedHmiTypes)
        {
            // Adds the entry type to the list passed in and returns that same list.
            forAllAllowedHmiTypes.Add(TypeResolver.StructureEntry);
            return forAllAllowedHmiTypes;
        }

        //--------------------------------------------------------
        // Implementation of IMigrationDataTypes
        //--------------------------------------------------------

        /// <summary>
        /// Create the "missing" symbolic data types in the class library for a single driver.
        /// </summary>
        /// <param name="driver">Driver for which the "missing" symbolic data types are to be created.</param>
        public bool CreateDataTypes(string driver)
        {
            bool result = false;
            // Delegates to the data-type manager; false is returned when that manager does not
            // support migration.
            IMigrationDataTypes dataTypeManager = ManagerHost[TypeResolver.DataType] as IMigrationDataTypes;
            if (dataTypeManager != null)
            {
                result = dataTypeManager.CreateDataTypes(driver);
            }
            return result;
        }

        public override IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, CopyOptions options, IDictionary initData, Guid id, ICopier copier)
        {
            IHmiStructure structure = source as IHmiStructure;
            if (structure != null)
            {
                //Structures defined by PLC Sys or by FB must not be copy/pasted/renamed to other structure names.
                if (structure.IsPLCSysDefined || structure.IsSymbolicAccess || structure.IsFunctionBlockDefined)
                {
                    MemberSelector memberSelector = new MemberSelector(
                        new NameFilter(source.Name),
                        new ExcludeFilter(true, true, true), null);

                    // Exclusion flags match the other selectors here; any match rejects the copy
                    // and returns null after logging an error.
                    if (DAHelper.LoadObjects(this, memberSelector, false).Count != 0)
                    {
                        MultiLanguageString tmpMLS = new MultiLanguageString("ExistingSystemStructure_Added", typeof(HmiStructure), source.Name);
                        ErrorService.AddMessage(this, OutputChannels.Details, 0, MessageLevels.Error, tmpMLS, "");
                        return null;
                    }
                }
            }

            // All other structures, and protected ones whose name is free, use the base copy.
            return base.CopyHmiObject(source, parent, name, options, initData, id, copier);
        }
    }
}
