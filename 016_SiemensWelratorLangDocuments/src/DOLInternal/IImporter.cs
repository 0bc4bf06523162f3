/*
 * Contract for importing a selected file into a target folder, reporting success and the created
 * objects through an out list. Initialize supplies the feedback context, and a separate method
 * handles named value type documents.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Documents.DOLInternal;

[DlcServiceId("Siemens.Simatic.Lang.Documents.DOL.DocumentImporter")]
internal interface IImporter
{
	bool Import(ICoreObject targetFolder, string selectedFilePath, out IList<ICoreObject> importedObjects);

	void Initialize(IFeedbackContext feedbackContext);

	bool ImportNamedValueTypeDocuments(ICoreObject targetFolder, string selectedFilePath, out IList<ICoreObject> importedObjects);
}
