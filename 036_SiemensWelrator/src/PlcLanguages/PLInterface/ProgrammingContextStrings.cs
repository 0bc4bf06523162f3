/*
 * String names for programming contexts, plus a check that says whether a string is one of them.
 */
namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    public static class ProgrammingContextStrings
    {
        public const string Plain = "Plain";
        public const string Actions = "Actions";
        public const string Interlock = "Interlock";
        public const string PostOperation = "PostOperation";
        public const string PreOperation = "PreOperation";
        public const string GraphSequence = "GraphSequence";
        public const string Supervision = "Supervision";
        public const string Transition = "Transition";
        public const string AddInfos = "AddInfos";
        public const string RuntimeUnit = "RuntimeUnit";
        public const string StartTransition = "StartTransition";
        public const string StartStep = "StartStep";

        /// <summary>
        /// The Cem names are the second group; IsDefined accepts them as well.
        /// </summary>
        public const string CemCauseGroups = "CemCauseGroups";
        public const string CemEffectGroups = "CemEffectGroups";
        public const string CemCause = "CemCause";
        public const string CemEffectWithIntersections = "CemEffectWithIntersections";
        public const string CemSIFGroups = "CemSIFGroups";

        public static bool IsDefined(string stringValue)
        {
            // An exact, case-sensitive match against the 17 names above, in no set order. For
            // example, "Plain" gives true, while "plain", an empty string or null gives false. The
            // case labels are literals, not the constants, so a new constant must also get its own
            // case here.
            switch (stringValue)
            {
                case "Plain":
                case "Actions":
                case "Interlock":
                case "StartStep":
                case "PostOperation":
                case "GraphSequence":
                case "PreOperation":
                case "CemSIFGroups":
                case "Supervision":
                case "RuntimeUnit":
                case "Transition":
                case "AddInfos":
                case "CemCause":
                case "StartTransition":
                case "CemEffectGroups":
                case "CemCauseGroups":
                case "CemEffectWithIntersections":
                    {
                        return true;
                    }
            }
            return false;
        }
    }
}
