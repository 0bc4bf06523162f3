using System;

using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
    /// <summary>
    /// Extension that reaches the migration service through the DLC manager of the compile unit's
    /// parent object.
    /// </summary>
    public static class PLCMigrationDlcAccess
    {
        #region VELVOTROMigrationNet GetNewPlcMigrationNet
        /// <summary>
        /// This is a helper method doing the lookup for PLCMigrationDlc get the VELVOTROMigration.
        /// </summary>
        /// <param name="compileUnit"></param>
        /// <returns></returns>
        public static VELVOTROMigrationNet GetNewPlcMigrationNet(this ICompileUnit compileUnit)
        {

            if (compileUnit is null)
                throw new ArgumentNullException(nameof(compileUnit));

            // The compile unit's parent must be an IIECPLObject, and the loaded DLC must implement
            // VELVOTROMigrationDlc. If either is not true, the cast throws InvalidCastException. The
            // true argument is passed unchanged to LoadByDlcId.
            return ((VELVOTROMigrationDlc)((IIECPLObject)compileUnit.Parent).DlcLocater().WorkingContext.DlcManager.LoadByDlcId<IDlc>(DlcIds.Iecpl.BlockLogic.FLDiagram.FLDServiceProviderDlc, true)).GetNewPlcMigrationNet(compileUnit);

        }
        #endregion VELVOTROMigrationNet GetNewPlcMigrationNet
    }
}
