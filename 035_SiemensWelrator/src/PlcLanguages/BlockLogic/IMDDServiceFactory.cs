using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// MDDService factory contract.
    /// </summary>
    [PublicUse]    
    public interface IMDDServiceFactory
    {
        /// <summary>
        /// Creates a specific MDDService instance for the given controller target and used it independent of
        /// the MDDService instance of the global controller target. The creator has to make sure that
        /// the searching for used MDDService will be done via the cookie for the instance.
        /// NOTE: Inside the block package replacements in the form ".Value" will be replaced along with mddService.
        /// </summary>
        /// <param name="controllerTarget">Conntroller target for which to create specifif MDDService</param>
        /// <param name="cookie">Newly created cookie for the new specific mddService</param>
        /// <returns>Specific instance of IMDDService </returns>
        IMDDService CreateSpecificMDDServiceInstance(ICoreObject controllerTarget, out int cookie);

        /// <summary>
        /// Destroys the specific mddService instance, created by CreateSpecificMDDServiceInstance create - method.
        /// NOTE: Inside the block packages respective replacements to the form ".Value" will be taken out.
        /// </summary>
        /// <param name="cookie"></param>
        void UnRegisterSpecificMDDServiceInstance(int cookie);

        /// <summary>
        /// Notifies subscribers that some block in the library changed so we have to update the library MDD
        /// </summary>
        event EventHandler<LibElementDeletedArgs> OnLibElementDeletedEvent;

        /// <summary>
        /// Declared alongside OnLibElementDeletedEvent with the same argument type; subscribe to
        /// the one the raising side actually uses.
        /// </summary>
        event EventHandler<LibElementDeletedArgs> LibElementDeletedEvent;

        /// <summary>
        /// Raised when the controller is exchanged, after which cached MDD data for it may no
        /// longer apply.
        /// </summary>
        event EventHandler<PLCExchangedEventArgs> PLCExchangedEvent;
    }
}
