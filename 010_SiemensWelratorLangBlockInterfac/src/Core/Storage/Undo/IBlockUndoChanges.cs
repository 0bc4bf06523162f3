/*
 * Gathers the parts touched on one block so they can be taken into undo. Changed and link-changed
 * parts are lists. Comment, value and UDA changes are single parts, and a root is added on its
 * own.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface.Core.Extension;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Extension.UDA;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Undo
{
    internal interface IBlockUndoChanges
    {
        ICoreObject Block { get; }

        /// <summary>
        /// If set to true, the undo parts won't be added to the parent.
        /// </summary>
        bool Ignore { get; set; }

        List<ICoreObject> ChangedParts { get; }

        List<ICoreObject> LinkChangedParts { get; }

        ICoreObject ChangedCommentPart { get; }

        ICoreObject ChangedValuePart { get; }

        ICoreObject ChangedUdaPart { get; }

        void AddRoot(ICoreObject rootPart);

        /// <summary>
        /// Each part comes with its IObjectChanges record.
        /// </summary>
        void AddPart(ICoreObject part, IObjectChanges changes);
    }
}
