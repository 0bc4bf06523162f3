/*
 * Typed variant of the compare information that exposes both compared objects as TCompare.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM;

 namespace Siemens.Welrator.Safety.Interface.FailsafeCompareService 
{
    public interface ICompareInformation<TCompare> : ICompareInformation
    {
        TCompare LeftObject { get; }
        TCompare RightObject { get; }
		 
    }
}
