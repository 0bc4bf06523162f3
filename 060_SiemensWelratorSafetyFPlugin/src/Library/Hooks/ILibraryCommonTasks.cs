/*
 * Shared library tasks: a check for persisted B-signatures on a block, commands on core objects
 * that return a CommandResult, a factory for a safety subtype switcher, and edits to XML
 * documents.
 */
using System.Xml.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Utilities.Common;

namespace Siemens.Welrator.Safety.FPlugin.Library.Hooks
{
	internal interface ILibraryCommonTasks
	{
		bool ArePersistedBSignaturesAvailable(IOfflineBlockBase block);

		CommandResult ToggleSafetySubtype(ICoreObject coreObject);
		CommandResult AddPrivateCompilerSelector(ICoreObject coreObject);

		ISafetySubtypeSwitcher CreateToggleSafetySubtype (IOfflineBlockBase block, bool safetySubtypeStartEndState);

        /// <summary>
        /// These three XDocument methods return void, so any change they make goes into the
        /// document that is passed in.
        /// </summary>
        void RemoveSafetyComments(XDocument xDocument);
        void SetSafetySubtype(XDocument xDocument);
        void UpdateClientExtensionOfUserImageBlocks(XDocument xDocument);
	}
}
