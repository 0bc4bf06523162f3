using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.BlockLogic.DeclarationQueries;
using Siemens.Welrator.PlcLanguages.BlockLogic.NameValueTypes;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.ReferenceSubstitution;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.Online.Compare
{
    /// <summary>
    /// It compares the initial values and comments of arrays.
    /// </summary>
    internal sealed class ArrayComparer
    {
        private readonly IMember m_sourceMember;
        private readonly IMember m_targetMember;
        private readonly NameObjectCollection m_comparisonOptions;
        private readonly IFeedbackContext m_feedbackContext;
        private readonly CultureInfo m_CompareCulture;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayComparer"/> class.
        /// </summary>
        /// <param name="sourceMember">Source array member.</param>
        /// <param name="targetMember">Target array member.</param>
        /// <param name="comparisonOptions">Options for Compare.</param>
        /// <param name="feedbackContext">Context in which the error message arises.</param>
        /// <param name="compareCulture">Culture used for the comparison.</param>
        public ArrayComparer(IMember sourceMember, IMember targetMember, NameObjectCollection comparisonOptions, IFeedbackContext feedbackContext, CultureInfo compareCulture)
        {
            this.m_sourceMember = sourceMember;
            this.m_targetMember = targetMember;
            this.m_comparisonOptions = comparisonOptions;
            this.m_feedbackContext = feedbackContext;
            this.m_CompareCulture = compareCulture;
        }

        /// <summary>
        /// Initial values are compared; every member within the array will have its initial value as string literal or constant expression or symbol.
        /// </summary>
        /// <returns>EditScripts; empty if initial values are the same.</returns>
        public IList<IEditScript> CompareArrayValues()
        {
            List<IEditScript> editScripts = new List<IEditScript>();

            IDictionary<string, Value> targetValuesByIdPath;
            // Values are first collected by ID path and then keyed by member. This lets members
            // with equal IDs be paired even when their positions differ.
            IDictionary<string, Value> sourceValuesByIdPath = this.GetInitialValuesByMemberId(out targetValuesByIdPath);

            IDictionary<IMember, Value> targetValuesByName;
            IDictionary<IMember, Value> sourceValuesByName = this.ConvertToInitialValuesByName(sourceValuesByIdPath, targetValuesByIdPath, out targetValuesByName);

            this.CompareTwoNameInitialValueLists(sourceValuesByName, targetValuesByName, editScripts);
            return editScripts;
        }

        /// <summary>
        /// This method only compares if the source and target members are in the same position, but isn't valid for the new implementation.
        /// At the new implementation with GUID, the same position isn't guaranteed, so it's used
        /// only to happen backwards compatibility with older blocks than the set of IDs implementation.
        /// Because of that, this compare has a method name with the suffix (Classic).
        /// </summary>
        /// <returns>EditScripts list.</returns>
        public IEnumerable<IEditScript> CompareArrayValuesClassicOnline()
        {
            List<IEditScript> editScripts = new List<IEditScript>();

            IDictionary<string, Value> targetValuesByIdPath;
            // ID-based collection is still used here, but pairing happens by position below, since
            // older blocks do not keep IDs stable across versions.
            IDictionary<string, Value> sourceValuesByIdPath = this.GetInitialValuesByMemberId(out targetValuesByIdPath);

            PEDictionary<IList<int>, ClassicMemberValueTupel> targetValuesByPosition;
            PEDictionary<IList<int>, ClassicMemberValueTupel> sourceValuesByPosition = this.ConvertToInitialValuesByPositionAndFilterDefaultValues(sourceValuesByIdPath, targetValuesByIdPath, out targetValuesByPosition);

            this.CompareTwoPositionInitialValueLists(sourceValuesByPosition, targetValuesByPosition, editScripts);
            return editScripts;
        }

        /// <summary>
        /// Compares the comments of the given array.
        /// </summary>
        /// <returns>EditScript list; EditScript will be empty if comments aren't defined</returns>
        public List<IEditScript> CompareArrayComments()
        {
            // Both comment sets are keyed by member, so pairing relies on full-name hashing in
            // CommentComparer.
            PEDictionary<IMember, string> sourceCommentsByMember = GetComments(this.m_sourceMember);
            PEDictionary<IMember, string> targetCommentsByMember = GetComments(this.m_targetMember);

            List<IEditScript> editScripts = new List<IEditScript>();
            // The symmetric difference keeps entries whose comment differs or whose member exists
            // on one side only. Distinct then uses a comparer whose Equals always returns true, so
            // entries with the same member full name (the same hash) collapse into one. A comment
            // changed on both sides is therefore reported once, not twice.
            IEnumerable<KeyValuePair<IMember, string>> commentDifferences = sourceCommentsByMember.SymmetricDifference(targetCommentsByMember, new CommentComparer()).Distinct(new CommentComparer(false));
            foreach (KeyValuePair<IMember, string> entry in commentDifferences)
            {
                // The member is looked up again by its ID in each declaration. One side can yield
                // null when the member exists on the other side only.
                IMember sourceDiffMember = FindMember(Utilities.GetDeclaration(this.m_sourceMember), entry.Key.MemberID);
                IMember targetDiffMember = FindMember(Utilities.GetDeclaration(this.m_targetMember), entry.Key.MemberID);
                this.CreateDifferenceEntry(editScripts, sourceDiffMember, targetDiffMember, Reporter.ConflictType.Comment);
            }

            return editScripts;
        }

        /// <summary>
        /// Comparer for the object comparer.
        /// </summary>
        private sealed class DictionarySymetricDifferenceComparer : IEqualityComparer<KeyValuePair<IMember, Value>>, IEqualityComparer<KeyValuePair<IList<int>, ClassicMemberValueTupel>>
        {
            private readonly bool m_CompareValues;

            public DictionarySymetricDifferenceComparer(bool compareValues = true)
            {
                this.m_CompareValues = compareValues;
            }

            /// <summary>
            /// Comparison only the initial values.
            /// </summary>
            /// <param name="x">First Object Member.</param>
            /// <param name="y">Second Object Member.</param>
            /// <returns>True if both initial values are the same, false if at least one initial value is different.</returns>
            public bool Equals(KeyValuePair<IMember, Value> x, KeyValuePair<IMember, Value> y)
            {
                // With value comparison off, any two entries count as equal, so grouping depends
                // only on the hash code. This mode serves the Distinct step after the symmetric
                // difference.
                if (!this.m_CompareValues)
                {
                    return true;
                }

                TypeClass operandType = x.Key.TypeData.OperandType;
                // The operand type of the first entry's member decides how both values are
                // compared, so both entries are assumed to describe members of the same type.
                return CompleteComparer.CompareStringValues(x.Key, x.Value, y.Value, operandType);
            }

            /// <summary>
            /// Gives back an index number for the member.
            /// </summary>
            /// <param name="obj">Member.</param>
            /// <returns>Index number.</returns>
            public int GetHashCode(KeyValuePair<IMember, Value> obj)
            {
                // Hashing by full name rather than by member instance lets a source member and the
                // target member of the same name land in the same bucket.
                return obj.Key.GetFullName().GetHashCode();
            }

            /// <summary>
            /// Comparison only the initial values.
            /// </summary>
            /// <param name="x">The first object to compare.</param>
            /// <param name="y">The second object to compare.</param>
            /// <returns>True if the objects compare equal, otherwise false.</returns>
            public bool Equals(KeyValuePair<IList<int>, ClassicMemberValueTupel> x, KeyValuePair<IList<int>, ClassicMemberValueTupel> y)
            {
                if (!x.Key.SequenceEqual(y.Key))
                {
                    return false;
                }

                if (!this.m_CompareValues)
                {
                    return true;
                }

                TypeClass operandType = x.Value.Member.TypeData.OperandType;

                return CompleteComparer.CompareStringValues(x.Value.Member, x.Value.InitialValue, y.Value.InitialValue, operandType);
            }

            public int GetHashCode(KeyValuePair<IList<int>, ClassicMemberValueTupel> obj)
            {
                // The hash combines the indices in order, so it depends on their order. For
                // example, [1, 2] and [2, 1] hash differently.
                int hash = 0;
                foreach (int position in obj.Key)
                {
                    hash = unchecked((hash * 31) + position.GetHashCode());
                }

                return hash;
            }
        }

        private struct ClassicMemberValueTupel
        {
            public ClassicMemberValueTupel(Value initialValue, IMember member) : this()
            {
                this.InitialValue = initialValue;
                this.Member = member;
            }

            public Value InitialValue { get; }

            public IMember Member { get; }
        }

        /// <summary>
        /// Comparer class for the Object-Comparison to compare comments.
        /// </summary>
        private sealed class CommentComparer : IEqualityComparer<KeyValuePair<IMember, string>>
        {
            private readonly bool m_CompareComments;

            public CommentComparer(bool compareComments = true)
            {
                this.m_CompareComments = compareComments;
            }

            /// <summary>
            /// Comparison only the comments.
            /// </summary>
            /// <param name="x">First Member.</param>
            /// <param name="y">Second Member.</param>
            /// <returns>True if comments are the same, False if not.</returns>
            public bool Equals(KeyValuePair<IMember, string> x, KeyValuePair<IMember, string> y)
            {
                if (!this.m_CompareComments)
                {
                    return true;
                }

                // Comments are compared with ordinal-style invariant-culture equality. A
                // difference in case or whitespace counts as a change.
                return string.Equals(x.Value, y.Value, StringComparison.InvariantCulture);
            }

            /// <summary>
            /// Gives back an index number for the member.
            /// </summary>
            /// <param name="obj">Member.</param>
            /// <returns>Index number.</returns>
            public int GetHashCode(KeyValuePair<IMember, string> obj)
            {
                return obj.Key.GetFullName().GetHashCode();
            }
        }

        /// <summary>
        /// Compares the given lists by: Member names, count and values.
        /// </summary>
        /// <param name="sourceValuesByName">Initial values of the Source array.</param>
        /// <param name="targetValuesByName">Initial values of the Target array.</param>
        /// <param name="editScripts">List of edidScripts.</param>
        private void CompareTwoNameInitialValueLists(IDictionary<IMember, Value> sourceValuesByName, IDictionary<IMember, Value> targetValuesByName, List<IEditScript> editScripts)
        {
            // The symmetric difference keeps members whose start value differs or that appear on
            // one side only. Distinct with value comparison switched off merges the source and
            // target entries of one member, which share a full-name hash, so each member gets one
            // edit script.
            IEnumerable<KeyValuePair<IMember, Value>> initialValueDifferences = sourceValuesByName.SymmetricDifference(targetValuesByName, new DictionarySymetricDifferenceComparer()).Distinct(new DictionarySymetricDifferenceComparer(false));
            foreach (KeyValuePair<IMember, Value> entry in initialValueDifferences)
            {
                // The differing entry can come from either side. Its access path is therefore
                // resolved in both the source and the target view to get the matching pair.
                IMember sourceDiffMember = this.m_sourceMember.MemberView.Lookup(entry.Key.AccessPath).Member;
                IMember targetDiffMember = this.m_targetMember.MemberView.Lookup(entry.Key.AccessPath).Member;
                this.CreateDifferenceEntry(editScripts, sourceDiffMember, targetDiffMember, Reporter.ConflictType.InitialValue);
            }
        }

        /// <summary>
        /// Create a DifferenceEntry (EditScript), it describes the difference between two members.
        /// </summary>
        /// <param name="editScripts">EditScripts filled with DifferenceEntry's.</param>
        /// <param name="sourceDiffMember">Source member with difference.</param>
        /// <param name="targetDiffMember">Target member with difference.</param>
        /// <param name="conflictType">Kind of the difference.</param>
        private void CreateDifferenceEntry(List<IEditScript> editScripts, IMember sourceDiffMember, IMember targetDiffMember, Reporter.ConflictType conflictType)
        {
            // Both items carry the same conflict type, so the source and target sides of one entry
            // report the same kind of difference.
            InterfaceItemComparison sourceItem = new InterfaceItemComparison(sourceDiffMember, this.m_comparisonOptions, this.m_CompareCulture) { Conflict = conflictType };
            InterfaceItemComparison targetItem = new InterfaceItemComparison(targetDiffMember, this.m_comparisonOptions, this.m_CompareCulture) { Conflict = conflictType };
            // Every entry is recorded with index 0 and the start-value edit reason, including
            // entries for comment differences.
            editScripts.Add(new EditScript(sourceItem, 0, EditReason.StructuralDifferencesInTheStartValue, this.m_feedbackContext, targetItem));
        }

        /// <summary>
        /// Compares the given lists by: Position in the iteration of the for-loop, count and values.
        /// </summary>
        /// <param name="sourceValuesByPosition">Array SourceValues linked by position.</param>
        /// <param name="targetValuesByPosition">Array TargetValues linked by position.</param>
        /// <param name="editScripts">List of editscripts.</param>
        private void CompareTwoPositionInitialValueLists(IDictionary<IList<int>, ClassicMemberValueTupel> sourceValuesByPosition, IDictionary<IList<int>, ClassicMemberValueTupel> targetValuesByPosition, List<IEditScript> editScripts)
        {
            // This follows the same pattern as the name-based compare, except that entries are
            // keyed by position lists. Distinct merges the source and target entries of one
            // position, because Equals then only compares the position lists.
            IEnumerable<KeyValuePair<IList<int>, ClassicMemberValueTupel>> initialValueDifferences = sourceValuesByPosition.SymmetricDifference(targetValuesByPosition, new DictionarySymetricDifferenceComparer()).Distinct(new DictionarySymetricDifferenceComparer(false));
            foreach (KeyValuePair<IList<int>, ClassicMemberValueTupel> entry in initialValueDifferences)
            {
                this.FindMatchingPartsByPosition(entry, out IMember sourceDiffMember, out IMember targetDiffMember);
                this.CreateDifferenceEntry(editScripts, sourceDiffMember, targetDiffMember, Reporter.ConflictType.InitialValue);
            }
        }

        /// <summary>
        /// Transform a list of initial values linked by memberIDPath to a list of initial values linked by members.
        /// </summary>
        /// <param name="sourceValuesByIdPath">List of initial values of the source array linked by memberIDPath.</param>
        /// <param name="targetValuesByIdPath">List of initial values of the target array linked by memberIDPath.</param>
        /// <param name="targetValuesByName"> Initial values of the target array linked by member.</param>
        /// <returns>List of initial values for the source array linked by member.</returns>
        private IDictionary<IMember, Value> ConvertToInitialValuesByName(IDictionary<string, Value> sourceValuesByIdPath, IDictionary<string, Value> targetValuesByIdPath, out IDictionary<IMember, Value> targetValuesByName)
        {
            PEDictionary<IMember, Value> sourceValuesByMember = new PEDictionary<IMember, Value>(sourceValuesByIdPath.Count);
            // The target dictionary is sized by the source count as a capacity hint only. It still
            // grows if the target holds more values.
            targetValuesByName = new PEDictionary<IMember, Value>(sourceValuesByIdPath.Count);

            foreach (KeyValuePair<string, Value> sourceValue in sourceValuesByIdPath)
            {
                // Values whose ID path no longer resolves to a member in the view are skipped, so
                // they never produce a difference.
                IMember sourceMember = this.m_sourceMember.MemberView.Find(new MemberID(sourceValue.Key));
                if (sourceMember != null)
                {
                    // Add throws if two ID paths resolve to the same member instance.
                    sourceValuesByMember.Add(sourceMember, sourceValue.Value);
                }
            }

            foreach (KeyValuePair<string, Value> targetValue in targetValuesByIdPath)
            {
                IMember targetMember = this.m_targetMember.MemberView.Find(new MemberID(targetValue.Key));
                if (targetMember != null)
                {
                    targetValuesByName.Add(targetMember, targetValue.Value);
                }
            }

            return sourceValuesByMember;
        }

        /// <summary>
        /// Transform a list of initial values linked by memberIDPath to a list of initial values linked by positions.
        /// </summary>
        /// <param name="sourceValuesByIdPath">List of initial values of the source array linked by memberIDPath.</param>
        /// <param name="targetValuesByIdPath">List of initial values of the target array linked by memberIDPath.</param>
        /// <param name="targetValuesByPosition"> Initial values of the target array linked by position.</param>
        /// <returns>List of initial values for the source array linked by position.</returns>
        private PEDictionary<IList<int>, ClassicMemberValueTupel> ConvertToInitialValuesByPositionAndFilterDefaultValues(IDictionary<string, Value> sourceValuesByIdPath, IDictionary<string, Value> targetValuesByIdPath, out PEDictionary<IList<int>, ClassicMemberValueTupel> targetValuesByPosition)
        {
            PEDictionary<IList<int>, ClassicMemberValueTupel> sourceValuesByPosition = new PEDictionary<IList<int>, ClassicMemberValueTupel>();
            // The capacity is taken from the source count, as in the name-based conversion.
            targetValuesByPosition = new PEDictionary<IList<int>, ClassicMemberValueTupel>(sourceValuesByIdPath.Count);

            foreach (KeyValuePair<string, Value> sourceValue in sourceValuesByIdPath)
            {
                IMember member = this.m_sourceMember.MemberView.Find(new MemberID(sourceValue.Key));
                if (member != null)
                {
                    // The list is built from the element up to the array, so the innermost index
                    // comes first. For element [2][5] the list is [5, 2].
                    IList<int> position = CalculatePositionFromMember(this.m_sourceMember, member);

                    // Add throws if two members produce the same position list.
                    sourceValuesByPosition.Add(position, new ClassicMemberValueTupel(sourceValue.Value, member));
                }
            }

            foreach (KeyValuePair<string, Value> targetValue in targetValuesByIdPath)
            {
                IMember member = this.m_targetMember.MemberView.Find(new MemberID(targetValue.Key));
                if (member != null)
                {
                    TypeClass operandType = member.TypeData.OperandType;

                    // Target entries whose value equals the member's default value are dropped,
                    // while source entries are kept unfiltered. Only target values that differ
                    // from the default take part in the positional compare.
                    if (!CompleteComparer.CompareStringValues(member, targetValue.Value, new LiteralValue(member.DefaultValue, 0u), operandType))
                    {
                        IList<int> position = CalculatePositionFromMember(this.m_targetMember, member);

                        targetValuesByPosition.Add(position, new ClassicMemberValueTupel(targetValue.Value, member));
                    }
                }
            }

            return sourceValuesByPosition;
        }

        /// <summary>
        /// Get Initial values of members.
        /// </summary>
        /// <param name="targetValuesByIdPath">Initial values of the target array.</param>
        /// <returns>Initial values of the source array.</returns>
        private IDictionary<string, Value> GetInitialValuesByMemberId(out IDictionary<string, Value> targetValuesByIdPath)
        {
            IValuePartManager sourceValueAccess = Utilities.GetDeclaration(this.m_sourceMember).ValueAccess;
            // Values are gathered for the array member's ID path together with the paths below it.
            IDictionary<string, Value> sourceValuesByIdPath = sourceValueAccess.GetValuesByMatchingIdPath(this.m_sourceMember.MemberID, true);

            IValuePartManager targetValueAccess = Utilities.GetDeclaration(this.m_targetMember).ValueAccess;
            targetValuesByIdPath = targetValueAccess.GetValuesByMatchingIdPath(this.m_targetMember.MemberID, true);
            return sourceValuesByIdPath;
        }

        /// <summary>
        /// Calculates the position of a member from the given array member.
        /// </summary>
        /// <param name="arrayMember">The member.</param>
        /// <param name="member">The member can be the memberC so that it calculates the position from the arrayMember.</param>
        /// <returns>Returns the position list from the given array.</returns>
        private static List<int> CalculatePositionFromMember(IMember arrayMember, IMember member)
        {
            // The cast assumes every member found under the array also implements
            // IMemberContainer. Otherwise it throws InvalidCastException.
            var containerMember = (IMemberContainer)member;

            List<int> position = new List<int>();

            // The walk climbs through Parent until it reaches the array member itself. The member
            // must lie below arrayMember, otherwise the loop runs until Parent fails.
            while (!containerMember.Equals(arrayMember))
            {
                int pos = containerMember.Parent.Children.IndexOf(containerMember.MemberID);
                // IndexOf returns a negative value when the child's ID is not listed under its
                // parent. This is reported as an exception rather than recorded as a bogus
                // position.
                if (pos < 0)
                {
                    throw new ArgumentOutOfRangeException("the expectedMember with MemberID: " + containerMember.MemberID + " is not in the list");
                }

                position.Add(pos);
                containerMember = containerMember.Parent;
            }

            return position;
        }

        /// <summary>
        /// Find Matching parts of the given member by going up the arraystructure from the position.
        /// </summary>
        /// <param name="diff">difference.</param>
        /// <param name="sourceMember">Source member.</param>
        /// <param name="targetMember">Target member.</param>
        private void FindMatchingPartsByPosition(KeyValuePair<IList<int>, ClassicMemberValueTupel> diff, out IMember sourceMember, out IMember targetMember)
        {
            sourceMember = this.m_sourceMember;
            targetMember = this.m_targetMember;

            // The position list runs innermost first, so it is reversed to descend from the array
            // root. For [5, 2] this takes child 2, then child 5. Both sides must hold a child at
            // each index, or the indexer is hit with a position the other side lacks.
            foreach (int pos in diff.Key.Reverse())
            {
                sourceMember = sourceMember.Children[pos];
                targetMember = targetMember.Children[pos];
            }
        }

        /// <summary>
        /// Gets all comments grouped by members.
        /// </summary>
        /// <param name="member">Member to be compared.</param>
        /// <returns>Members and comments.</returns>
        private static PEDictionary<IMember, string> GetComments(IMember member)
        {
            CommentPartManager commentManager = Utilities.GetDeclaration(member).CommentManager;
            PEDictionary<string, CoreTextAttribute> commentPartOfMemberAndChildren = commentManager.GetCommentsByMatchingIdPath(member.MemberID, true);
            // The query includes the array member itself. Its own comment is removed so that only
            // element comments are compared.
            commentPartOfMemberAndChildren.Remove(member.MemberID.ToString());
            PEDictionary<IMember, string> commentsByMember = new PEDictionary<IMember, string>(commentPartOfMemberAndChildren.Count);
            foreach (KeyValuePair<string, CoreTextAttribute> memberIDComment in commentPartOfMemberAndChildren)
            {
                var singleComment = memberIDComment.Value;

                IMember referencedMember = FindMember(Utilities.GetDeclaration(member), new MemberID(memberIDComment.Key));
                // IDs that no longer resolve to a member are skipped, so their comments are never
                // reported.
                if (referencedMember != null)
                {
                    // Only the comment text in the global editing culture is compared. Differences
                    // in other languages are not reported.
                    commentsByMember.Add(referencedMember, singleComment[commentManager.GlobalEditingCulture]);
                }
            }

            return commentsByMember;
        }

        /// <summary>
        /// Find a member by using the declaration and member id.
        /// </summary>
        /// <param name="decl">Declaration which has the member.</param>
        /// <param name="memId">Id of the member.</param>
        /// <returns>The member object.</returns>
        private static IMember FindMember(IDeclaration decl, MemberID memId)
        {
            MemberAccess.MemberDataView dataView = Utilities.CreateDataView(decl, Constants.defaultViewElements);
            IMember member = dataView.FindPrivate(memId);

            // The data view is tried first. If it does not find the ID, the structural view of the
            // same declaration is searched, and null is returned when neither has the member.
            return member ?? decl.CreateStructuralView(Constants.defaultViewElements).Find(memId);
        }
    }
}
