/*
 * Checks an operation against a domain object or a command and returns a bool. logMessage is
 * optional only in the domain object overload, where it defaults to false.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.Utilities {
    internal interface IUmacCheck {
        /// <summary>
        /// messageText provided by caller
        /// </summary>
        MultiLanguageString LogTitleString { get; set; }
        bool CheckOperationWithDomainObject (object domainObject, bool logMessage = false);
        bool CheckOperationWithCommand (ICommand command, bool logMessage);
    }
}
