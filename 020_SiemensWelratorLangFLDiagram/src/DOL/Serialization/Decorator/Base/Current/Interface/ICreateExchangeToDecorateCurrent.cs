/*
 * Declares a single Create step that takes no input and returns its outcome as a bool.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.ExchangeViaDecorator;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface
{
	internal interface ICreateExchangeToDecorateCurrent
	{
		bool Create();
	}
}
