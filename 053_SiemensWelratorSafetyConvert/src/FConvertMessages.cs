/*
 * Builds multilingual message text from a resource id looked up relative to this class's type,
 * with optional text arguments.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Convert
{
	internal static class FConvertMessages
	{
		internal static MultilingualText CreateText(string resourceId, params MultilingualText[] args) => MultilingualTextFactory.CreateResourceBased(resourceId, typeof(FConvertMessages), args);
	}
}
