/*
 * Contract reporting the usage kind and relation type of a cross-reference entry.
 */
using Siemens.Automation.XRef.Data;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    public interface IReferenceInfoProvider
    {
        UsageKind GetUsageKind();
        XRefRelationType GetXRefRelationType();
    }
}
