/*
 * Declares predicates that classify a core object by folder kind: any folder, or a program,
 * software units, user data type, project common, tag table or master copy folder.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Aml;
using Siemens.Automation.Common.NAS;
using Siemens.Automation.ObjectFrame.EngineeringServices.Meta;
using Siemens.Automation.ObjectFrame.EngineeringServices.Meta.Standard;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal interface IFolderBuilderHelper
    {
        /// <summary>
        /// IsFolder is the general test; the interface does not state whether the specific tests
        /// below exclude one another.
        /// </summary>
        bool IsFolder(ICoreObject coreObject);
        bool IsProgramFolder(ICoreObject coreObject);
        bool IsSoftwareUnitsFolder(ICoreObject coreObject);
        bool IsUserDataTypeFolder(ICoreObject coreObject);
        bool IsProjectCommonFolder(ICoreObject coreObject);
        bool IsTagtableFolder(ICoreObject coreObject);
        bool IsMasterCopyFolder(ICoreObject coreObject);
    }
}
