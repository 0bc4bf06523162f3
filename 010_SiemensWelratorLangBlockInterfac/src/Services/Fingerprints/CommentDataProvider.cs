using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.ObjectModel;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints
{
    internal sealed class CommentDataProvider : DataProviderBase, IComparer<KeyValuePair<string, CoreTextAttribute>>
    {
        internal CommentDataProvider(IDeclaration decl)
            : base(decl) { }

        protected override FingerprintDataProviderResult ProvideData()
        {
            // A declaration without a root part reports no members and adds nothing to the
            // fingerprint.
            if (Declaration.RootPart == null)
            {
                return new FingerprintDataProviderResult(DataProviderReturnCode.NoMembers);
            }

            ProvideCommentData();

            return new FingerprintDataProviderResult(DataProviderReturnCode.Ok);
        }

        void ProvideCommentData()
        {
            // No comments means no fingerprint data is added, but the result is still Ok.
            PEDictionary<string, CoreTextAttribute> comments = Declaration.CommentManager.GetComments();
            if (comments == null || comments.Count == 0)
            {
                return;
            }

            IEnumerable<KeyValuePair<string, CoreTextAttribute>> sortedComments = GetSortedComments(comments);

            AddCommentsToDataSink(sortedComments);
        }

        void AddCommentsToDataSink(IEnumerable<KeyValuePair<string, CoreTextAttribute>> sortedComments)
        {
            // One provider instance is reused; each data source must read the identifier before
            // the next iteration sets it.
            var memberIdentifierProvider = new MemberIdentifierProvider();

            foreach (KeyValuePair<string, CoreTextAttribute> pair in sortedComments)
            {
                memberIdentifierProvider.Identifier = pair.Key;
                DataSink.AddData(new CoreTextAttributeDataSource(pair.Value, memberIdentifierProvider));
            }
        }

        IEnumerable<KeyValuePair<string, CoreTextAttribute>> GetSortedComments(IDictionary<string, CoreTextAttribute> comments)
        {
            // copy comments in big chunks
            var sortedComments = new KeyValuePair<string, CoreTextAttribute>[comments.Count];
            // remember start index of the chunk
            int pairIndex = 0;
            foreach (KeyValuePair<string, CoreTextAttribute> comment in comments)
            {
                string memberId = comment.Key;
                CoreTextAttribute attribute = comment.Value;
                // Entries with an empty id or no attribute are skipped without error, unlike ids
                // that cannot be resolved, which throw.
                if (!memberId.IsNullOrEmpty() && attribute != null)
                {
                    var containerId = new MemberID(memberId);
                    // The member is looked up in the data view first, then in the structural view.
                    var container = DataView.FindPrivate(containerId) ?? StructuralView.FindPrivate(containerId);
                    if (container == null)
                    {
                        throw new BlockInterfaceException(string.Format("{0}: could not find member with ID '{1}' for comment '{2}'", Declaration, memberId, attribute));
                    }

                    // Comments of members not visible to the user are left out of the fingerprint.
                    if (!container.IsUserVisible)
                    {
                        continue;
                    }

                    string name = GetCompleteMemberName(container);
                    sortedComments[pairIndex++] = Misc.MakePair<string, CoreTextAttribute>(name, attribute);
                }
            }

            // sort the chunks copied into the array afterwards and skip superfluous comments to save a copy
            Array.Sort(sortedComments, 0, pairIndex, this);
            return sortedComments.Take(pairIndex);
        }

        /// <summary>
        /// Compare method to sort comments based on their names
        /// This is not for equality comparison! Member names are case insensitive and all instances of
        /// the same project must get the same comment position for it to not affect fingerprint stability.
        /// Not sorting culture-specific is important here, because depending on the language settings, names consisting
        /// of numerical characters and ASCII characters could be sorted differently.
        /// </summary>
        int IComparer<KeyValuePair<string, CoreTextAttribute>>.Compare(
            KeyValuePair<string, CoreTextAttribute> x,
            KeyValuePair<string, CoreTextAttribute> y)
        {
            // Ordinal ignore-case keeps the order the same for any culture; names equal except for
            // case have no stable relative order.
            return string.Compare(x.Key, y.Key, System.StringComparison.OrdinalIgnoreCase);
        }

        #region Private Class MemberIdentifierProvider
        private sealed class MemberIdentifierProvider : IContentIdentificationProvider
        {
            public string Identifier { set; private get; }

            public byte[] Identification()
            {
                // The member name is the identification, so renaming a member changes the
                // fingerprint even if its comment stays the same.
                return Encoding.UTF8.GetBytes(Identifier);
            }
        }
        #endregion
    }
}
