/*
 * Extends the connection rules contract with an Init step that receives another IConnectionRules
 * and an IFLGLogic, so the object can be set up after it is created.
 */
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Safety.Interface.Common.ConnectionRules
{
	internal interface IConnectionRulesInitialization : IConnectionRules
	{
		void Init(IConnectionRules innerConnectionRules, IFLGLogic flgLogic);
	}
}
