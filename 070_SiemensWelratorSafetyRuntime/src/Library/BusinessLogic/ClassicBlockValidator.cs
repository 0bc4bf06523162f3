/*
 * Checks whether a classic-CPU block that comes from the system library complies with the safety
 * system version set in its CPU's F-program settings. CanValidate both answers whether the block
 * qualifies and stores it, and Validate then works on that stored block, so CanValidate must be
 * called first. Validate looks up the library element description by the block's version GUID. It
 * raises SafetyVersionChanged only when that description reports non-compliance.
 */
using System;
using System.Globalization;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;

using IFBlock = Siemens.Welrator.Safety.Interface.FOM.IFBlock;


namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    internal class ClassicBlockValidator : IFBlockSafetyVersionValidator
    {
        public ClassicBlockValidator(ILibraryKnowHow libraryKnowHow)
        {
            if (libraryKnowHow == null) throw new ArgumentNullException("libraryKnowHow");

            m_LibraryKnowHow = libraryKnowHow;
        }

        public Siemens.Welrator.Safety.Interface.FailsafeLibrary.BlockSafetyVersionStatus Validate()
        {
            // Without a prior CanValidate call no block is stored, and validation stops here.
            if (m_BlockToValidate == null) throw new System.ArgumentException("m_BlockToValidate");

            if (m_LibraryKnowHow.GetFLibElementDecrByVersionGuid(GetVersionGuid(m_BlockToValidate))
                                .CompliesToSafetySystem(m_BlockToValidate.FCpu.FProgramSettings.SafetySystemVersion) == false)
            {
                // The event fires before the NotSafetyCompliant result is returned; a compliant
                // block raises nothing.
                if (SafetyVersionChanged != null) SafetyVersionChanged();
                return Siemens.Welrator.Safety.Interface.FailsafeLibrary.BlockSafetyVersionStatus.NotSafetyCompliant;
            }

            return Siemens.Welrator.Safety.Interface.FailsafeLibrary.BlockSafetyVersionStatus.Compliant;
        }

        public bool CanValidate(Siemens.Welrator.Safety.Interface.FOM.IFBlock blockToValidate)
        {
            if (blockToValidate == null) throw new System.ArgumentNullException("blockToValidate");

            // The block is stored even when the method returns false.
            m_BlockToValidate = blockToValidate;
            return blockToValidate.FCpu.TypeInformation.IsClassic &&
                blockToValidate.OriginateFromSystemLibrary;
        }

        public event FBlockSafetyVersionValidationChanged SafetyVersionChanged;

        private string GetVersionGuid(IFBlock block)
        {
            // The GUID's default string form is upper-cased with the invariant culture, so the
            // lookup key does not depend on the current culture.
            return block.GetFBlockExtension<IFLibraryBlock>().VersionGuid.ToString().ToUpper(CultureInfo.InvariantCulture);
        }

        private readonly ILibraryKnowHow m_LibraryKnowHow;

        private IFBlock m_BlockToValidate;
    }
}
