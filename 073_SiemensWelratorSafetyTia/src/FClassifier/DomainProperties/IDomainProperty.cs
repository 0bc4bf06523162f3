/*
 * Reads a property value of a subject and reports whether the subject has it.
 */
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
	internal interface IDomainProperty<in T>
	{
		object GetValue(T subject);
		ClassifierResult HasProperty(T subject);
	}
}
