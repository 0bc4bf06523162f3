/*
 * Declares the base dependency, which gives callers an IErrorFeedback through a read-only
 * property.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency
{
	internal interface IBaseDependency
	{
		IErrorFeedback ErrorFeedback { get; }
	}
}
