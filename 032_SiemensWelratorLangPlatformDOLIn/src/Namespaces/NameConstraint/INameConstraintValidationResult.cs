/*
 * Outcome of a name check: the failure kind, its severity and a description.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint
{
	public interface INameConstraintValidationResult
	{
		NameConstraintFailure Failure { get; }
		ErrorEnum ErrorEnum { get; }
		string ErrorDescription { get; }
	}
}
