using System;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Common.TestFramework;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Utilities.Commands
{
    /// <summary>
    /// Helpers that create master copies by copying source objects and pasting them into a master
    /// copy folder.
    /// </summary>
    public static class MasterCopyCommandExecution
    {
        /// <summary>
        /// Creates a master copy from the provided source objects in the given folder.
        /// </summary>
        /// <param name="viewWorkingContext">The view workingcontext needed for executing the command.</param>
        /// <param name="masterCopyFolder">The folder of the master copy.</param>
        /// <param name="sourceObjects">The source objects of the master copy.</param>
        public static void ExecuteCreateMasterCopy(
            IWorkingContext viewWorkingContext,
            IFObject masterCopyFolder,
            params IFObject[] sourceObjects)
        {
            // Unwraps each F-object to its core object and delegates to the overload below. A null
            // array or a null element throws here, before the overload's own checks run.
            ExecuteCreateMasterCopy(viewWorkingContext, masterCopyFolder, sourceObjects.Select(t => t.ExtractEncapsulatedCoreObject()).ToArray());
        }

        /// <summary>
        /// Creates a master copy from the provided source core objects in the given folder.
        /// </summary>
        /// <param name="viewWorkingContext">The view workingcontext needed for executing the command.</param>
        /// <param name="masterCopyFolder">The folder of the master copy.</param>
        /// <param name="sourceObjects">The source core objects of the master copy.</param>
        public static void ExecuteCreateMasterCopy(
            IWorkingContext viewWorkingContext,
            IFObject masterCopyFolder,
            params ICoreObject[] sourceObjects)
        {
            if (viewWorkingContext == null)
            {
                throw new ArgumentNullException(nameof(viewWorkingContext));
            }

            if (sourceObjects == null)
            {
                throw new ArgumentNullException(nameof(sourceObjects));
            }

            // The folder itself is not checked for null. It is passed as the paste target to the
            // copy-and-paste helper.
            CopyCutPasteCommandExecution.CopyAndPasteBlocksWithCommand(masterCopyFolder, viewWorkingContext, sourceObjects);
        }

        /// <summary>
        /// Creates a multi master copy from the provided source objects in the given folder.
        /// </summary>
        /// <param name="viewWorkingContext">The view workingcontext needed for executing the command.</param>
        /// <param name="masterCopyFolder">The folder of the master copy.</param>
        /// <param name="sourceObjects">The source objects of the master copy.</param>
        public static void ExecuteCreateMultiMasterCopy(
            IWorkingContext viewWorkingContext,
            IFObject masterCopyFolder,
            params IFObject[] sourceObjects)
        {
            if (viewWorkingContext == null)
            {
                throw new ArgumentNullException(nameof(viewWorkingContext));
            }

            if (sourceObjects == null)
            {
                throw new ArgumentNullException(nameof(sourceObjects));
            }

            // This uses the multi master copy variant, so all sources go into one master copy
            // instead of one copy per object.
            CopyCutPasteCommandExecution.CopyAndPasteBlocksWithMultiMasterCopyCommand(masterCopyFolder, viewWorkingContext, sourceObjects.Select(t => t.ExtractEncapsulatedCoreObject()).ToArray());
        }
    }
}
