/*
 * Validates names and types of block interface members for failsafe blocks. ValidateName refuses
 * members in the Input, Output and InOut sections of a main safety block, using the check in
 * ExtensionBase. ValidateType runs a fixed order: references are rejected, then certain migrated
 * data block types are accepted early, then the failsafe type supplier decides, and finally FB and
 * multi-instance types must name a block that the helper accepts as a multi-instance. Rejections
 * come back as ClientInfo values; only null arguments throw.
 */
using System;
using Siemens.Welrator.Safety.Editors.KopFup.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Editors.KopFup.BlockInterface
{
    /// <summary>
    /// (coding guidelines 1.4.1.6 e))
    /// </summary>
    internal class ParameterValidationExtension : ExtensionBase, IValidationExtension
    {
        /// <summary>
        /// Message id used for every type rejection here that does not come from the type
        /// supplier's own error report.
        /// </summary>
        private const string ErrorNoValidBlockTypeFeedbackId = "S7FGS_ERR_NO_VALID_BLOCK_ITF_TYPE";
        private readonly IInterfaceTypeSupplier m_InterfaceTypeSupplier;
        private readonly IInterfaceExtensionHelper m_InterfaceExtensionHelper;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        #region CTORs
        public ParameterValidationExtension(IInterfaceTypeSupplier typeSupplier, IInterfaceExtensionHelper interfaceExtensionHelper, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_InterfaceTypeSupplier = typeSupplier ?? throw new ArgumentNullException("typeSupplier");
            m_InterfaceExtensionHelper = interfaceExtensionHelper ?? throw new ArgumentNullException("interfaceExtensionHelper");
            m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException("failsafeObjectFactory");
        }
        #endregion

        ClientInfo IValidationExtension.ValidateName(IMember member, string nameToValidate)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            ClientInfo clientInfo;
            // The error from IsMainSafety is passed through unchanged; every other name is
            // accepted.
            if (IsMainSafety(member.MemberView.Block, member.Section, out clientInfo))
            {
                return clientInfo;
            }

            return ClientInfo.Success;
        }

        ClientInfo IValidationExtension.ValidateType(IMember member, ISupportedType type)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // References may not be supported by all sections here. This is checkt by the PL-IF at all sections before.
            if (member.TypeData.IsReference)
            {
                return new ClientInfo("FeedbackSafetyTia", ErrorNoValidBlockTypeFeedbackId, type.TypeName);
            }

            // An accepted migrated type skips both the type supplier and the multi-instance check.
            if (ValidateMigratedTypes(member, type))
            {
                return ClientInfo.Success;
            }

            // we've got our own type system.
            Section section = member.Section;
            IErrorReport error;
            // The supplier gets the member's type data, its array flag, the proposed type and the
            // section. On failure error may be null, in which case a generic message carrying the
            // type name is used.
            if (!m_InterfaceTypeSupplier.IsSupported(member.TypeData, member.TypeData.IsArray, type, section, out error))
            {
                if (error != null)
                {
                    // The supplier's own service id, message and parameters are forwarded as they
                    // are.
                    return new ClientInfo(error.ServiceId, error.ErrorMessage, error.MessageParameterList);
                }
                else
                {
                    return new ClientInfo("FeedbackSafetyTia", ErrorNoValidBlockTypeFeedbackId, type.TypeName);
                }
            }

            // Since the type is supported, I can check for FBs and multiinstanceds here.
            if ((type.OperandType == TypeClass.TYPE_CLASS_FB
                    || type.OperandType == TypeClass.TYPE_CLASS_FB_FROM_MULTI_INST)
                && (type.ExternalObject == null || !m_InterfaceExtensionHelper.CanBeUsedAsMultiInstance(type.ExternalObject)))
            {
                // Reached for an FB or multi-instance type that has no external block, or whose
                // block the helper refuses.
                return new ClientInfo("FeedbackSafetyTia", ErrorNoValidBlockTypeFeedbackId, type.TypeName);
            }

            return ClientInfo.Success;
        }

        /// <summary>
        /// Always reports that AT constructs are supported.
        /// </summary>
        bool IValidationExtension.IsAtConstructSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns true only for this case: the member's external type is a data block whose header
        /// author is DSAFETY1 or starts with FALG, and the proposed type is a DB, FC or function.
        /// Example: such a block with a DB type returns true. The same block with an FB type
        /// returns false and goes on to the normal checks.
        /// </summary>
        private bool ValidateMigratedTypes(IMember member, ISupportedType type)
        {
            // Coding guidelines 1.4.1.6 e)
            ICoreObject typeData = member.MemberView.TypeData.GetExternalType();
            if (typeData != null && typeData.IsTypeOf(typeof(DataBlockData)))
            {
                // Create is used here, not TryCreate, and the result is still checked for null.
                IOfflineBlockBase dataBlock = ((IAbstractFailsafeObjectFactory<ICoreObject>)m_FailsafeObjectFactory).Create<IOfflineBlockBase>(typeData);
                if (dataBlock != null && (dataBlock.HeaderAuthor == "DSAFETY1" || (dataBlock.HeaderAuthor.StartsWith("FALG"))))
                {
                    if (type.OperandType == TypeClass.TYPE_CLASS_DB
                            || type.OperandType == TypeClass.TYPE_CLASS_FC
                            || type.OperandType == TypeClass.TYPE_CLASS_FUNCTION)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
