/*
 * Each member other than None owns one bit, from 1 up to 65536 for seventeen members, so a set of
 * dialects packs into one value with |. A single dialect is tested with, for example, (d &
 * OfficialXmlDialect.ODK) != 0.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    public enum OfficialXmlDialect
    {
        /// <summary>
        /// Because None is 0, an &amp; test against None always gives 0; test for "no dialect" with
        /// == None instead.
        /// </summary>
        None = 0,
        Default = 1,
        IPI = 2,
        Project = 4,
        ODK = 8,
        ClassicMigration = 16,
        Official = 32,
        AldeDorExtended = 64,
        WelratorIPI = 128,
        WelratorIPIImport = 256,
        IxsaLor11 = 512,
        OpennessV20 = 1024,
        DatablockV14 = 2048,
        AllTagsInAttributeList = 4096,
        OnlyUserTagsInAttributeList = 8192,
        UIV17 = 16384,
        V5 = 32768,
        V6 = 65536
    }
}
