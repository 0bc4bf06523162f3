/*
 * Answers a general help request with a help topic reference.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IFailsafeGeneralHelpRequest
	{
		HelpTopicReference HandleGeneralHelpRequest();
	}
}
