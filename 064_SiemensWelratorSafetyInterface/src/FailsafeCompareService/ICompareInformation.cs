/*
 * Holds a comparison's status and its safety and standard detail texts; of these, only the
 * standard text is read-only.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM;

 namespace Siemens.Welrator.Safety.Interface.FailsafeCompareService 
{
    public interface ICompareInformation
    {
        bool Status { get; set; }
        MultiLanguageString SafetyDetailstext { get; set; }
        MultiLanguageString StandardDetailstext { get; }
    }
}
