/*
 * Verifies that each line of a block interface's root part carries the internal id belonging to
 * its section. Each mismatch is logged, and when repair is set the id is rewritten and the
 * containing part is marked dirty. The expected id comes from the member extension wrapper, which
 * parses the line name to a section and maps that section to an id. A line named "Base" instead
 * expects a fixed id. Nothing is returned, so the caller's combined result is not affected.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
    /// <summary>
    /// Provides a possibility to check the sectionids.
    /// </summary>
	internal class CheckAndRepairSectionIDs : ICheckAndRepairSectionIDs
    {
        /// <summary>
        /// Gets the MemberExtensionWrapper.
        /// </summary>
        private IMemberExtensionWrapper MemberExtensionWrapper { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckAndRepairSectionIDs"/> class.
        /// </summary>
        internal CheckAndRepairSectionIDs(IMemberExtensionWrapper memberExtensionWrapper)
        {
            this.MemberExtensionWrapper = memberExtensionWrapper ?? throw new ArgumentNullException(nameof(memberExtensionWrapper));
        }

        /// <inheritdoc/>
        public void CheckAndRepair(IDeclaration declaration, bool repair, IConsistencyLogger logger)
        {
            var partRoot = declaration.StorageManager.Root.StorageRootPart;
            // Only a root of kind Interface is checked; library blocks, instance DBs and all other
            // part kinds are left untouched.
            if (partRoot.Kind != InterfacePartKind.Interface || declaration.IsLibraryBlockOrIDB || declaration.IsInstanceDB)
            {
                return;
            }

            foreach (ILine l in partRoot.LineCollection)
            {
                // Precondition: every line in the root collection must be an IXmlPartLine,
                // otherwise this cast throws InvalidCastException.
                var line = (IXmlPartLine)l;
                uint expectedId = 49u;
                if (line.Name != "Base")
                {
                    // For every name other than "Base", the name is read as a section and the
                    // expected id is derived from that section.
                    var section = this.MemberExtensionWrapper.TryParseSection(line.Name);
                    expectedId = this.MemberExtensionWrapper.MapSectionId(section);
                }

                if (expectedId == line.Id)
                {
                    continue;
                }

                logger.LogInvalidSectionId(line);
                if (repair)
                {
                    // After the id changes, the containing part is flagged dirty so that it counts
                    // as modified.
                    line.SetInternalID(expectedId);
                    line.ContainingPart.SetDirty(true);
                }
            }
        }
    }
}
