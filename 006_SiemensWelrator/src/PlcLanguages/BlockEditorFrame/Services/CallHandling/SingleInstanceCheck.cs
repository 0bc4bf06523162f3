/*
 * Checks a proposed instance data block name for a call and decides whether it names an existing
 * suitable instance, is free for a new instance, or is an error, passing a message back through an
 * out parameter. CheckEntityName and CheckNamespace validate namespace and entity name with a
 * validator made by the name constraint factory. CheckInstanceName instead uses the block
 * service's uniqueness test. All three rely on CheckExistingDb, which looks the name up under the
 * caller and matches a found data block against the callee or the required type.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using global::Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using NameService = Siemens.Automation.ObjectFrame.NameService;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
	internal class SingleInstanceCheck : InstanceCheck
	{
		/// <summary>
		/// The uniqueness validator and constraint factory are stored here without null checks; the
		/// factory is only checked when a namespace-aware check runs.
		/// </summary>
		public SingleInstanceCheck(ICoreObject caller, ICoreObject callee, ICoreObject requiredType, IBlockService blockService, VELVOTROLibraryService plcLibraryService, IUniquenessValidator uniquenessValidator, INameConstraintFactory nameConstraintFactory)
			: base(caller, callee, requiredType, blockService, plcLibraryService)
		{
			m_UniquenessValidator = uniquenessValidator;
			m_NameConstraintFactory = nameConstraintFactory;
		}

		/// <summary>
		/// The steps run in order: block name syntax, namespace, a lookup of an existing block by
		/// fully qualified name, and entity-name uniqueness in the namespace only when no block
		/// exists. The first failing step decides the result.
		/// </summary>
		public InstanceCheckResult CheckEntityName(string instanceName, string namespaceValue, out InstanceCheckMessage nameMessage)
		{
			if (instanceName == null)
			{
				throw new ArgumentNullException("instanceName");
			}
			if (namespaceValue == null)
			{
				throw new ArgumentNullException("namespaceValue");
			}

			if (!Check4ValidBlockname(instanceName, out nameMessage))
			{
				return InstanceCheckResult.Error;
			}

			string fullyQualifiedName = NamespaceUtilities.GetFullyQualifiedName(instanceName, namespaceValue);

            // Because the factory is checked only here, a missing factory surfaces as
            // ArgumentNullException after the syntax check has passed.
            if (m_NameConstraintFactory == null)
            {
                throw new ArgumentNullException(nameof(m_NameConstraintFactory));
            }
            INameConstraintsValidator nameConstraintsValidator = m_NameConstraintFactory.CreateValidatorInstance();
            INameConstraintValidationResult nameConstraintValidationResult;
            
            nameConstraintValidationResult = nameConstraintsValidator.ValidateNamespace(namespaceValue);
			// nameMessage is set even when the namespace passes, and a later step overwrites it.
			nameMessage = new InstanceCheckMessage(nameConstraintValidationResult.ErrorDescription, false);
			if (nameConstraintValidationResult.ErrorEnum != ErrorEnum.OK)
			{
				return InstanceCheckResult.Error;
			}

			InstanceCheckResult instanceCheckResult;
			// A block found under the qualified name settles the result here, either
			// ExistingInstance or Error, so uniqueness is checked only for names that have no
			// block.
			if (CheckExistingDb(fullyQualifiedName, out nameMessage, out instanceCheckResult))
			{
				return instanceCheckResult;
			}

            nameConstraintValidationResult = nameConstraintsValidator.ValidateEntityNameInNamespace(instanceName, namespaceValue, m_UniquenessValidator);
            nameMessage = new InstanceCheckMessage(nameConstraintValidationResult.ErrorDescription, false);
			if (nameConstraintValidationResult.ErrorEnum != ErrorEnum.OK)
			{
				return InstanceCheckResult.Error;
			}

            return InstanceCheckResult.NewInstance;
        }

		/// <summary>
		/// Unlike CheckEntityName, this skips the block name syntax check and accepts an empty
		/// instance name.
		/// </summary>
		public InstanceCheckResult CheckNamespace(string instanceName, string namespaceValue, out InstanceCheckMessage namespaceMessage)
		{
			if (instanceName == null)
			{
				throw new ArgumentNullException("instanceName");
			}
			if (namespaceValue == null)
			{
				throw new ArgumentNullException("namespaceValue");
			}

            if (m_NameConstraintFactory == null)
            {
                throw new ArgumentNullException(nameof(m_NameConstraintFactory));
            }
            INameConstraintsValidator nameConstraintsValidator = m_NameConstraintFactory.CreateValidatorInstance();
            INameConstraintValidationResult nameConstraintValidationResult;
            
            // This first pass validates the namespace alone; the later overload also takes the
            // name and the uniqueness validator.
            nameConstraintValidationResult = nameConstraintsValidator.ValidateNamespace(namespaceValue);
			namespaceMessage = new InstanceCheckMessage(nameConstraintValidationResult.ErrorDescription, false);
			if (nameConstraintValidationResult.ErrorEnum != ErrorEnum.OK)
			{
				return InstanceCheckResult.Error;
			}

			// If the qualified name matches an existing instance of the right type, the namespace
			// is accepted without the uniqueness check. Its message and error from the lookup are
			// dropped.
			if(!string.IsNullOrEmpty(instanceName))
			{
                string fullyQualifiedName = NamespaceUtilities.GetFullyQualifiedName(instanceName, namespaceValue);
                InstanceCheckResult strictCheckResult;
                InstanceCheckMessage strictPrerequisitesMessage;
                CheckExistingDb(fullyQualifiedName, out strictPrerequisitesMessage, out strictCheckResult);
                if (strictCheckResult == InstanceCheckResult.ExistingInstance)
                {
                    return InstanceCheckResult.ExistingInstance;
                }
            }

            // This check runs when the name is empty or names no matching existing instance, so
            // a new or clashing name in this namespace is validated against uniqueness.
            nameConstraintValidationResult = nameConstraintsValidator.ValidateNamespace(namespaceValue, instanceName, m_UniquenessValidator);
            namespaceMessage = new InstanceCheckMessage(nameConstraintValidationResult.ErrorDescription, false);
			if (nameConstraintValidationResult.ErrorEnum != ErrorEnum.OK)
			{
			    return InstanceCheckResult.Error;
			}

            return InstanceCheckResult.NewInstance;
        }

        /// <summary>
        /// Works on the plain name without a namespace: syntax first, then the existing-block
        /// lookup, then BlockService.IsNameUnique under the caller, using exact reference matching
        /// and the data block type derived from the callee.
        /// </summary>
        public override InstanceCheckResult CheckInstanceName(string instanceName, out InstanceCheckMessage message)
		{
			if (instanceName == null)
			{
				throw new ArgumentNullException("instanceName");
            }

			if (!Check4ValidBlockname(instanceName, out message))
			{
				return InstanceCheckResult.Error;
			}

            if (CheckExistingDb(instanceName, out message, out InstanceCheckResult result))
            {
                return result;
            }

            // With a null callee, or one without a matching business logic object, this falls back
            // to a plain DB type.
            ExtendedBlockType dataBlockType = GetDataBlockType(Callee);

            bool valid = BlockService.IsNameUnique(Caller, instanceName, dataBlockType, NameService.TRefBehaviour.Exact);
            if (valid)
            {
                return InstanceCheckResult.NewInstance;
            }

            // Reached only when no block of that name was found but the name still clashes for
            // this DB type.
            message = new InstanceCheckMessage("BL_OBJECT_ALREADY_EXIST", true);
            return InstanceCheckResult.Error;
        }

        /// <summary>
        /// Returns true when a block with this name exists, and the caller must then use
        /// instanceCheckResult; false leaves the result as NewInstance with a null message. A found
        /// block that is not a data block gives BL_NOT_A_VALID_DB, a matching data block gives
        /// ExistingInstance, and any other data block gives BL_WRONG_DB.
        /// </summary>
        private bool CheckExistingDb(string instanceName, out InstanceCheckMessage message, out InstanceCheckResult instanceCheckResult)
        {
            message = null;
            instanceCheckResult = InstanceCheckResult.NewInstance;

            // The lookup accepts any block class, so code blocks can be found too; the data block
            // test below filters them out.
            ICoreObject coreObject = BlockService.FindBlockByName(Caller, BlockClass.Any, instanceName);
            IBlock block = (coreObject == null ? null : IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject) as IBlock);

            if (block != null)
            {
                IDataBlock iDataBlock = block as IDataBlock;

                if (iDataBlock == null)
                {
                    message = new InstanceCheckMessage("BL_NOT_A_VALID_DB", true);
                    instanceCheckResult = InstanceCheckResult.Error;
                    return true;
                }
                // The callee is used only when no required type is given. For example, a data
                // block whose OfType has class C and number 12 matches only a callee whose block
                // type is C and whose number is 12.
                if (Callee != null && RequiredType == null)
                {
                    IBlock calleeDb = (IBlock)IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(Callee);
                    if (iDataBlock.DatablockType.OfType.BlockClass == calleeDb.Blocktype
                        && iDataBlock.DatablockType.OfType.Number == calleeDb.Number)
                    {
                        instanceCheckResult = InstanceCheckResult.ExistingInstance;
                        return true;
                    }
                }
                else if (RequiredType != null)
                {
                    // With a required type, only shared or standard DBs can match. Their type is
                    // reached through the GeneratedFromMaster link and then the IsDerivedFrom
                    // link, and is compared with the required type by TypeObjectId.
                    if (iDataBlock.DatablockType.Type == DatablockType.SharedDB || iDataBlock.DatablockType.Type == DatablockType.StandardDB)
                    {
                        ICoreObject ico = iDataBlock.CoreObject.GetLinkedObject(DataBlockData.GeneratedFromMaster);
                        // A missing link at either step leaves the block unmatched, so it falls
                        // through to BL_WRONG_DB.
                        if (ico != null)
                        {
                            ico = ico.GetLinkedObject(DataBlockData.IsDerivedFrom);
                            if (ico != null)
                            {
                                ICoreTypeObjectAttributes calleeTypeAttributes = RequiredType.GetAttributeSet<ICoreTypeObjectAttributes>();
                                ICoreTypeObjectAttributes dbTypeAttributes = ico.GetAttributeSet<ICoreTypeObjectAttributes>();
                                if (dbTypeAttributes.TypeObjectId == calleeTypeAttributes.TypeObjectId)
                                {
                                    instanceCheckResult = InstanceCheckResult.ExistingInstance;
                                    return true;
                                }
                            }
                        }
                    }
                }

                // Any found data block that did not match above ends here as an error.
                message = new InstanceCheckMessage("BL_WRONG_DB", true);
                instanceCheckResult = InstanceCheckResult.Error;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a DB type whose subtype comes from GetDBTypeForTypeInstance for the callee's
        /// business logic block; only an IIECPLObject yields that subtype.
        /// </summary>
        private ExtendedBlockType GetDataBlockType(ICoreObject callee)
		{
			if (callee != null)
			{
				IIECPLObject iiecplobject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(callee) as IIECPLObject;

				if (iiecplobject != null)
				{
                    return new ExtendedBlockType(BlockClass.DB,
                        BlockLogicExtension.GetDBTypeForTypeInstance(iiecplobject, true));
				}
			}

			return (ExtendedBlockType)BlockClass.DB;
		}

        private readonly IUniquenessValidator m_UniquenessValidator;
        private readonly INameConstraintFactory m_NameConstraintFactory;

    }
}
