/*
 * Checks an integer against a lower and an upper bound, each with its own error resource, and
 * returns the description through an out parameter.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Device.Plc.S71500.Helper
{
    internal interface IRangeValidator
    {
        ErrorState ValidateRange(int input, int lowerBound, string lowerErrorResource, int upperBound, string upperErrorResource, out string errorDescription);
    }
}
