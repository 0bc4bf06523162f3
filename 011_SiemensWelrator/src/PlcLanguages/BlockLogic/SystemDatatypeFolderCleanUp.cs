namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Libraries;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    ///     Class <see cref="SystemDatatypeFolderCleanUp" /> used for clean up unused elements in folder 'Type'.
    ///     It can be extended for other folders in later versions.
    /// </summary>
    internal class SystemDatatypeFolderCleanUp : IECPLSystemFolderBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SystemDatatypeFolderCleanUp"/> class.
        /// </summary>
        /// <param name="identProgramXRef">Ident ProgramXRef.</param>
        /// <param name="iecplSystemfolderIdentifier">Identifies the IECPL system folder</param>
        internal SystemDatatypeFolderCleanUp(
            IIdentManagerProgramXRef identProgramXRef,
            IIECPLSystemfolderIdentifier iecplSystemfolderIdentifier)
        {
            this.ProgramXRefViaIdents = identProgramXRef;
            this.IecplSystemfolderIdentifier = iecplSystemfolderIdentifier;
        }

        /// <summary>
        /// This method checks for unused blocks (including recursive).
        /// </summary>
        /// <param name="element">the core element</param>
        /// <param name="systemFolderToCleanUp">the folder where the check takes place</param>
        /// <param name="unusedBlocks">the current list of unused blocks</param>
        /// <returns>false if no uses found</returns>
        public bool CheckForUnusedTypesForDeletion(ICoreObject element, ICoreObject systemFolderToCleanUp, List<ICoreObject> unusedBlocks)
        {
            // An element already listed as unused returns false straight away. This also ends
            // recursion through types that reference each other.
            if (unusedBlocks.Contains(element))
            {
                return false;
            }

            var foundUsage = false;
            var unusedCount = unusedBlocks.Count;

            if (!this.TypeHasInstancesInUse(element, systemFolderToCleanUp))
            {
                var objectType = element.GetObjectType().Id;

                // Only UDTs, function block templates and system datatypes can be removed. Every
                // other object type is reported as used.
                if (objectType == UserTypeData.TypeId                        // UDT
                    || objectType == FunctionBlockTemplateData.TypeId        // E.g. FB in OPN
                    || objectType == SystemDatatypeData.TypeId)
                {
                    // The type counts as unused while its users are checked, so that types using each
                    // other end the recursion. A usage found takes it, and what was judged on it, out again.
                    unusedBlocks.Add(element);
                    foreach (ICoreObject interfaceUser in InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(element, false, true, false, false))
                    {
                        // A user of the type outside the folder always keeps the type. A user
                        // inside the folder keeps it only if that user is itself in use.
                        if (!interfaceUser.GetParent().Equals(systemFolderToCleanUp))
                        {
                            foundUsage = true;
                            break;
                        }
                        else
                        {
                            // This is checked again here because the entry check at the top would
                            // return false anyway. Skipping known-unused users avoids a call that
                            // cannot find a usage.
                            if (!unusedBlocks.Contains(interfaceUser))
                            {
                                if (this.CheckForUnusedTypesForDeletion(interfaceUser, systemFolderToCleanUp, unusedBlocks))
                                {
                                    foundUsage = true;
                                    break;
                                }
                            }
                        }
                    }

                    // These extra checks run even after a usage has been found, but short-circuit
                    // evaluation skips the calls in that case.
                    foundUsage = foundUsage || IsUdtVersionInTestMode(element);

                    if (objectType == UserTypeData.TypeId || objectType == SystemDatatypeData.TypeId)
                    {
                        foundUsage = foundUsage || TypeIsDatatypeRefForStructuredTag(element);
                    }

                    // if type is referenced by other blocks
                    foundUsage = foundUsage || ProgramXRefViaIdents.DetermineUsagesOfBlock(element).Any();
                }
                else
                {
                    // If not one of the above types -> don´t delete...
                    foundUsage = true;
                }
            }
            else
            {
                foundUsage = true;
            }

            if (foundUsage)
            {
                unusedBlocks.RemoveRange(unusedCount, unusedBlocks.Count - unusedCount);
            }

            return foundUsage;
        }

        private static bool IsUdtVersionInTestMode(ICoreObject udtCoreObject)
        {
            // Only a UDT that is an instance of a by-copy version object in state InTest counts as
            // used by this check.
            var instanceObject = udtCoreObject.GetLinkedObject(CoreObject.IsInstanceOf);
            if (instanceObject != null && instanceObject.IsTypeOf(typeof(UserTypeDataByCopyVersionObject)))
            {
                var libraryObjectAttributes = instanceObject.TryGetAttributeSet<Automation.ObjectFrame.ICoreLibObjectAttributes>();
                if (libraryObjectAttributes != null && libraryObjectAttributes.State == CoreLibObjectState.InTest)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
