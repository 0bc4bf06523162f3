/*
 * Checks the block-level texts of code blocks, data blocks and user types: the block name against
 * the name rules, each culture's title against the single-line rules and each culture's comment
 * against the multi-line rules. CheckObject resolves the object through the services, skips
 * missing or ignored ones, then runs the name, title and comment checks in that order and ORs
 * their flags. The name is checked only in Check mode and is never repaired. Titles and comments
 * are checked in every mode. When Repair is set and the object is writable, the offending entries
 * are sanitized and the whole dictionary is written back to the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    internal class CommonBlockCheck : IObjectCheck
    {
        internal interface IServices
        {
            [NotNull]
            IInvalidCharsLogger Logger { get; }

            [NotNull]
            Mode Mode { get; }

            [NotNull]
            IModelHelper ModelHelper { get; }

            [CanBeNull]
            IIECPLObject GetIecplObject([NotNull] ICoreObject coreObject);

            [NotNull]
            string GetName([NotNull] IIECPLObject iecplObject);

            bool IgnoreIecplObject([NotNull] IIECPLObject iecplObject);
        }

        #region Construction

        private readonly IServices m_Services;

        public CommonBlockCheck([NotNull] IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }

            m_Services = services;
        }

        #endregion

        #region Implementation of ICheck

        public IEnumerable<TypeId> Responsibilities
        {
            get { return new[] { CodeBlockData.TypeId, DataBlockData.TypeId, UserTypeData.TypeId }; }
        }

        public CheckResult CheckObject(ICoreObject objectToCheck)
        {
            var result = CheckResult.None;

            var iecplObject = m_Services.GetIecplObject(objectToCheck);
            if (iecplObject != null && !m_Services.IgnoreIecplObject(iecplObject))
            {
                var mode = m_Services.Mode;

                result |= CheckName(blockBL: iecplObject, mode: mode);
                // The same resolved object is passed as both the block and the object used for
                // writability checks and log names.
                result |= CheckTitle(blockBL: iecplObject, mode: mode, iecplObject: iecplObject);
                result |= CheckComment(blockBL: iecplObject, mode: mode, iecplObject: iecplObject);
            }

            return result;
        }

        private CheckResult CheckName([NotNull] IIECPLObject blockBL, Mode mode)
        {
            var result = CheckResult.None;

            // Without the Check flag the name is not inspected at all and None is returned.
            if (!mode.HasFlag(Mode.Check))
            {
                return result;
            }

            var name = blockBL.Name;

            // For names containing a double quote, the helper's return value is not used; the out
            // parameter replaces name with whatever the helper produces before the check runs.
            if (!String.IsNullOrEmpty(name) && name.Contains(@""""))
            {
                ILibraryDependencyHelper helper = new LibraryDependencyHelper();
                helper.TryGetCrypticName(name, out name);
            }

            // The name rule set flags double quotes, control and surrogate characters, and leading
            // or trailing whitespace.
            var position = name.Check(RuleSet.Name);
            if (position >= 0)
            {
                var blockType = blockBL.Blocktype.ToString();
                m_Services.Logger.LogWarning(invalidText: name, charPos: position, path: "block name", subPath: blockType + " name");
                // Assigned rather than ORed, because this is the only outcome the name check can
                // produce.
                result = CheckResult.ErrorFound;
            }

            return result;
        }

        private CheckResult CheckTitle([NotNull] IIECPLObject blockBL, Mode mode, [NotNull] IIECPLObject iecplObject)
        {
            var result = CheckResult.None;

            var titleDictionary = blockBL.Header.TitleDictionary;
            var anyRepaired = false;
            // The keys are snapshot into an array so entries can be replaced inside the loop
            // without enumerating the live key collection.
            foreach (var culture in titleDictionary.Keys.ToArray())
            {
                var title = titleDictionary[culture];
                var position = title.Check(RuleSet.SingleLineText);
                if (position >= 0)
                {
                    // Writability is checked for each invalid title. Non-writable objects fall
                    // through to a warning even in Repair mode.
                    if (mode.HasFlag(Mode.Repair) && m_Services.ModelHelper.IsWritable(iecplObject))
                    {
                        titleDictionary[culture] =  title.Sanitize(RuleSet.SingleLineText);
                        m_Services.Logger.LogRepair(
                            invalidText: title,
                            charPos: position,
                            path: "block title",
                            subPath: culture.EnglishName + " culture",
                            blockName: m_Services.GetName(iecplObject));
                        result |= CheckResult.ErrorRepaired;
                        anyRepaired = true;
                    }
                    else
                    {
                        m_Services.Logger.LogWarning(
                            invalidText: title,
                            charPos: position,
                            path: "block title",
                            subPath: culture.EnglishName + " culture");
                        result |= CheckResult.ErrorFound;
                    }
                }
            }

            if(anyRepaired)
            {
                // The edited dictionary is assigned back to the header only if something changed,
                // so unchanged headers are never written.
                blockBL.Header.TitleDictionary = titleDictionary;
            }

            return result;
        }

        private CheckResult CheckComment([NotNull] IIECPLObject blockBL, Mode mode, [NotNull] IIECPLObject iecplObject)
        {
            var result = CheckResult.None;

            var commentDictionary = blockBL.Header.CommentDictionary;
            var anyRepaired = false;
            foreach (var culture in commentDictionary.Keys.ToArray())
            {
                var comment = commentDictionary[culture];
                // Comments use the multi-line rules, which also allow tab, line feed and carriage
                // return; titles do not allow these.
                var position = comment.Check(RuleSet.MultiLineText);
                if (position >= 0)
                {
                    if (mode.HasFlag(Mode.Repair) && m_Services.ModelHelper.IsWritable(iecplObject))
                    {
                        commentDictionary[culture] = comment.Sanitize(RuleSet.MultiLineText);
                        m_Services.Logger.LogRepair(
                            invalidText: comment,
                            charPos: position,
                            path: "block comment",
                            subPath: culture.EnglishName + " culture",
                            blockName: m_Services.GetName(iecplObject));
                        result |= CheckResult.ErrorRepaired;
                        anyRepaired = true;
                    }
                    else
                    {
                        m_Services.Logger.LogWarning(
                            invalidText: comment,
                            charPos: position,
                            path: "block comment",
                            subPath: culture.EnglishName + " culture");
                        result |= CheckResult.ErrorFound;
                    }
                }
            }

            if (anyRepaired)
            {
                // As with titles, the header is written only when at least one culture was
                // repaired.
                blockBL.Header.CommentDictionary = commentDictionary;
            }

            return result;
        }
        #endregion
    }
}
