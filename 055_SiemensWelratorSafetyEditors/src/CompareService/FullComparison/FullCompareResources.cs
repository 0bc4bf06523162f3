/*
 * Collects the message keys and the comma separator used to build full-comparison details. It also
 * defines the result type that each full comparer here returns: an equality flag with a
 * multi-language details text.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Editors.CompareService.FullComparison
{
    internal static class FullCompareResources
    {
        /// <summary>
        /// Each constant's value is identical to its name, the same text the comparers pass as
        /// literal keys together with the FailsafeCompareService type.
        /// </summary>
        public const string MsgDataTypeInterfaceEqual = "MsgDataTypeInterfaceEqual";
        public const string MsgDataTypeInterfaceDifferent = "MsgDataTypeInterfaceDifferent";

        public const string MsgInterfaceDifferent = "MsgInterfaceDifferent";
        public const string MsgCodeDifferent = "MsgCodeDifferent";

        public const string MsgNotFailsafeBlock = "MsgNotFailsafeBlock";

        public const string MsgNoFailsafeUsage = "MsgNoFailsafeUsage";
        public const string MsgBinaryEmpty = "MsgBinaryEmpty";
        public const string MsgCheckSumDifferent = "MsgCheckSumDifferent";
        public const string MsgBinaryEqual = "MsgBinaryEqual";

        public const string MsgFolderEqual = "MsgFolderEqual";
        public const string MsgFolderDifferent = "MsgFolderDifferent";
        public const string MsgFolderBothInconsistent = "MsgFolderBothInconsistent";
        public const string MsgFolderBothModified = "MsgFolderBothModified";

        public const string MsgFolderNotFailsafe = "MsgFolderNotFailsafe";
        public const string MsgFolderConsistent = "MsgFolderConsistent";
        public const string MsgFolderInconsistent = "MsgFolderInconsistent";
        public const string MsgFolderModified = "MsgFolderModified";
        public const string MsgFolderNotAvailable = "MsgFolderNotAvailable";

        public const string MsgNoCompareOfCpuPossible = "MsgNoCompareOfCpuPossible";

        /// <summary>
        /// A single shared instance appended between message fragments, putting a comma and a space
        /// between them.
        /// </summary>
        public static readonly MultiLanguageString Separator = new MultiLanguageString(", ");
    }

    /// <summary>
    /// Both values are set once in the constructor and are independent of each other, so a comparer
    /// can report equality while the details text still lists messages, as ProgramBlocksCompare
    /// does.
    /// </summary>
    public class FullCompareResult
    {
        public FullCompareResult(bool areEqual, MultiLanguageString details)
        {
            AreEqual = areEqual;
            Details = details;
        }

        public MultiLanguageString Details { get; }
        public bool AreEqual { get; }
    }
}
