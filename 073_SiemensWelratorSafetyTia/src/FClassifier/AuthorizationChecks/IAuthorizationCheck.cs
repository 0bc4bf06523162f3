/*
 * Checks a caller block against a callee block, returning a classifier result.
 */
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Tia.FClassifier.AuthorizationChecks
{
	internal interface IAuthorizationCheck
	{
		ClassifierResult Check(IBlock caller, IBlock callee);
	}
}
