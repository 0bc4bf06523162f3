// Stands in for the host framework's multiuser auto-marking of commands: a command carries, in its arguments, the
// objects it marks for the multiuser server and whether its marking and its inspection are switched off.
using System.Collections.Generic;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.Multiuser.AutoMark
{
    public static class AutoMarkCommandExtensions
    {
        const string c_AutomarkObjects = "AutomarkObjects";
        const string c_AutomarkDisabled = "AutomarkDisabled";
        const string c_CommandInspectionDisabled = "CommandInspectionDisabled";

        /// <summary>Adds the object to those the command marks; false where the command has no arguments to carry it.</summary>
        public static bool AddAutomarkObject(this ICommand command, object autoMarkObject)
        {
            List<object> objects = AutomarkObjects(command);
            if (objects == null)
            {
                return false;
            }
            objects.Add(autoMarkObject);
            return true;
        }

        public static void AddAutomarkObjects(this ICommand command, IEnumerable<object> autoMarkObjects)
        {
            AutomarkObjects(command)?.AddRange(autoMarkObjects);
        }

        public static void DisableAutomark(this ICommand command)
        {
            if (command.Arguments != null)
            {
                command.Arguments[c_AutomarkDisabled] = true;
            }
        }

        public static void DisableCommandInspection(this ICommand command)
        {
            if (command.Arguments != null)
            {
                command.Arguments[c_CommandInspectionDisabled] = true;
            }
        }

        static List<object> AutomarkObjects(ICommand command)
        {
            if (command.Arguments == null)
            {
                return null;
            }
            if (!(command.Arguments[c_AutomarkObjects] is List<object> objects))
            {
                command.Arguments[c_AutomarkObjects] = objects = new List<object>();
            }
            return objects;
        }
    }
}
