namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules
{
    /// <summary>
    /// Ids of the consistency-check messages of replacing the modules of an ET 200M (each the id as the feedback
    /// service names its message).
    /// </summary>
    internal static class DialogResourceNames
    {
        public const string CC_ACFREPLACEMODULESERROR1 = "CC_ACFREPLACEMODULESERROR1";

        public const string CC_ACFREPLACEMODULESERROR2 = "CC_ACFREPLACEMODULESERROR2";

        public const string CC_ACFREPLACEMODULESERROR3 = "CC_ACFREPLACEMODULESERROR3";
    }
}
