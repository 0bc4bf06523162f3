/*
 * Validates the text held in the interface of code blocks, data blocks and user types. Member
 * names, type names, design-time default values and per-culture member comments are each checked
 * against the single-line text rules, and comments can be sanitized in place. CheckObject passes
 * the object to CheckInterface, which resolves it through the injected services, skips unresolved
 * or ignored objects and walks the top-level interface members. CheckMember then recurses into
 * children and ORs every sub-check's flags into one CheckResult. Each finding or repair is logged
 * through the injected logger with a dotted member path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.CustomImplementation;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    internal class BlockInterfaceCheck : IObjectCheck
    {
        /// <summary>
        /// Dependencies supplied by the caller. GetIecplObject may return null, and CheckInterface
        /// then reports None without touching anything else.
        /// </summary>
        internal interface IServices
        {
            [NotNull]
            IInvalidCharsLogger Logger { get; }

            [NotNull]
            Mode Mode { get; }

            [NotNull]
            IModelHelper ModelHelper { get; }

            [NotNull]
            IXmlHelper XmlHelper { get; }

            [CanBeNull]
            IIECPLObject GetIecplObject([NotNull] ICoreObject coreObject);

            [NotNull]
            string GetName([NotNull] IIECPLObject iecplObject);

            bool IgnoreIecplObject([NotNull] IIECPLObject iecplObject);
        }

        #region Construction

        /// <summary>
        /// Set once in the constructor and never null afterwards, because the constructor rejects
        /// null.
        /// </summary>
        private readonly IServices m_Services;

        public BlockInterfaceCheck([NotNull] IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }

            m_Services = services;
        }

        #endregion

        #region Implementation of ICheck

        /// <summary>
        /// Returns a new array on each call, listing the object types this check is registered for.
        /// </summary>
        public IEnumerable<TypeId> Responsibilities
        {
            get { return new[] { CodeBlockData.TypeId, DataBlockData.TypeId, UserTypeData.TypeId }; }
        }

        public CheckResult CheckObject(ICoreObject objectToCheck)
        {
            return CheckInterface(objectToCheck);
        }
        #endregion

        #region Private methods

        [NotNull]
        public CheckResult CheckInterface([NotNull] ICoreObject block)
        {
            // Stays None when the object cannot be resolved or is ignored, so such objects never
            // contribute findings.
            var result = CheckResult.None;

            var iecplObject = m_Services.GetIecplObject(block);

            if (iecplObject != null && !m_Services.IgnoreIecplObject(iecplObject))
            {
                // Runs regardless of mode. Its result decides for the whole interface whether
                // member comments are inspected, and it is passed down unchanged to every member.
                var foundCommentErrors = m_Services.ModelHelper.CheckLineComments(block);

                var mode = m_Services.Mode;
                // With only Repair set and no comment errors, no member is visited at all.
                if (foundCommentErrors || mode.HasFlag(Mode.Check))
                {
                    // Only the top-level members of the default view are enumerated here;
                    // CheckMember descends into nested members itself.
                    var interfaceData = iecplObject.BlockInterface.CreateDataView(ViewElements.Default);
                    foreach (var member in interfaceData)
                    {
                        // Flags accumulate with OR. For example, one member reporting ErrorFound
                        // and another reporting ErrorRepaired leaves both flags set in the
                        // returned result.
                        result |= CheckMember(
                            member: member,
                            mode: mode,
                            iecplObject: iecplObject,
                            containsCommentErrors: foundCommentErrors,
                            inExternalType: false);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Recursively checks the interface members.
        /// </summary>
        /// <param name="member">The member to be checked.</param>
        /// <param name="mode">Tells wether errors or warnings are to be logged
        /// (and possibly repaired).</param>
        /// <param name="iecplObject">TThe iecplObject contiaining the interface.
        /// Needed for repairing.</param>
        /// <param name="containsCommentErrors">Tells whether the interface contains comment errors
        /// (one cannot check for this knowing only a member).</param>
        /// <param name="inExternalType">Tells whether the subtree containing this member is an external type.</param>
        /// <returns>Only subchecks that found error are reported.</returns>
        private CheckResult CheckMember(
            [NotNull] IMember member,
            Mode mode,
            [NotNull] IIECPLObject iecplObject,
            bool containsCommentErrors,
            bool inExternalType)
        {
            var result = CheckResult.None;

            if (mode.HasFlag(Mode.Check))
            {
                // Names and type names below an external type are skipped, but default values are
                // still checked there.
                if (!inExternalType)
                {
                    result |= CheckName(member);
                    result |= CheckType(member);
                }
                result |= CheckDefaultValue(member);
            }

            // Comments are visited in every mode once the interface is known to have comment
            // errors. CheckComment itself decides between repairing and warning.
            if (containsCommentErrors)
            {
                result |= CheckComment(member, mode, iecplObject);
            }

            var children = member.Children;
            if (children != null)
            {
                // The flag is updated on this call's own copy before recursing, so it stays true
                // for every descendant of an external-typed member but does not leak to that
                // member's siblings.
                inExternalType |= member.TypeData.IsExternalType;
                foreach (var child in children)
                {
                    result |= CheckMember(
                        member: child,
                        mode: mode,
                        iecplObject: iecplObject,
                        containsCommentErrors: containsCommentErrors,
                        inExternalType: inExternalType);
                }
            }

            return result;
        }

        [NotNull]
        private CheckResult CheckName([NotNull] IMember member)
        {
            CheckResult result = CheckResult.None;
            var name = member.Name;

            // Check returns the index of the first offending character, or -1 when the text is
            // acceptable.
            var position = name.Check(RuleSet.SingleLineText);
            if (position >= 0)
            {
                var path = CreatePath(member);
                // Invalid names are only reported; this check never rewrites a name or a type.
                m_Services. Logger.LogWarning(
                    invalidText: name,
                    charPos: position,
                    path: "block interface name",
                    subPath: "member '" + path + "'");

                result |= CheckResult.ErrorFound;
            }

            return result;
        }

        [NotNull]
        private CheckResult CheckType([NotNull] IMember member)
        {
            CheckResult result = CheckResult.None;
            var type = member.TypeName;

            var position = type.Check(RuleSet.SingleLineText);
            if (position >= 0)
            {
                var path = CreatePath(member);
                m_Services.Logger.LogWarning(
                    invalidText: type,
                    charPos: position,
                    path: "block interface type",
                    subPath: "member '" + path + "'");

                result |= CheckResult.ErrorFound;
            }

            return result;
        }

        [NotNull]
        private CheckResult CheckDefaultValue([NotNull] IMember member)
        {
            CheckResult result = CheckResult.None;
            // A member without a design-time value yields null and is skipped.
            var defaultValue = member.GetValue(ValueSource.DesignTime);
            if (defaultValue != null)
            {
                var position = defaultValue.Check(RuleSet.SingleLineText);
                if (position >= 0)
                {
                    var path = CreatePath(member);
                    m_Services.Logger.LogWarning(
                        invalidText: defaultValue,
                        charPos: position,
                        path: "block interface default value",
                        subPath: "member '" + path + "'");

                    result |= CheckResult.ErrorFound;
                }
            }

            return result;
        }

        [NotNull]
        private CheckResult CheckComment(
            [NotNull] IMember member,
            Mode mode,
            [NotNull] IIECPLObject iecplObject)
        {
            CheckResult result = CheckResult.None;
            // A null result means the member has no design-time comments, and the method returns
            // None.
            var comments = member.GetComments(CommentSource.DesignTime, false);

            if (comments != null)
            {
                // Each culture is checked on its own, so one member can produce several log
                // entries and a mix of repaired and unrepaired cultures.
                foreach (var culture in comments.GetAllCultures())
                {
                    var comment = comments[culture];
                    var position = comment.Check(RuleSet.SingleLineText);
                    if (position >= 0)
                    {
                        var path = CreatePath(member);
                        // Writability is queried for each invalid comment. When the object is not
                        // writable, the warning path below is taken even in Repair mode.
                        var writeable = m_Services.ModelHelper.IsWritable(iecplObject);

                        if (mode.HasFlag(Mode.Repair) && writeable)
                        {
                            // The sanitized text goes only into the local comments collection; the
                            // member is updated once after the loop.
                            comments[culture] = comment.Sanitize(RuleSet.SingleLineText);

                            m_Services.Logger.LogRepair(
                                invalidText: comment,
                                charPos: position,
                                path: "block interface comment",
                                subPath: "member '" + path + "' in " + culture.EnglishName + " culture",
                                blockName: m_Services.GetName(iecplObject));
                            result |= CheckResult.ErrorRepaired;
                        }
                        else
                        {
                            m_Services.Logger.LogWarning(
                                invalidText: comment,
                                charPos: position,
                                path: writeable ? "block interface comment"
                                                : "write protected block interface comment",
                                subPath: "member '" + path + "' in " + culture.EnglishName + " culture");
                            result |= CheckResult.ErrorFound;
                        }
                    }
                }

                // The result is local to this member, so SetComment runs only when at least one of
                // this member's cultures was repaired, and it writes all cultures back at once.
                if (result.HasFlag(CheckResult.ErrorRepaired))
                {
                    member.SetComment(comments);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the 'dotted path' for a member.
        /// </summary>
        /// <param name="member">The member for which the dotted path is created.</param>
        /// <returns>A string representing the dotted path.</returns>
        [NotNull]
        private static string CreatePath([NotNull] IMember member)
        {
            // Joins the names of the access parts, e.g. parts "Static", "Motor" and "Speed" give
            // "Static.Motor.Speed".
            return string.Join(
                ".",
                member.AccessPath.AccessParts.Select(part => part.Name));
        }
        #endregion
    }
}
