/*
 * Groups the core objects whose external links changed into four categories (tags, types,
 * instructions and global constants), and reports whether any changed and which relation kinds are
 * affected. Null inputs become empty sequences, so both queries can call Any() on every category
 * without checking for null.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;

    internal sealed class ExternalLinkChanges
    {
        /// <summary>
        /// Each null argument is replaced by an empty sequence so that HasLinkChanges and
        /// ChangedLinkTypes can enumerate all four properties; the public setters do not apply this
        /// replacement.
        /// </summary>
        public ExternalLinkChanges(IEnumerable<ICoreObject> changedTags, 
                                   IEnumerable<ICoreObject> changedTypes,
                                   IEnumerable<ICoreObject> changedInstructions,
                                   IEnumerable<ICoreObject> changedGlobalConstants)
        {
            ChangedTags = changedTags ?? Enumerable.Empty<ICoreObject>();
            ChangedTypes = changedTypes ?? Enumerable.Empty<ICoreObject>();
            ChangedInstructions = changedInstructions ?? Enumerable.Empty<ICoreObject>();
            ChangedGlobalConstants = changedGlobalConstants ?? Enumerable.Empty<ICoreObject>();
        }

        /// <summary>
        /// Builds an instance with four empty sequences, for which HasLinkChanges is false and
        /// ChangedLinkTypes is RelationIdentifier.None.
        /// </summary>
        public static ExternalLinkChanges CreateEmptyInstance()
        {
            return new ExternalLinkChanges(null, null, null, null);
        }

        public IEnumerable<ICoreObject> ChangedTags { get; set; }
        public IEnumerable<ICoreObject> ChangedTypes { get; set; }
        public IEnumerable<ICoreObject> ChangedInstructions { get; set; }
        public IEnumerable<ICoreObject> ChangedGlobalConstants { get; set; }

        public bool HasLinkChanges
        {
            get
            {
                // Stops at the first non-empty category, so later sequences are not enumerated
                // once an earlier one has an item.
                return ChangedTags.Any()
                        || ChangedTypes.Any()
                        || ChangedInstructions.Any()
                        || ChangedGlobalConstants.Any();
            }
        }

        /// <summary>
        /// Sets one flag for each non-empty category: tags map to Tags, types to UserObjects,
        /// instructions to LibraryBlocks and global constants to UserConstants. For example,
        /// changed tags plus changed global constants give Tags | UserConstants.
        /// </summary>
        public RelationIdentifier ChangedLinkTypes
        {
            get
            {
                var identifier = RelationIdentifier.None;
                if (ChangedTags.Any())
                {
                    identifier |= RelationIdentifier.Tags;
                }

                if (ChangedTypes.Any())
                {
                    identifier |= RelationIdentifier.UserObjects;
                }

                if (ChangedInstructions.Any())
                {
                    identifier |= RelationIdentifier.LibraryBlocks;
                }

                if (ChangedGlobalConstants.Any())
                {
                    identifier |= RelationIdentifier.UserConstants;
                }

                return identifier;
            }
        }
    }
}
