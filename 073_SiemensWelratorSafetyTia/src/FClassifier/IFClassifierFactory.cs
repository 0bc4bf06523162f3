/*
 * Central factory for classification: it hands out internal classifiers either for a core object
 * or by classifier type, domain properties for idents or for core objects by property id, a CPU
 * classifier, and an authorization check bound to a subject.
 */
using Siemens.Welrator.Safety.Tia.FClassifier.AuthorizationChecks;
using Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.FClassifier
{
	internal interface IFClassifierFactory
	{
		IInternalClassifier GetInternalClassifier(ICoreObject coreObject);
		IInternalClassifier GetInternalClassifier(InternalClassifierType type);

		IDomainProperty<IIdent> GetIdentDomainProperty(string propertyId);
		IDomainProperty<ICoreObject> GetCoreObjectDomainProperty(string propertyId, ICoreObject subject);
		ISafetyCpuClassifier CreateCpuClassifier();
		IAuthorizationCheck CreateAuthorizationCheck(ICoreObject subject);
	}
}
