/*
 * Holds two compile property readers that share the compile base. The classic reader adds one
 * privacy flag. The plus reader fills a larger set of language and limit values in ReadProperties,
 * then builds SupportedLanguages from a range list. Each ReadProperties override calls the base
 * reading first. Because one default depends on LanguageLevel, the plus reader's assignments must
 * keep their order. All properties stay at their C# defaults until ReadProperties runs.
 */
using System.Collections.Generic;
using System.Linq;
using CompileContract;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Hwcn.Meta;
using MoM = Siemens.Welrator.HwConfiguration.Messages;
using OptimizeContract;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockHandling.Common;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.ApplicationServices;
using TieUtility;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides classic compile related properties from MddService (mod4)
    /// </summary>
    internal class MddServiceClassicCompile : MddServiceCompile, IMDDClassicServiceCompile
    {
        internal MddServiceClassicCompile(IMddProperties mddProperties) : base(mddProperties)
        { }

        public bool BlockPrivacySupport { get; protected set; }

        public override void ReadProperties()
        {
            base.ReadProperties();
            // BlockPrivacySupport is the classic reader's only addition, and its default argument
            // is false.
            BlockPrivacySupport = GetMddPropertyOrDefault<bool>("IecplBlockPrivacySupport", false);
        }
    }

    /// <summary>
    /// Provides plus compile related properties from MddService (mod4)
    /// </summary>
    internal class MddServicePlusCompile : MddServiceCompile, IMDDPlusServiceCompile
    {
        #region Properties
        public long LanguageLevel { get; protected set; }
        public bool NestedDataStructures { get; protected set; }
        public byte TrickTriggerInstructions { get; protected set; }
        public bool FullLRealSupport { get; protected set; }
        public int MaxLabels { get; protected set; }
        public int MaxOperandForJL { get; protected set; }
        public int MaxOperandForMUX { get; protected set; }
        public bool PeripheryPointer { get; protected set; }
        public int SupportsReferences { get; protected set; }

        public List<ProgrammingLanguage> SupportedLanguages { get; protected set; }
        public long ShortJumpDistanceLimit { get; protected set; }
        public bool SecurityEnabled { get; protected set; }

        /// <summary>
        /// These three have private setters, unlike the protected ones above, so only this class
        /// can assign them and a subclass cannot.
        /// </summary>
        public bool LIDSortedConfiguredTypes { get; private set; }

        public bool CompactTypeInfo { get; private set; }

        public bool IsMarsPlc { get; private set; }

        #endregion

        internal MddServicePlusCompile(IMddProperties mddProperties) : base(mddProperties)
        { }

        /// <summary>
        /// Expands the IecplSupportedLanguages range list into one enum value per integer. For
        /// example, the ranges 0..1 and 4..4 give three entries. When the entry cannot be read, the
        /// result is the fixed default list instead.
        /// </summary>
        protected List<ProgrammingLanguage> GetSupportedLanguagesListFromRangeList()
        {
            // A capacity of 8 is only a starting size; the list grows if the ranges cover more
            // values.
            var supportedLanguages = new List<ProgrammingLanguage>(8);

            // An entry that exists but holds an empty range list gives an empty result, not the
            // default list, because the else branch runs only when the lookup fails.
            if (TryGetMddProperty("IecplSupportedLanguages", out IList<IRangeEntry<int>> rangeList))
            {
                // Based on docu: All programming languages must be supported by core and dll
                foreach (var range in rangeList)
                {
                    // Both bounds are inclusive. A range with MinValue above MaxValue adds
                    // nothing, and overlapping ranges add the same language more than once,
                    // because nothing removes duplicates.
                    for (int i = range.MinValue; i <= range.MaxValue; i++)
                    {
                        // The integer is cast straight to the enum, so a value with no named
                        // member is still added as-is.
                        supportedLanguages.Add((ProgrammingLanguage)i);
                    }
                }
            }
            else
            {
                // Default: If there are no entries assume all languages are supported
                supportedLanguages.Add(ProgrammingLanguage.STL);
                supportedLanguages.Add(ProgrammingLanguage.FBD);
                supportedLanguages.Add(ProgrammingLanguage.LAD);
                supportedLanguages.Add(ProgrammingLanguage.BRIVOBEX);
                supportedLanguages.Add(ProgrammingLanguage.GRAPH);
                supportedLanguages.Add(ProgrammingLanguage.CEM);
            }

            // A new list is built on every call, so each ReadProperties replaces
            // SupportedLanguages with a separate instance.
            return supportedLanguages;
        }

        public override void ReadProperties()
        {
            // The base values come first; the plus values below are layered on top.
            base.ReadProperties();

            // LanguageLevel must be assigned before LIDSortedConfiguredTypes below, because that
            // entry's default is computed from it.
            LanguageLevel = GetMddPropertyOrThrow<long>("IecplLanguageLevel");
            NestedDataStructures = GetMddPropertyOrDefault<bool>("IecplNestedDataStructures", false);
            TrickTriggerInstructions = GetMddPropertyOrDefault<byte>("IecplTrickTriggerInstructions", 0);
            FullLRealSupport = GetMddPropertyOrDefault<bool>("IecplFullLRealSupport", false);
            MaxLabels = GetMddPropertyOrThrow<int>("IecplMaxLabels");
            MaxOperandForJL = GetMddPropertyOrThrow<int>("IecplMaxOperandForJL");
            MaxOperandForMUX = GetMddPropertyOrThrow<int>("IecplMaxOperandForMUX");
            PeripheryPointer = GetMddPropertyOrDefault<bool>("IecplPeripheryPointer", false);
            SupportsReferences = GetMddPropertyOrDefault<int>("IecplCompileSupportsReferences", 0);
            ShortJumpDistanceLimit = GetMddPropertyOrDefault<int>("IecplCompileShortJumpDistanceLimit", 0);
            SecurityEnabled = GetMddPropertyOrDefault<bool>("PlusSecurityEnabled", false);
            // The default is derived: with LanguageLevel 3 an absent entry gives true, and with
            // LanguageLevel 2 it gives false.
            LIDSortedConfiguredTypes = GetMddPropertyOrDefault<bool>("IecplLIDSortedConfiguredTypes", LanguageLevel > 2);
            CompactTypeInfo = GetMddPropertyOrDefault<bool>("IecplCompactTypeInfo", false);
            IsMarsPlc = GetMddPropertyOrDefault<bool>("IsMarsPlc", false);

            // SupportedLanguages is assigned last, after all the scalar values.
            SupportedLanguages = GetSupportedLanguagesListFromRangeList();
        }
    }
}
