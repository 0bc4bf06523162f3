/*
 * Creates a library type from a set of exported documents and reports the outcome as messages.
 * IsResponsible defers to an import validator built once from the factory.
 * CreateTypeFromDocumentsWithMessages has the support provider import the objects, then passes the
 * first object's core object and the parsed library type info to a type object creator, which
 * builds the type in the target folder. GetTypeCreateTransferResult merges the import result with
 * a final success or failure text.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support;
using Siemens.Automation.CommonServices.Library.Support.Type;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportDocumentValidator;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
	[DlcServiceId("Siemens.Simatic.Lang.Openness.DOL.TypeLibrary.CreateTypeFromDocumentHandler")]
	internal class CreateTypeFromDocumentHandler : LibraryDocumentHandlerBase
	{
		private readonly IDocumentImportSupportProvider m_DocumentImportSupportProvider;
		private readonly IDocumentHandlerFactory m_DocumentHandlerFactory;
		private readonly IImportDocumentValidator m_ImportDocumentValidator;

		public CreateTypeFromDocumentHandler(IDocumentImportSupportProvider documentImportSupportProvider)
		{
			m_DocumentImportSupportProvider = documentImportSupportProvider;
			// The factory is read from the provider, so the validator below and every later
			// creator come from it.
			m_DocumentHandlerFactory = m_DocumentImportSupportProvider.DocumentHandlerFactory;
			m_ImportDocumentValidator = m_DocumentHandlerFactory.CreateImportDocumentValidator();
		}
		public override bool IsResponsible(DirectoryInfo directoryPath, string filename)
		{
			return m_ImportDocumentValidator.CanGetImportSupportedFile(directoryPath, filename);
		}

		public override TypeCreateTransferResult CreateTypeFromDocumentsWithMessages(IBrowsable targetFolder, DirectoryInfo directoryPath, string filename, IBrowsable targetEnvironment, NameObjectCollection additionalParameters)
		{
			ValueTuple<IList<IBrowsable>, LibraryTypeInfo, BaseTransferResult> result = m_DocumentImportSupportProvider.GetImportedObjects(directoryPath, filename,
				targetEnvironment, additionalParameters, m_DocumentHandlerFactory.CreateTypeFromDocumentsValidatorProvider());

			var browsables = result.Item1;
			LibraryTypeInfo libraryTypeInfo = result.Item2;
			var baseTransferResult = result.Item3;

			// Only the first imported object is used; an empty import still yields a result that
			// carries the import messages plus a failure text.
			var firstBrowsable = browsables.FirstOrDefault();
			if (firstBrowsable == null)
			{
				return GetTypeCreateTransferResult(null, baseTransferResult);
			}

			firstBrowsable.TryGetService(out ICoreObject coreObject);

			var typeObjectCreator = m_DocumentHandlerFactory.CreateTypeObjectCreator(libraryTypeInfo, coreObject);
			// The returned bool is not checked; the out value alone decides the outcome, and a
			// null typeObject makes the result Failed.
			typeObjectCreator.TryCreateTypeObjects(targetFolder, out IBrowsable typeObject);
			return GetTypeCreateTransferResult(typeObject, baseTransferResult);
		}

		private TypeCreateTransferResult GetTypeCreateTransferResult(IBrowsable createdType, BaseTransferResult baseTransferResult)
		{
			// Starts as Success with an empty list, so a missing import result still yields a
			// usable object.
			TypeCreateTransferResult createTransferResult = new TypeCreateTransferResult()
			{
				Messages = new List<string>(),
				CreatedType = createdType,
				State = TransferResultState.Success
			};

			if (baseTransferResult != null)
			{
				// The import state replaces Success, and a null created type then forces Failed. A
				// Failed import with a created type therefore stays Failed but still gets the
				// success text.
				createTransferResult.State = baseTransferResult.State;
				var messages = baseTransferResult.Messages;
				if (messages != null)
				{
					createTransferResult.Messages.AddRange(messages);
				}
			}

			var message = createdType == null ? "Openness_FeedBack_TypeCreationFail" : "Openness_FeedBack_TypeCreationSuccess";

			if (createdType == null)
			{
				createTransferResult.State = TransferResultState.Failed;
			}

			// The resource text is resolved in the invariant culture and is always appended last,
			// after the import messages.
			var _messageText = new MultiLanguageString(message, "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic._Implementation.Openness.FeedbackOpenness").ToString(CultureInfo.InvariantCulture);
			createTransferResult.Messages.Add(_messageText);
			return createTransferResult;
		}
	}
}
