using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Linq;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Util functions for KHP blocks
    /// </summary>
    public static class KhpBlockUtilities
    {
        /// <summary>
        /// Const for expando attribute to store the protection version id
        /// </summary>
        public const string ExpandoAttributeVersionId = "ProtectionVersionId";
        /// <summary>
        /// Const for expando attribute to store the protection salt
        /// </summary>
        public const string ExpandoAttributeSalt = "ProtectionSalt";
        /// <summary>
        /// Const for expando attribute to store the protection IV
        /// </summary>
        public const string ExpandoAttributeIv = "ProtectionIV";
        /// <summary>
        /// Const for expando attribute to store if a protection has a family protection
        /// </summary>
        public const string ExpandoAttributeFamilyProtection = "FamilyProtection";
        /// <summary>
        /// Const for expando attribute to store the password id
        /// </summary>
        public const string ExpandoAttributePasswordId = "PasswordId";
        /// <summary>
        /// Const for expando attribute to store the verification tag
        /// </summary>
        public const string ExpandoAttributeVerificationTag = "VerificationTag";

        /// <summary>
        /// According to <see cref="ModelVersions"/>
        /// MinimumSupportedModelVersion = 11.0.2.0
        /// V12.0 = 12.0.1.0
        /// V13.0 = 13.0.0.0
        /// V13SP1 is not existing.
        /// This function returns true if the model version of the given block corresponds to one of these three values
        /// and the block is know how protected.
        /// This function is used to check if there are any KHP blocks of these versions in a project.
        /// Currently we want to block S7DCl metafile generation when KHP blocks V13SP1 are existing in a project.
        /// One of the possible resolvings of this scenario is to disable the generation of S7DCl metafiles when such KHP blocks are existing in a project.
        /// </summary>
        /// <param name="coreBlock"></param>
        /// <returns></returns>
        public static bool IsKhpBlockFromSmallerV13SP1(ICoreObject coreBlock)
        {
            // ReSharper disable once UseNullPropagation
            if (coreBlock == null)
            {
                throw new ArgumentNullException(nameof(coreBlock));
            }

            // A block without the model version expando counts as not affected, so unprotected or
            // unmarked blocks never stop metafile generation.
            Version version = GetKhpModelVersion(coreBlock);
            if (version == null)
            {
                return false;
            }

            // Only these three exact versions match; any other version, older or newer, returns
            // false, so this is an equality test and not a range test.
            return version.Equals(ModelVersions.V11_00_02_00) ||
                   version.Equals(ModelVersions.V12_00_01_00) ||
                   version.Equals(ModelVersions.V13_00_00_00);
        }

        /// <summary>
        /// Check whether the protected block is protected with an older Know-how protection version than V13
        /// </summary>
        /// <param name="block">Block to check</param>
        /// <returns>True if protected block is protected with V11-12</returns>
        public static bool IsSmallerV13SP1KHPBlock(this IBlock block)
        {
            // A null block or one without know-how protection is reported as not old rather than
            // raising an error.
            if (block == null || !block.IsKnowHowProtected)
            {
                return false;
            }

            // The cast assumes every IBlock passed here is also an IBusinessLogicObject; any other
            // block type throws InvalidCastException.
            return IsKhpBlockFromSmallerV13SP1(((IBusinessLogicObject)block).CoreObject);
        }

        /// <summary>
        /// Check whether the protected block is protected with an older Know-how protection
        /// The code for the KHP was changed with V14 - from that version on only sources are refeenced in KHP-blocks
        /// Thios function checks for a protection version smaller V14
        /// </summary>
        /// <param name="block">Block to check</param>
        /// <returns>True if protected block is protected with prior to V14</returns>
        public static bool IsKhpBeforeV14(this IBlock block)
        {
            if (block == null || !block.IsKnowHowProtected)
            {
                return false;
            }

            var modelVersion = GetKhpModelVersion(((IBusinessLogicObject)block).CoreObject);         
            // A missing model version yields false, so a protected block without the expando is
            // never treated as pre-V14.
            return modelVersion != null && modelVersion < ModelVersions.V14_00_00_00;
        }

        /// <summary>
        /// Get the model version of a KHP block from the expando
        /// </summary>
        /// <param name="block">Block where the model version should be retrieved from</param>
        /// <returns></returns>
        public static Version GetKhpModelVersion(ICoreObject block)
        {
            String versionFromExpando = block.GetIECPLExpandoData<string>("KHP_BLOCK_MODEL_VERSION", (String)null);
            return versionFromExpando == null ? null : new Version(versionFromExpando);
        }

        internal static bool IsSmallerThanCurrentVersionKHPBlock(IBlock block)
        {
            if (block == null) { throw new ArgumentNullException(nameof(block)); }

            var coreObj = ((IBusinessLogicObject)block).CoreObject;
            // Blocks without core protection are never reported as outdated, whatever version
            // expando they carry.
            if (coreObj == null || coreObj.GetCoreProtection() == Siemens.Automation.ObjectFrame.CoreProtection.None) { return false; }

            // The three old versions are excluded on purpose, so this answers false for them even
            // though they are lower than the current type version.
            if (IsKhpBlockFromSmallerV13SP1(coreObj)) { return false; }

            var modelVersion = GetKhpModelVersion(((IBusinessLogicObject)block).CoreObject);
            return modelVersion == null || modelVersion < coreObj.GetObjectType().Version;
        }

        /// <summary>
        /// Checks generically whether the given block has a block type that could be
        /// know how protected by definition to a block type known to KH Protection.
        /// This check should cover both ObDB and FB/FC protection.
        /// </summary>
        internal static bool IsProtectableBlockType(ICoreObject coreObject)
        {
            if (coreObject == null) { return false; }

            var objectType = coreObject.GetObjectType().Id;
            // Only code blocks and data blocks qualify; a null object yields false instead of
            // throwing.
            return objectType == CodeBlockData.TypeId || objectType == DataBlockData.TypeId;
        }
    }
}
