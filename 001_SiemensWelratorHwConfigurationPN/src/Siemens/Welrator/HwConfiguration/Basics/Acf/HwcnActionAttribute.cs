/*
 * An attribute that records an action type, a target, the steps and a description, held read-only
 * as the constructor gets them, and may be placed several times on any code element.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class HwcnActionAttribute : Attribute
    {
        public HwcnActionAttribute(HwcnActionType actionType, string target, int[] steps, string description)
        {
            ActionType = actionType;
            Target = target;
            // The steps array is kept as passed, so later changes to it show through Steps.
            Steps = steps;
            Description = description;
        }

        public HwcnActionType ActionType { get; }
        public string Target { get; }
        public int[] Steps { get; }
        public string Description { get; }
    }
}
