/*
 * Holds two reserved interface variable names as static fields; GetValues builds a new array of
 * both on each call, so callers may change it freely.
 */
namespace Siemens.Welrator.Safety.Interface
{
    public class ReservedCodedInterfaceNames
    {
        public static readonly string CallCheckVariableName = "dnCALLCHECK";
        public static readonly string TrCheckName = "dnTR_CHECK";

        public static string[] GetValues()
        {
            return new string[]
                   {
                       CallCheckVariableName,
                       TrCheckName
                   };
        }
    }
}
