/*
 * Gives a block interface a storage manager that can only be read: it passes its arguments
 * unchanged to StorageManager, but refuses to mark XML parts as modified and offers no error
 * store.
 */
using System;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.ObjectFrame;
using System.Diagnostics;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    [DebuggerDisplay("[SHADOW] {m_Declaration}")]
    internal sealed class StorageManagerShadow : StorageManager
    {
        #region Construction

        public StorageManagerShadow(ICoreObject block, ICoreObject root, IWorkingContextExtensionFacade workingContextExtensionFacade)
            : base(block, root, workingContextExtensionFacade)
        {
        }

        #endregion

        #region StorageManager Members

        public override void AddDirtyPart(XmlPartBase xmlPart)
        {
            // Any write attempt fails at once with NotSupportedException naming the declaration,
            // so no part is ever marked dirty through a shadow.
            throw new NotSupportedException(this.Declaration + ": must not modify data in a shadow-BL!");
        }

        public override IErrorStore ErrorStore
        {
            get
            {
                // Reading the property throws instead of returning null, so callers must not ask a
                // shadow for errors.
                throw new BlockInterfaceException(this.Declaration + ": The shadow storage manager does not provide an error store at the moment.");
            }
        }

        #endregion
    }
}
