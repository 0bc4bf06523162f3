using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.CheckRepair;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.CheckRepair;
using Siemens.Welrator.PlcLanguages.CheckRepair;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Consistency and Integrity check and repair main class
    /// </summary>
    internal sealed class CheckRepairBL : DlcBase, IBusinessLogicObjectFactory, ICheckRepairHook, ICoreHook
    {
        #region interface ICheckRepairHook
        /// <summary>
        /// Gets called during check and repair. It create the <see cref="IBusinessLogicObject"/> of the passen <see cref="ICoreObject"/>.
        /// </summary>
        /// <param name="coreObject">The <see cref="ICoreObject"/> to create the business logic object for.</param>
        /// <param name="serviceCookie">A service cookie which was assigned in case the core object service was registered with assign business logic object in the "Repository.plcroot" file.</param>
        /// <returns>The created <see cref="IBusinessLogicObject"/> object or null, if the object should be created by the core itself.</returns>
        IBusinessLogicObject IBusinessLogicObjectFactory.CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            // Returning null leaves creation of the business logic object to the core.
            return null;  // use default creation
        }

        /// <summary>
        /// Perform consistency check.
        /// </summary> 
        /// <param name="objectToCheckRepair">object to be checked and repaired </param>
        /// <param name="repair">Signal to Command if Repair is performed or not</param>
        /// <param name="info">Provides the result of the check</param>
        void ICheckRepairHook.OnCheckRepair(ICoreObject objectToCheckRepair, bool repair, ICheckRepairInfo info)
        {
            if (objectToCheckRepair == null)
            {
                throw new ArgumentNullException("objectToCheckRepair");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Only the check is run here; repair requests do nothing.
            if (!repair)
            {
                CheckRepairBL.CheckObjectFromPESide(WorkingContext.GetCommonService<ICommandProcessor>(), objectToCheckRepair, info);
            }
        }
        #endregion

        /// <summary>
        /// Runs the check as the PE consistency command on the single object; the check info is
        /// passed by name in the arguments so the command can fill in the result.
        /// </summary>
        internal static void CheckObjectFromPESide(ICommandProcessor cmdProcessor, ICoreObject objectToCheck, ICheckRepairInfo info)
        {
            if (cmdProcessor == null)
            {
                throw new ArgumentNullException("cmdProcessor");
            }

            if (objectToCheck == null)
            {
                throw new ArgumentNullException("objectToCheck");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            ICommand command = cmdProcessor.CreateCommand("IECPL.Consistency.PECheckConsistency");

            // The argument name "CheckRepairInfo" must match the name the command reads.
            command.Arguments = new NameObjectCollection { { "CheckRepairInfo", info } };
            command.CommandObjects = new ICoreObject[] { objectToCheck };

            cmdProcessor.Execute(command);
        }
    }
}
