/*
 * Defines an exportable/not-exportable status enum and a service that orders blocks. The service
 * also widens a block list with what those blocks depend on.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource;
using Siemens.Welrator.PlcLanguages.BlockLogic.ParcableCode;
using Siemens.Welrator.PlcLanguages.BlockLogic.ParcableCode.Interface;
using System.Windows.Forms;
using System.Security;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    #region Enums
    internal enum ExportableStatus
    {
        BLOCK_EXPORTABLE,
        BLOCK_NOT_EXPORTABLE,
    }
    #endregion Enums

    internal interface IBlockDependencies
    {
        IList<ICoreObject> SortBlocks(IList<ICoreObject> blockList);

        /// <summary>
        /// Takes a list of blocks and returns a list of core objects for their dependencies.
        /// </summary>
        IList<ICoreObject> GetAllDependencies(IList<ICoreObject> blockList);
    }
}
