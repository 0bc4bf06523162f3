/*
 * Checks whether a safety block that comes from the system library and runs on a Plus F-CPU
 * matches a version recorded in the library know-how. CanValidate filters the block and stores it,
 * and Validate then works only on that stored block, so CanValidate must have returned true first.
 * Subclasses decide which blocks they accept and which recorded safety system versions count as
 * compliant. When no recorded input passes that version check, Validate raises
 * SafetyVersionChanged before it reports a deviation.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    internal abstract class BlockVersionValidatorBase : IFBlockSafetyVersionValidator
    {
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        /// <summary>
        /// Set only when CanValidate passes its system-library and Plus checks; each later passing
        /// call replaces it, so one validator instance holds only the last such block.
        /// </summary>
        private IFBlock m_BlockToValidate;
        protected BlockVersionValidatorBase(ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            if (libraryKnowHowPlus == null)
            {
                throw new ArgumentNullException("libraryKnowHowPlus");
            }
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
        }

        #region Implementation of IFBlockSafetyVersionValidator

        public bool CanValidate(IFBlock blockToValidate)
        {
            if (!blockToValidate.OriginateFromSystemLibrary
                   || !blockToValidate.FCpu.TypeInformation.IsPlus)
            {
                return false;
            }
            m_BlockToValidate = blockToValidate;
            return CanValidateBlock();
        }

        protected abstract bool CanValidateBlock();

        public BlockSafetyVersionStatus Validate()
        {

            // Library inputs are found by block name and kept only where the subclass accepts
            // their safety system version.
            var loadedVersions = m_LibraryKnowHowPlus.GetInputs(m_BlockToValidate.Name)
                .Where(i => IsVersionCompliant(m_BlockToValidate, i.SafetySystemVersion))
                .ToList();
            if (loadedVersions.Any())
            {
                foreach (ILibElementInput libItem in loadedVersions)
                {
                    ILibElementInfo elmInfo = m_LibraryKnowHowPlus.GetLibElementInfo(libItem);

                    var testBlock = m_BlockToValidate.GetFBlockExtension<IFLibraryBlock>();
                    if (testBlock != null)
                    {
                        
                        // The library element stores its version GUID as text, and new Guid throws
                        // FormatException for text that is not a GUID. The first matching input
                        // wins: with compliant inputs A and B where only B matches, the result is
                        // still FullyCompliant.
                        if (testBlock.VersionGuid.Equals(new Guid(elmInfo.VersionGuid)))
                        {
                            return BlockSafetyVersionStatus.FullyCompliant;
                        }
                    }
                }
                // Reached when compliant inputs exist but none matches, or when the block has no
                // IFLibraryBlock extension; the change event is not raised on this path.
                return BlockSafetyVersionStatus.RevisionDeviates;
            }
            OnSafetyVersionChanged();
            return BlockSafetyVersionStatus.RevisionDeviates;          
        }
        #endregion

        protected abstract bool IsVersionCompliant(IFBlock blockToValidate, string safetyVersionOfCurrentBlock);

        public event FBlockSafetyVersionValidationChanged SafetyVersionChanged;

        private void OnSafetyVersionChanged()
        {
            if (SafetyVersionChanged != null)
            {
                SafetyVersionChanged();
            }
        }
    }
}
