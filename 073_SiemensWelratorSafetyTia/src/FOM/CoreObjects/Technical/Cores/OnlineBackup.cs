/*
 * Decides whether an online backup of the wrapped core object holds a failsafe program. The caller
 * passes a backup provider on each call. The provider lists the backup's blocks for CoreObject,
 * and each block is tested by IsSdb99 until one matches. The class keeps no state of its own
 * beyond what its base class holds.
 */
using System.Linq;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Runtime.Interfaces;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices.OnlineBackupProvider;
using Siemens.Automation.FrameApplication.Interface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Core.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.Core.Common;
using Siemens.Welrator.Safety.Tia.Core.Common.WaitHandles;
using Siemens.Welrator.Safety.Tia.Core.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Tia.Core.FOM.CoreObjects.Technical.Cores;
using Siemens.Welrator.Safety.Tia.FrameApplication.Dialogs;
using Siemens.Welrator.Safety.Tia.FrameApplication.Dialogs.General;
using Siemens.Welrator.Safety.Tia.Presentation.Common;
using Siemens.Welrator.Safety.Tia.Services.OnlineBackupRestore;
using Siemens.Welrator.Safety.Violations;
using DialogResult = Siemens.Automation.CommonServices.Library.Interfaces.DialogResult;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class OnlineBackup : FailsafeObjectBase, IOnlineBackup
    {
        /// <summary>
        /// Both arguments go straight to the base constructor, and nothing else is set up here.
        /// </summary>
        public OnlineBackup(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory) : base(coreObject, failsafeObjectFactory)
        {
        }

        /// <summary>
        /// A backup holds a failsafe program when its block list, as the provider gives it, has the SDB99.
        /// </summary>
        public bool BackupContainsFailsafeProgram(IOnlineBackupProvider onlineBackupProvider)
        {
            // Any returns false when the provider yields no blocks, so an empty backup counts as
            // having no failsafe program. It stops enumerating at the first match.
            return onlineBackupProvider.GetBackupBlocks(CoreObject).Any(IsSdb99);
        }

        /// <summary>
        /// Checks if the given SDB is SDB99
        /// </summary>
        /// <param name="block">IBackupBlock to be checked</param>
        private bool IsSdb99(IBackupBlock block)
        {
            // Both conditions must hold. For example, a block of type 11 numbered 98 returns
            // false, and so does a block of type 10 numbered 99.
            return (block.BlockType == 11 && block.BlockNumber == 99);
        }
    }
}
