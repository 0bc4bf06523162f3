/*
 * Contract for producing a default name as a multi-language string.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Common.DefaultBlocknameService
{
    internal interface IDefaultName
    {
        MultiLanguageString GetDefaultname();
    }
}
