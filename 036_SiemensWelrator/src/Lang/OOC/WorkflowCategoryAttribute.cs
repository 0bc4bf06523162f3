using System;

namespace Siemens.Welrator.Lang.OOC
{
    /// <summary>
    /// Puts a block property into a category of the workflow that changes it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class WorkflowCategoryAttribute : Attribute
    {
        public WorkflowCategoryAttribute(string category)
        {
            Category = category;
        }

        public string Category { get; }
    }
}
