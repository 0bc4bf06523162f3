/*
 * Creates a name-constraints validator instance.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint
{
	public interface INameConstraintFactory
	{
		INameConstraintsValidator CreateValidatorInstance();
	}
}
