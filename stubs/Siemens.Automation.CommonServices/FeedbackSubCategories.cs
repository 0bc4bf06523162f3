// Stand-in for the host framework: the ids of the feedback services' sub categories, under which messages of a
// function are logged (each id is the sub category's name).
namespace Siemens.Automation.CommonServices
{
    public static class FeedbackSubCategories
    {
        /// <summary>The sub categories of the logical functions.</summary>
        public static class LogicalSub
        {
            /// <summary>The messages of the PROFINET functions' SLC and Cytato (IRT planning) runs.</summary>
            public const string PnFunctionsSLCCytato = "PnFunctionsSLCCytato";
        }
    }
}
