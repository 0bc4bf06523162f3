/*
 * Declares access to failsafe compilation info, with a flag reporting whether it exists, alongside
 * the info object and its generic attribute set.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IFailsafeCompilationInfoModel
    {
        bool HasFailsafeCompilationInfo { get; }
        IFailsafeCompilationInfo FailsafeCompilationInfo { get; }
        IGenericAttributeSet FailsafeCompilationInfoExpando { get; }
    }
}
