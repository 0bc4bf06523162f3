/*
 * Maps a failsafe block's original part name to a renamed counterpart using a fixed table of
 * anchored patterns. HasProperty reports IsInDomain when any pattern matches. GetValueCore takes
 * the first matching pattern, keeps its RemainingPart group and joins it with the table's
 * replacement text. Objects the factory cannot turn into an IFBlock get an empty name.
 * GetValueCore throws for a name that no pattern matches, so HasProperty must be checked first.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.FailSafe;
using System.Text.RegularExpressions;
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties;

namespace Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties
{
    internal class RenamedCodedPartNameDomainProperty 
        : DomainPropertyBase<ICoreObject>
    {
        private const string Replacement = "Replacement";
        private const string RemainingPart = "RemainingPart";
        /// <summary>
        /// Each entry maps a pattern to a replacement text and a flag: true appends the text after
        /// RemainingPart, swapping a suffix, and false puts it in front, swapping a prefix.
        /// </summary>
        private static readonly Dictionary<Regex, Tuple<string, bool>> s_RegexReplacementMap = new Dictionary<Regex, Tuple<string, bool>>
        {
            { new Regex(@"^(?<RemainingPart>(F_|FG)MUT_P_12001500_FB_(1){0,1}212_)(?<Replacement>1500)$"), new Tuple<string, bool> ("S71500", true) },
            { new Regex(@"^(?<RemainingPart>(F_|FG)MUT_P_12001500_FB_(1){0,1}212_)(?<Replacement>S71500)$"), new Tuple<string, bool> ("1500", true) },
            { new Regex(@"^(?<RemainingPart>(F_|FG)MUT_P_12001500_FB_(1){0,1}212_)(?<Replacement>S71200G2)$"), new Tuple<string, bool> ("1200G2", true) },
            { new Regex(@"^(?<RemainingPart>(F_|FG)MUT_P_12001500_FB_(1){0,1}212_)(?<Replacement>S71200)$"), new Tuple<string, bool> ("1200", true) },
            { new Regex(@"^(?<Replacement>FL)(?<RemainingPart>.*?(\d){4,8}_FB_(\d)+_(S7){0,1}(\d)+)([\w,\d]{0,2})$"), new Tuple<string, bool> ("FG", false) },
            { new Regex(@"^(?<Replacement>FG)(?<RemainingPart>.*?(\d){4,8}_FB_(\d)+_(S7){0,1}(\d)+)([\w,\d]{0,2})$"), new Tuple<string, bool> ("FL", false) }
        };

        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public RenamedCodedPartNameDomainProperty(IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // The lambda reads the part name again, through the factory, for every pattern it
            // tries.
            return s_RegexReplacementMap.Keys.Any(t => t.IsMatch(GetOriginalPartName(subject)))
                ? ClassifierResult.IsInDomain
                : ClassifierResult.IsNotInDomain;
        }

        protected override object GetValueCore(ICoreObject subject)
        {
            var originalPartName = GetOriginalPartName(subject);
            var foundRegex = s_RegexReplacementMap.Keys.FirstOrDefault(t => t.IsMatch(originalPartName));
            if (foundRegex == null)
            {
                throw new InvalidOperationException($"No replacement regex found for {originalPartName}. Call HasProperty before GetValueCore");
            }
            // Example: F_MUT_P_12001500_FB_212_1500 matches the first pattern, RemainingPart is
            // F_MUT_P_12001500_FB_212_, and the true flag gives F_MUT_P_12001500_FB_212_S71500. In
            // the two prefix patterns the trailing group of up to two characters lies outside
            // RemainingPart, so it does not appear in the result.
            var partWithoutReplacement = foundRegex.Match(originalPartName).Groups[RemainingPart].Value;
            if (s_RegexReplacementMap[foundRegex].Item2)
            {
                return partWithoutReplacement + s_RegexReplacementMap[foundRegex].Item1;
            }
            else
            {
                return s_RegexReplacementMap[foundRegex].Item1 + partWithoutReplacement;
            }
        }

        private string GetOriginalPartName(ICoreObject subject)
        {
            IFBlock fBlock;
            if (!m_FailsafeObjectFactory.TryCreate(subject, out fBlock))
            {
                return string.Empty;
            }
            return fBlock.OriginalPartName;
        }
    }
}
