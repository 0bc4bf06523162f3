/*
 * Declares a single Create step with no input that returns its outcome as a bool.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface
{
	internal interface ICreateExchangeToDecorateV14
	{
		bool Create();
	}
}
