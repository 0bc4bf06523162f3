/*
 * Holds the command argument name prefix for the initial parameter values of inserted boxes.
 */
namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
    public static class CommonCommandStrings
    {
        public static class Arguments
        {
            public const string InitialParameterValuePrefix = "InsertBoxInitialParameterValue_";
        }
    }
}
