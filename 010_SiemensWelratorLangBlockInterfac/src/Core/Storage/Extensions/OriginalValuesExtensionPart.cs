/*
 * Holds the original constant values of a block interface as a values part of kind
 * OriginalConstants. When an undo changes it, it drops its cached values so they are read again
 * from storage.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions
{
    internal sealed class OriginalValuesExtensionPart : ValuesExtensionPartBase
    {
        public OriginalValuesExtensionPart(IStorageManager manager, ICoreObject valuesPart)
            : base(manager, valuesPart, InterfacePartKind.OriginalConstants)
        {
        }

        public OriginalValuesExtensionPart(IXmlPartRoot root)
            : base(root, InterfacePartKind.OriginalConstants)
        {
        }

        public override void ChangedDuringUndo()
        {
            base.ChangedDuringUndo();
            // Clearing the cache here defers the read to the next access of the values, and any
            // unsaved edits are discarded.
            ReloadFromStorage();
        }
    }
}
