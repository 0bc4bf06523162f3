/*
 * Checks an object type against an optional list of allowed types.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.NotificationBroker
{
    internal static class TypeInfoExtension
    {
        public static bool IsTypeValid(this IObjectTypeInfo[] validTypes, IObjectTypeInfo objectTypeInfo)
        {
            // A null or empty list accepts any type; otherwise the type must be in the list.
            return validTypes == null || validTypes.Length == 0 || validTypes.Contains(objectTypeInfo);
        }
    }
}
