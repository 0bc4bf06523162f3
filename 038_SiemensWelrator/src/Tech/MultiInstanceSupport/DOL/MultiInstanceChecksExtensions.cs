using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    internal static class MultiInstanceChecksExtensions
    {
        /// <summary>
        /// Gets the full name, like <Program(1)>.A.B.C
        /// </summary>
        /// <param name="coreObject">The object to get the full name from.</param>
        /// <returns>The full name string.</returns>
        public static string GetFullName(this ICoreObject coreObject)
        {
            var parent = coreObject.GetParent();
            if (parent == null)
            {
                return coreObject.GetName();
            }

            return parent.GetFullName() + "." + coreObject.GetName();
        }
    }
}
