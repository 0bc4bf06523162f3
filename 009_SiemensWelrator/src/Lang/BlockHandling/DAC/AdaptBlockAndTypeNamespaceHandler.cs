/*
 * Adjusts the namespace and name of a block, UDT or technological object after it is copied or
 * moved, based on where the source and target sit: library, master copy, project, or software
 * unit. HandleOnCopy checks the environment, unit and namespace of both objects and then takes one
 * of three paths. It can give the target an empty namespace with a folder-unique name, rewrite its
 * namespace from the source unit's default namespace to the target unit's, or leave it alone; the
 * return value says whether the target was changed. HandleOnMove only clears the namespace when
 * the moved object lies in a default unit. Names are made unique with IBlockService.GetUniqueName.
 * They are also checked by a name-constraint validator, and a rejected name is reported through
 * the feedback service rather than applied.
 */
using System;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.EnvironmentKind;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Services=Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.WorkingContextExtensionFacade;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Welrator.PlcLanguages.BlockHandling.TIA.Internal;
using Siemens.Automation.OnlineHelp;
using P = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.BlockHandling.DAC
{
    internal class AdaptBlockAndTypeNamespaceHandler
    {
        /// <summary>
        /// Message key logged by LogFeedbackMessage when a proposed name under the target namespace
        /// fails validation.
        /// </summary>
        private const string s_InvalidBlockNameUnderNamesapce = "INVALID_BLOCKNAME_UNDER_NAMESPACE";
        private readonly IWorkingContext m_WorkingContext;
        private readonly IBlockService m_BlockService;

        /// <summary>
        /// Name of the unit system folder used for uniqueness checks. It is set only on the unit
        /// paths of HandleOnCopy and HandleOnMove, so it stays null until such a path runs and
        /// otherwise keeps the value from the previous call.
        /// </summary>
        internal string FolderToCheck { get; private set; }

        internal AdaptBlockAndTypeNamespaceHandler(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            // Resolved once here and shared by every GetUniqueName call in this handler.
            m_BlockService = WorkingContextExtensionFacade.Instance.GetCommonService<IBlockService>(workingContext);
        }

        public bool HandleOnCopy(ICoreObject sourceObject, ICoreObject targetObject)
        {
            // Read before the library checks, but only its TargetGroup is used, in the branch that
            // decides between project-level and unit-level handling.
            IGeneralBlockSourceData generalBlockSourceData = targetObject.GetAttributeSet<IGeneralBlockSourceData>();

            // Nothing is adjusted when copying into a library, or when copying out of a library
            // from anything other than master-copy data.
            if (IsLibraryElement(targetObject) || (IsLibraryElement(sourceObject) && !IsMasterCopyData(sourceObject)))
            {
                return false;
            }
            INamespaceEntity sourceNamespaceEntity = sourceObject.GetIECPLObject()?.GetService<INamespaceEntity>();
            INamespaceEntity targetNamespaceEntity = targetObject.GetIECPLObject()?.GetService<INamespaceEntity>();
            // Both objects must expose a namespace entity; otherwise the copy is left untouched
            // and reported as unchanged.
            if (sourceNamespaceEntity == null || targetNamespaceEntity == null)
            {
                return false;
            }

            // The unit manager is looked up on the target's target, not on the target object
            // itself.
            bool isMasterCopyProject = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitManager>(targetObject.GetTarget()) != null;
            // Unit-aware handling runs only for multi-target blocks where the unit manager is
            // present. In every other case a namespaced source yields a target with an empty
            // namespace, made unique in the folder chosen by the folder service, and a source
            // without a namespace is left as is.
            if (generalBlockSourceData.TargetGroup != TargetGroup.multi || !isMasterCopyProject)
            {
                if (!string.IsNullOrEmpty(sourceNamespaceEntity.Namespace))
                {
                    ICoreObject appropriateFolder = WorkingContextExtensionFacade.Instance.GetCommonService<IFolderService>(m_WorkingContext).GetAppropriateFolder(targetObject.GetTarget(), targetObject.GetObjectType().FullName, false, true);
                    SetFullyQualifiedNameWithEmptyNamespace(sourceNamespaceEntity.EntityName, targetNamespaceEntity, appropriateFolder);
                    return true;
                }
                return false;
            }

            ISplSwUnit sourceSplSwUnit = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnit>(sourceObject.GetBaseUnitData());
            ISplSwUnit targetSplSwUnit = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnit>(targetObject.GetBaseUnitData());
            // With no target unit, or with the source, target and unit default namespaces all
            // empty, there is nothing to rewrite.
            if (targetSplSwUnit == null || IsTargetUnitAndCopiedEntityNamespacesAreEmpty(sourceNamespaceEntity, targetNamespaceEntity, targetSplSwUnit))
            {
                return false;
            }
            // UDT names are made unique inside the data type folder, and every other kind inside
            // the program blocks folder.
            if (IsUDT(targetObject.GetIECPLObject()))
            {
                FolderToCheck = "ControllerDataTypeFolder";
            }
            else
            {
                FolderToCheck = "ProgramBlocksFolder";
            }
            ICoreObject appropriateUnitFolder = targetSplSwUnit.LookupSystemfolder(FolderToCheck);
            // Library elements that are not master copies skip this check, so they always go on to
            // namespace handling even when both units match.
            if (!IsLibraryElement(sourceObject) || IsMasterCopyData(sourceObject))
            {
                if (IsEntityCopiedInsideSameUnit(sourceSplSwUnit, targetSplSwUnit))
                {
                    return false;
                }
            }

            // A default unit holds only entities without a namespace, so a namespaced source is
            // renamed into the unit folder with an empty namespace.
            if (targetSplSwUnit.IsDefaultUnit)
            {
                if (string.IsNullOrEmpty(sourceNamespaceEntity.Namespace))
                {
                    return false;
                }
                SetFullyQualifiedNameWithEmptyNamespace(sourceNamespaceEntity.EntityName, targetNamespaceEntity, appropriateUnitFolder);
                return true;
            }

            // Library sources reach this point only when they are master-copy data inside a unit.
            // A rewrite is attempted only when the source and target currently share the same
            // namespace, compared case-insensitively.
            if (!IsLibraryElement(sourceObject) || IsEntityInsideUnitUnderMasterCopy(sourceObject))
            {
                if (string.Equals(sourceNamespaceEntity.Namespace, targetNamespaceEntity.Namespace, StringComparison.InvariantCultureIgnoreCase))
                {
                    string proposedEntityName;
                    bool isProposedNameUnique;
                    string namespaceToApply;
                    // The source namespace is exactly the source unit's default namespace, so the
                    // entity moves to the target unit's default namespace. For example, source
                    // unit "A" with entity namespace "A" and target unit "B" give a name proposed
                    // under "B".
                    if (IsNamespaceEqualForSourceNamespaceEntityAndSourceUnit(sourceNamespaceEntity.Namespace, sourceSplSwUnit))
                    {
                        (proposedEntityName, isProposedNameUnique) = GetProposedEntityName(targetSplSwUnit, sourceNamespaceEntity.EntityName, appropriateUnitFolder);
                        namespaceToApply = targetSplSwUnit.DefaultNamespace;
                    }
                    else
                    {
                        // Otherwise only the leading source-unit prefix is swapped. For example,
                        // namespace "A.Sub" with source default "A" and target default "B" becomes
                        // "B.Sub". If no prefix matched, the namespace is unchanged and the copy
                        // is left alone.
                        namespaceToApply = GetNamespaceToApply(targetNamespaceEntity.Namespace, sourceSplSwUnit?.DefaultNamespace, targetSplSwUnit.DefaultNamespace);
                        if (String.Equals(namespaceToApply, targetNamespaceEntity.Namespace, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return false;
                        }
                        (proposedEntityName, isProposedNameUnique) = GetProposedEntityName(namespaceToApply, sourceNamespaceEntity.EntityName, appropriateUnitFolder);
                    }
                    // A valid name is applied together with its namespace. An invalid one is only
                    // reported, and the target keeps its copied name and namespace.
                    if (isProposedNameUnique)
                    {
                        targetNamespaceEntity.SetFullyQualifiedName(proposedEntityName, namespaceToApply);
                        return true;
                    }
                    LogFeedbackMessage(targetObject.GetIECPLObject(), targetNamespaceEntity.EntityName);
                }
            }
            return false;
        }

        public void HandleOnMove(ICoreObject moveObject)
        {
            // Library elements other than master-copy data are never adjusted on move.
            if (IsLibraryElement(moveObject) && !IsMasterCopyData(moveObject))
            {
                return;
            }
            INamespaceEntity namespaceEntity = moveObject.GetIECPLObject()?.GetService<INamespaceEntity>();
            ISplSwUnit splSwUnit = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnit>(moveObject.GetBaseUnitData());
            // A unit whose DefaultNamespace is null is treated as having no namespace handling.
            if (namespaceEntity == null || splSwUnit == null || splSwUnit.DefaultNamespace == null)
            {
                return;
            }
            //If folderstructure is changed for block entities then corresondinging Namespaces will be changed
            //if unit under which folderstructure is changed is default then namespace of Symbol should be empty

            if (IsUDT(moveObject.GetIECPLObject()))
            {
                FolderToCheck = "ControllerDataTypeFolder";
            }
            else if (FolderStructureExchange.IsTechnologicalObject(moveObject))
            {
                FolderToCheck = "TechnologicalParamFolder";
            }
            else
            {
                FolderToCheck = "ProgramBlocksFolder";
            }

            ICoreObject appropriateTargetFolder = splSwUnit.LookupSystemfolder(FolderToCheck);
            // Only a namespaced entity that now sits in a default unit is changed. Moves between
            // non-default units keep their namespace.
            if (splSwUnit.IsDefaultUnit && !string.IsNullOrEmpty(namespaceEntity.Namespace))
            {
                SetFullyQualifiedNameWithEmptyNamespace(namespaceEntity.EntityName, namespaceEntity, appropriateTargetFolder);
            }
        }

        /// <summary>
        /// Makes the bare entity name unique in the given folder and then clears the namespace, so
        /// the stored name carries no prefix.
        /// </summary>
        private void SetFullyQualifiedNameWithEmptyNamespace(string entityName, INamespaceEntity targetNamespaceEntity, ICoreObject parentFolder)
        {
            string proposedName = m_BlockService.GetUniqueName(parentFolder, entityName);
            targetNamespaceEntity.SetFullyQualifiedName(proposedName, string.Empty);
        }

        private bool IsLibraryElement(ICoreObject coreObject)
        {
            return coreObject.Context.EnvironmentType == EnvironmentType.LIB;
        }

        /// <summary>
        /// Checks whether the given coreObject is copied from the Master project.
        /// Object check - It should be a LibraryMasterCopyData with context check.
        /// </summary>
        /// <param name="coreObject"></param>
        /// <returns>
        /// true - if the object is  copied from the master project.
        /// false - if the object is not copied from the master project.
        /// </returns>
        private bool IsMasterCopyData(ICoreObject coreObject)
        {
            // The root must be LibraryMasterCopyData, and the environment must not carry the
            // HardwareSoftwareUmac flag.
            SPLCoreObjectEnvironmentType environmentType = SPLCoreObjectEnvironment.GetCoreObjectEnvironmentType(coreObject);
            return coreObject.Context.EnvironmentRootObject.GetObjectType()
                .IsTypeOf(typeof(LibraryMasterCopyData)) && !environmentType.HasFlag(SPLCoreObjectEnvironmentType.HardwareSoftwareUmac);
        }

        /// <summary>
        /// Validates the name against the target unit's default namespace, qualifies it as
        /// "namespace.name" (or the bare name when the namespace is empty), and makes it unique in
        /// the folder. Only the part after the last dot of the unique name is returned. On a failed
        /// validation the original name is returned with false.
        /// </summary>
        private (string, bool) GetProposedEntityName(ISplSwUnit targetSplSwUnit, string entityName, ICoreObject appropriateUnitFolder)
        {
            if (IsEntityNameWithNamespaceValid(targetSplSwUnit.CoreObject, entityName, targetSplSwUnit.DefaultNamespace))
            {
                string entityWithNamepace = string.IsNullOrEmpty(targetSplSwUnit.DefaultNamespace)
                    ? entityName
                    : targetSplSwUnit.DefaultNamespace + "." + entityName;
                string proposedName = m_BlockService.GetUniqueName(appropriateUnitFolder, entityWithNamepace);
                return (proposedName.Split('.').Last(),true);
            }
            return (entityName,false);
        }

        /// <summary>
        /// Needed because string.Equals treats "" and null as different. An empty entity namespace
        /// with no source unit therefore counts as equal.
        /// </summary>
        private bool IsNamespaceEqualForSourceNamespaceEntityAndSourceUnit(string sourceEntityNamespace, ISplSwUnit sourceUnit)
        {
            if (sourceEntityNamespace == string.Empty && sourceUnit == null)
            {
                return true;
            }
            return string.Equals(sourceEntityNamespace, sourceUnit?.DefaultNamespace, StringComparison.InvariantCultureIgnoreCase);
        }

        private bool IsEntityNameWithNamespaceValid(ICoreObject targetCoreObject, string entityNameToValidate, string namespaceValue)
        {
            // The validator factory is loaded by name through the DLC manager of the target
            // object's own working context.
            INameConstraintFactory nameConstraintFactory = (INameConstraintFactory)CoreExtensionFacade.Instance.GetWorkingContext(targetCoreObject).DlcManager.Load("Lang.Platform.Namespaces.NameConstraintFactory");
            IUniquenessValidator uniquenessValidator = targetCoreObject.GetIECPLObject().GetService<IUniquenessValidator>();
            INameConstraintValidationResult validateResult = nameConstraintFactory.CreateValidatorInstance().ValidateEntityNameInNamespace(entityNameToValidate, namespaceValue, uniquenessValidator);
            // Only ErrorEnum.InvalidInput rejects the name. Any other error value from the
            // validator still counts as valid here.
            return validateResult.ErrorEnum != ErrorEnum.InvalidInput;
        }

        private void LogFeedbackMessage(IIECPLObject targetIecplObject, string entityName)
        {
            IFeedbackContext feedbackContext = ((IFeedbackService)m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService")).DefaultContext;
            MessageCellParameters messageParameters;

            // The same message key is used for both kinds of object; only the parameters differ,
            // naming the object kind as "udt" or "block".
            if (IsUDT(targetIecplObject))
            {
                messageParameters = new MessageCellParameters(null, "udt", entityName, "udt");
            }
            else
            {
                messageParameters = new MessageCellParameters(null, "block", entityName, "block");
            }

            // The message is logged as delayed and then flushed at once. If no feedback context is
            // loaded, nothing is logged.
            var messageCell = feedbackContext?.Log("FeedbackBlocklogic", s_InvalidBlockNameUnderNamesapce, DisplayStrategy.Delayed, messageParameters);
            messageCell?.FlushDelayed(feedbackContext, DisplayStrategy.Delayed);
        }

        private bool IsTargetUnitAndCopiedEntityNamespacesAreEmpty(INamespaceEntity sourceNamespaceEntity, INamespaceEntity targetNamespaceEntity, ISplSwUnit targetSplSwUnit)
        {
            return sourceNamespaceEntity.Namespace.IsEmpty() && targetNamespaceEntity.Namespace.IsEmpty() && targetSplSwUnit.DefaultNamespace.IsEmpty();
        }

        /// <summary>
        /// Units count as the same when their default namespaces match case-insensitively and, in
        /// addition, either their names match or the target is not a default unit. A null source
        /// unit is compared with null.
        /// </summary>
        private bool IsEntityCopiedInsideSameUnit(ISplSwUnit sourceSplSwUnit, ISplSwUnit targetSplSwUnit)
        {
            if (string.Equals(targetSplSwUnit.DefaultNamespace, sourceSplSwUnit?.DefaultNamespace, StringComparison.InvariantCultureIgnoreCase))
            {
                return string.Equals(targetSplSwUnit.Name, sourceSplSwUnit?.Name, StringComparison.InvariantCultureIgnoreCase) || !targetSplSwUnit.IsDefaultUnit;
            }
            return false;
        }

        private bool IsUDT(IIECPLObject iecplObject)
        {
            return iecplObject.Blocktype == BlockClass.UDT;
        }

        private string GetNamespaceToApply(string targetEntityNamespace, string namespaceToFind, string namespaceToApply)
        {
            // The plain StartsWith test is refined segment by segment, so namespace "AB.X" is not
            // treated as starting with "A".
            if (namespaceToFind != null && targetEntityNamespace.StartsWith(namespaceToFind, StringComparison.InvariantCultureIgnoreCase))
            {
                string[] targetSplitArray = targetEntityNamespace.Split('.');
                string[] sourceSplitArray = namespaceToFind.Split('.');
                if (IsSourceContainedInTarget(sourceSplitArray, targetSplitArray))
                {
                    targetEntityNamespace = targetEntityNamespace.Remove(0, namespaceToFind.Length);
                    targetEntityNamespace = targetEntityNamespace.Insert(0, namespaceToApply);
                    // Drops the dot left over when namespaceToApply is empty. For example, "A.Sub"
                    // with "A" replaced by "" gives ".Sub", which becomes "Sub".
                    targetEntityNamespace = targetEntityNamespace.TrimStart('.');
                }
            }
            return targetEntityNamespace;
        }

        private bool IsSourceContainedInTarget(string[] sourceSplitArray, string[] targetSplitArray)
        {
            // The StartsWith check before this call means the target has at least as many dot
            // segments as the source, so indexing the target stays in range.
            for (int i = 0; i < sourceSplitArray.Length; i++)
            {
                if (!string.Equals(sourceSplitArray[i], targetSplitArray[i], StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike the unit overload, this always joins with a dot, and it validates against the
        /// folder object rather than the unit object. It returns the last dot segment of the unique
        /// name.
        /// </summary>
        private (string, bool) GetProposedEntityName(string targetNamespace, string entityName, ICoreObject appropriateTargetFolder)
        {
            if (IsEntityNameWithNamespaceValid(appropriateTargetFolder, entityName, targetNamespace))
            {
                string entityWithNamepace = targetNamespace + "." + entityName;
                string proposedName = m_BlockService.GetUniqueName(appropriateTargetFolder, entityWithNamepace);
                return (proposedName.Split('.').Last(), true);
            }
            return (entityName,false);
        }

        private bool IsEntityInsideUnitUnderMasterCopy(ICoreObject coreObject)
        {
            // True only for master-copy data that also lies inside a unit. HandleOnCopy uses this
            // to let such library sources take part in namespace rewriting.
            return IsMasterCopyData(coreObject) && coreObject.IsInsideUnit();
        }
    }
}
