/*
 * Gathers, for one block, the interface parts touched by an undo so that the block's declaration
 * can replay them. Each part is sorted by its kind. Default-value, comment and UDA parts are held
 * in single slots, other changed parts go to ChangedParts, and parts whose links changed go to
 * LinkChangedParts. AddRoot and AddPart are the entry points, and both route through ChangedPart
 * or HandleExtensionPart before the caller reads the properties.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Undo
{
    internal sealed class BlockUndoChanges : IBlockUndoChanges
    {
        #region Construction

        public BlockUndoChanges(ICoreObject block)
        {
            // A block is required because it is the key the changes are grouped under and the
            // object whose declaration executes the undo.
            Block = block ?? throw new ArgumentNullException(nameof(block));
            ChangedParts = new List<ICoreObject>(4);
            LinkChangedParts = new List<ICoreObject>();
        }

        #endregion

        #region Public methods

        public void AddRoot(ICoreObject rootPart)
        {
            if (rootPart == null)
            {
                throw new ArgumentNullException(nameof(rootPart));
            }

            ChangedPart(rootPart);
        }

        public void AddPart(ICoreObject part, IObjectChanges changes)
        {
            if (part == null)
            {
                throw new ArgumentNullException(nameof(part));
            }

            if (changes == null)
            {
                throw new ArgumentNullException(nameof(changes));
            }

            // A created part is only checked for an extension kind. A created part of any other
            // kind lands in neither list, and its link changes are not examined.
            if (changes.IsCreated)
            {
                HandleExtensionPart(part);
                return;
            }

            // A part whose content and links both changed can appear in ChangedParts and in
            // LinkChangedParts.
            if (changes.IsChanged)
            {
                ChangedPart(part);
            }

            if (FilterLinks(part, changes))
            {
                LinkChangedParts.Add(part);
            }
        }

        public ICoreObject Block { get; }

        /// <summary>
        /// When true, the dispatcher does not pass these changes to the block's declaration.
        /// </summary>
        public bool Ignore { get; set; }

        public List<ICoreObject> ChangedParts { get; }

        public List<ICoreObject> LinkChangedParts { get; }

        /// <summary>
        /// Only one part per extension kind is kept, so a later part of the same kind replaces the
        /// earlier one.
        /// </summary>
        public ICoreObject ChangedCommentPart { get; private set; }

        public ICoreObject ChangedValuePart { get; private set; }

        public ICoreObject ChangedUdaPart { get; private set; }

        #endregion

        #region Helper

        /// <summary>
        /// Stores the part in the slot for its kind and returns true for default-value, comment and
        /// UDA kinds. For any other kind nothing is stored, and false tells ChangedPart to treat it
        /// as an ordinary part.
        /// </summary>
        private bool HandleExtensionPart(ICoreObject part)
        {
            var partData = part.GetAttributeSet<IInterfacePartData>();
            switch (partData.Kind)
            {
                case InterfacePartKind.DefaultValue:
                {
                    ChangedValuePart = part;
                    return true;
                }

                case InterfacePartKind.Comment:
                {
                    ChangedCommentPart = part;
                    return true;
                }

                case InterfacePartKind.Uda:
                {
                    ChangedUdaPart = part;
                    return true;
                }

                default:
                {
                    return false;
                }
            }
        }

        private void ChangedPart(ICoreObject changedPart)
        {
            if (!HandleExtensionPart(changedPart))
            {
                ChangedParts.Add(changedPart);
            }
        }

        /// <summary>
        /// Parts with neither link changes nor fixed-index position changes are excluded. Parts of
        /// any type other than exactly the version root are included. A version root counts only
        /// when one of its changed fixed-index links belongs to the UsedParts relation, so its
        /// other link edits are ignored.
        /// </summary>
        private bool FilterLinks(ICoreObject changedCoreObject, IObjectChanges objectChanges)
        {
            if (!objectChanges.IsLinksChanged && !objectChanges.IsFixedIndexLinksPositionChanged)
            {
                return false;
            }

            if (!changedCoreObject.IsExactTypeOf(InterfaceVersionRootData.TypeId))
            {
                return true;
            }

            return objectChanges.GetChangedFixedIndexLinks().Any(a => a.Relation.Id == InterfaceVersionRootData.UsedParts);
        }

        #endregion
    }
}
