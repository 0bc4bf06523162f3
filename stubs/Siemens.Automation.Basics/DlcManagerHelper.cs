// Stands in for the host framework's Siemens.Automation.Basics helper that loads a DLC of the working context by its
// service id, as the type its caller asks for.
using System;

namespace Siemens.Automation.Basics
{
    public static class DlcManagerHelper
    {
        /// <summary>The DLC of the id as T; null (or, when asked, an exception) if there is none of that type.</summary>
        public static T LoadByName<T>(IWorkingContext workingContext, string name, bool throwExceptionWhenNothingIsFound) where T : class
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            T result = workingContext.DlcManager.Load(name) as T;
            if (result == null && throwExceptionWhenNothingIsFound)
            {
                throw new InvalidOperationException("No " + typeof(T).Name + " could be loaded as " + name + ".");
            }
            return result;
        }
    }
}
