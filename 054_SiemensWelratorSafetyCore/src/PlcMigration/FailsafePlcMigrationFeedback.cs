/*
 * Creates resource-based multilingual text for a resource id, using this class's type to locate
 * the resources and passing args as insertions.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Core.PlcMigration
{
    internal static class FailsafePlcMigrationFeedback
    {
        internal static MultilingualText CreateText(string resourceId, params MultilingualText[] args)
        {
            return MultilingualTextFactory.CreateResourceBased(resourceId, typeof(FailsafePlcMigrationFeedback), args);
        }
    }
}
