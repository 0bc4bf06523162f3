using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Toolbox.Tia.Pl;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Idents of this class represents alarm constants.
    /// </summary>
    /// <remarks>
    /// An alarm constant is a constant of the PL alarm-system, which can be defined
    /// in an Alarm or DB Block or in the WELRATOR-Station-Configuration.
    /// Each alarm constant has an alarm number and can be used in PL-scripts for alarm handling.
    /// </remarks>
    sealed class Alarm : Constant, IAlarm
    {
        #region Properties

        TempAlarmData AlarmData
        {
            get { return (TempAlarmData)ConstantData; }
        }

        public string BlockParameterInfoName
        {
            get
            {
                EnsureNotInReadOnlyMode();

                // An empty string is returned when the referenced ident is not a TypeOperand or
                // the member at IdPath no longer exists.
                var memberDataView = GetDbRoot();
                if (memberDataView == null)
                {
                    return String.Empty;
                }

                IMember alarmMember = memberDataView.Find(new MemberID(AlarmData.IdPath));

                if (alarmMember == null)
                {
                    return String.Empty;
                }

                return alarmMember.Name;
            }
        }

        /// <summary>
        /// Attribut get
        /// </summary>
        public int InstanceRefID
        {
            get { return AlarmData.InstanceRefID; }
            internal set
            {
                // Setting the same id again does nothing, so RefId is not marked dirty without a
                // real change.
                if (AlarmData.InstanceRefID != value)
                {
                    if (!IsTemporaryIdent)
                    {
                        // no removal and adding of references back-references here,
                        // because if InstanceRefID changes we do a complete BeginRead and BeginWrite
                        CheckForLinkToTemporaryIdent(value);
                    }

                    AlarmData.InstanceRefID = value;
                    DirtyAttributes.SetDirty(AlarmAttributes.RefId);
                }
            }
        }

        internal uint[] IdPath
        {
            get { return AlarmData.IdPath; }
            set
            {
                // The path is compared element by element, so assigning an equal array with a
                // different reference does not mark IdPath dirty.
                if (!IdentManagerStaticHelper.CompareArrayMembers(IdPath, value))
                {
                    AlarmData.IdPath = value;
                    DirtyAttributes.SetDirty(AlarmAttributes.IdPath);
                }
            }
        }

        #endregion Properties

        #region Konstruktoren

        internal Alarm(TempAlarmData tmpAlarmData)
            : base(tmpAlarmData)
        {
            if (tmpAlarmData == null)
            {
                throw new ArgumentNullException("tmpAlarmData");
            }
            IdentBl = IdentBusinessLogics.Alarm;
        }

        #endregion Konstruktoren

        #region public methodes

        /// <summary>
        /// Returns null when InstanceRefID does not resolve to a TypeOperand, including when it is
        /// 0 after the reference was removed.
        /// </summary>
        IMemberDataView GetDbRoot()
        {
            TypeOperand db = BaseIdentManagerPrivate.Get(AlarmData.InstanceRefID) as TypeOperand;
            if (db == null)
            {
                return null;
            }

            return db.GetMemberDataView();
        }

        /// <inheritdoc cref="IIdent.AddLocation(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation,System.Boolean)" select="summary" />
        /// <summary>
        /// <inheritdoc cref="IIdent.AddLocation(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation,System.Boolean)" select="remarks" />
        /// Information about special features if the constant is an alarm constant:<br/>
        /// - Import operations never need to lock exchange-xref-service
        /// </summary>
        /// <remarks>
        /// <inheritdoc cref="IIdent.AddLocation(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation,System.Boolean)" select="remarks" /><br/>
        /// <b>An Alarm constant never needs to be transferred.</b><br/>
        /// The alarm numbers of all alarm constants are the same and do not have to be transferred between different targets.
        /// </remarks>
        /// <param name="xrefLocation"></param>
        /// <param name="exchangeXref"></param>
        public override void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref)
        {
            EnsureNotInReadOnlyMode();

            base.AddLocation(xrefLocation, exchangeXref);
        }

        /// <summary>
        /// <inheritdoc cref="IIdent.UpdateLocation" select="summary" />
        /// </summary>
        /// <param name="currentXRefLocation"> Current CrossReference location</param>
        /// <param name="newXRefLocation"> New CrossReference location</param>
        /// <returns>true</returns>
        public override bool UpdateLocation(CrossRefLocation currentXRefLocation, CrossRefLocation newXRefLocation)
        {
            EnsureNotInReadOnlyMode();

            using (BaseIdentManagerPrivate.Transaction())
            {
                return base.UpdateLocation(currentXRefLocation, newXRefLocation);
            }
        }

        /// <inheritdoc cref="IIdent.DeleteLocation(int,int)" select="summary" />
        /// <remarks>
        /// <inheritdoc cref="IIdent.DeleteLocation(int,int)" select="summary" />
        /// Information about special features if the constant is an alarm constant:<br/>
        /// - Import operations never need to lock exchange-xref-service
        /// </remarks>
        /// <param name="netId"></param>
        /// <param name="uId"></param>
        public override void DeleteLocation(int netId, int uId)
        {
            EnsureNotInReadOnlyMode();

            using (BaseIdentManagerPrivate.Transaction())
            {
                // Only a location that is unique for this net and uid pair is deleted; otherwise
                // nothing happens.
                CrossRefLocation? location = GetUniqueXRefLocationForNetIdUId(netId, uId);
                if (location != null)
                {
                    DeleteLocation(location.Value);
                }
            }
        }

        /// <inheritdoc cref="IIdent.DeleteLocation(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation)" select="summary" />
        /// <remarks>
        /// <inheritdoc cref="IIdent.DeleteLocation(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation)" select="summary" />
        /// Information about special features if the constant is an alarm constant:<br/>
        /// - Import operations never need to lock exchange-xref-service
        /// </remarks>
        /// <param name="xRefLocation"></param>
        public override void DeleteLocation(CrossRefLocation xRefLocation)
        {
            EnsureNotInReadOnlyMode();

            using (BaseIdentManagerPrivate.Transaction())
            {
                base.DeleteLocation(xRefLocation);
            }
        }

        /// <inheritdoc cref="IIdent.GetIdents_ThisIdent_DependsOn" select="summary" />
        public override IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents = true)
        {
            IList<IIdent> dependencyList = base.GetIdents_ThisIdent_DependsOn(withIndexIdents);
            IIdent refIdent = BaseIdentManagerPrivate.Get(InstanceRefID);
            // The referenced DB block is added once, and only if it exists, so the list holds no
            // duplicates.
            if (refIdent != null && !dependencyList.Contains(refIdent))
            {
                dependencyList.Add(refIdent);
            }
            return dependencyList;
        }

        /// <inheritdoc cref="IIdentXRefInfo.GetXRefRelevantDependentIdents" select="summary" />
        public override IEnumerable<IIdent> GetXRefRelevantDependentIdents()
        {
            return GetIdents_ThisIdent_DependsOn();
        }

        #endregion

        #region Methodes

        internal override void UpdateInternalReferencesToThisIdent(int oldRefId, int newRefId)
        {
            Ident refIdent = BaseIdentManagerPrivate.Get(InstanceRefID) as Ident;
            if (refIdent == null)
            {
                return;
            }
            refIdent.RemoveInternalReference(oldRefId);
            refIdent.AddInternalReference(newRefId);
        }

        internal override void RemoveReferenceToOtherIdent()
        {
            // Going through the property setter marks RefId dirty and runs the temporary-ident
            // link check, which a direct write to AlarmData would skip.
            InstanceRefID = 0;
        }

        /// <summary>
        /// <inheritdoc cref="Ident.AdaptTriggeredByEventInternal"/>
        /// </summary>
        /// <remarks>
        /// <inheritdoc cref="Ident.AdaptTriggeredByEventInternal"/>
        /// - assures that the IdentState is also updated, if the referenced Ident is an errornous instance dab from Alarm-L<br/>
        /// </remarks>
        public override void AdaptTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
            base.AdaptTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);
            IdentChangeTypes allChangeTypes = 0;
            // DBBlock
            if (((IIdentPrivate) ident).IdentBl != IdentBusinessLogics.AufDBBlock)
            {
                return;
            }
            DBBlock referencedDBBlock = BaseIdentManagerPrivate.Get(InstanceRefID) as DBBlock;
            // new DBBlock or before DBBlock was erroneous
            if (referencedDBBlock is null ||
                (referencedDBBlock.IdentState & IdentStates.ReferenceErrors) == IdentStates.ReferenceErrors ||
                (referencedDBBlock.IdentState & IdentStates.ReferenceErrorTransfer) == IdentStates.ReferenceErrorTransfer)
            {
                IdentState = referencedDBBlock?.IdentState ?? IdentStates.ReferenceErrors;
                myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, IdentChangeTypes.ErrorEliminated | IdentChangeTypes.ErrorCaused);
                
                // Update the references to InstanceDBRef
                UpdateInternalReferences(myEventDispatcher);
                
                return;
            }

            // Check if the TimeStamp changed
            if (refEventDispatcher.ChangedIdents.ContainsKey(ident))
            {
                IdentChangeTypes changedTypes = refEventDispatcher.ChangedIdents[ident].ChangesOfInterest;
                // A full Adapt runs only when the block's timestamp changed, an operand was
                // renamed, or an adapt is already pending; other changes leave this ident
                // untouched.
                if ((changedTypes & IdentChangeTypes.TimeStamp) == IdentChangeTypes.TimeStamp
                    || (changedTypes & IdentChangeTypes.OperandRenamed) == IdentChangeTypes.OperandRenamed
                    || (TempIdentState & IdentStates.AdaptRequired) == IdentStates.AdaptRequired)
                {
                    // Update Name and ImType
                    Adapt(new List<IIdent>(), new List<IIdent>());
                    if (ChangeTypes != 0)
                    {
                        allChangeTypes |= ChangeTypes;
                    }
                    myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, allChangeTypes);
                    // The extended change types are reported in a separate notification from the
                    // ordinary ones.
                    myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, ExtendedChangeTypes);
                    
                    // Update the references to InstanceDBRef
                    UpdateInternalReferences(myEventDispatcher);
                    return;
                }
            }
        }

        /// <inheritdoc cref="IIdentPrivate.CheckInternal"/>
        /// Overridden version for idents of this class
        /// sets the value for TempIdentState
        /// (if the values of the referenced idents are valid or not)
        internal override void CheckInternal(bool checkDeep = false)
        {
            DBBlock referencedDBBlock = BaseIdentManagerPrivate.Get(InstanceRefID) as DBBlock;
            if (referencedDBBlock == null)
            {
                TempIdentState = IdentStates.ReferenceErrors;
                return;
            }

            var refBlock = referencedDBBlock.GetBlock();
            if (refBlock == null)
            {
                TempIdentState = IdentStates.ReferenceErrors;
                return;
            }
            
            // A transfer reference is reported with its own state, ReferenceErrorTransfer, rather
            // than the general ReferenceErrors.
            if (refBlock.IsTRef)
            {
                TempIdentState = IdentStates.ReferenceErrorTransfer;
                return;
            }

            IMemberDataView dataView = BlockInterfaceHelper.CreateDataView(refBlock);
            
            // Check if Alarm is still defined in the referenced Instance DB
            IMember alarmMember = dataView?.Find(new MemberID(AlarmData.IdPath));
            if (alarmMember == null)
            {
                TempIdentState = IdentStates.ReferenceErrors;
                return;
            }

            // Check if type of the used Alarm has changed
            IImType actualDABType = ImTypeFactory.CreateImTypeForMember(alarmMember);
            // Type errors are OR-ed in rather than assigned, so flags set earlier in this check
            // are kept; only CheckIdentState is cleared at the end, and only when the number
            // matches.
            TempIdentState |= CheckType(actualDABType.Name, actualDABType.Rid, actualDABType.TypeClass);

            // Check alarm number value
            GetNumberResult result = BaseIdentManagerPrivate.IIAS.GetAlarmNumberByName(refBlock, BlockParameterInfoName);
            uint actualParameterValue = result.Number;
            TempIdentState |= result.IdentState;
            // The stored value is cast to uint to compare it with the number read from the block;
            // a mismatch leaves CheckIdentState set and skips the final clearing.
            if ((uint)NumericValue != actualParameterValue)
            {
                TempIdentState |= IdentStates.CheckIdentState;
                return;
            }

            // if all previous tests were passed, remove the flag
            TempIdentState &= ~IdentStates.CheckIdentState;
        }

        /// <inheritdoc cref="IIdentPrivate.AdaptInternal"/>
        /// Overridden version for idents of this class
        /// sets the value for IdentState and parameters type
        /// (Update constants's value and type, if reference block was changed)
        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // Get reference block
            DBBlock referencedDBBlock = BaseIdentManagerPrivate.Get(InstanceRefID) as DBBlock;
            if (referencedDBBlock == null)
            {
                TempIdentState = IdentStates.CheckIdentState;
                return;
            }

            // A reference block whose block object is missing or a transfer reference cannot be
            // adapted; the ident is only marked for a later check, and any earlier flags are
            // dropped by the plain assignment.
            var block = referencedDBBlock.GetBlock();
            if (block == null)
            {
                TempIdentState = IdentStates.CheckIdentState;
                return;
            }

            if (block.IsTRef)
            {
                TempIdentState = IdentStates.CheckIdentState;
                return;
            }

            IMemberDataView dataView = BlockInterfaceHelper.CreateDataView(block);
            
            // Check if alarm is still defined in reference block
            IMember alarmMember = dataView?.Find(new MemberID(AlarmData.IdPath));
            if (alarmMember == null)
            {
                // Adapt is not possible - set ident state
                TempIdentState = IdentStates.CheckIdentState;
                return;
            }

            // Check type of the used alarm
            IImType actualAlarmType = ImTypeFactory.CreateImTypeForMember(alarmMember);
            IdentStates identState = CheckType(actualAlarmType.Name, actualAlarmType.Rid,
                                                actualAlarmType.TypeClass);
            // A nonzero result from CheckType means the stored type differs from the member's
            // current type, so the type is replaced before the number is compared.
            if (identState != 0)
            {
                ImType = actualAlarmType;
                ChangeTypes |= IdentChangeTypes.IntTypeChanged;

                // We will later set the new state believing its correctness.
                // But we just now only know the updated ImType, but we don't know the
                // numeric value of the alarm-number.
                // Therefore we at least remove the type error flag here
                // to avoid that the ident remains in a state suggesting its non-validity.
                TempIdentState &= ~IdentStates.TypeError;
            }

            // Update constants value
            GetNumberResult result = BaseIdentManagerPrivate.IIAS.GetAlarmNumberByName(block, BlockParameterInfoName);
            uint actualParameterValue = result.Number;
            identState = result.IdentState;

            // An unchanged alarm number returns here, so a type change made above is kept without
            // touching TempIdentState further.
            if ((uint)NumericValue == actualParameterValue)
            {
                return;
            }
            // When the number lookup reports an error, the stored NumericValue is left as it was,
            // but ConstantChanged is still flagged and the ident is marked for a new check.
            if (identState == IdentStates.Ok)
            {
                NumericValue = actualParameterValue;
                ChangeTypes |= IdentChangeTypes.ConstantChanged;
                TempIdentState = IdentStates.Ok;
            }
            else
            {
                TempIdentState = IdentStates.CheckIdentState;
                ChangeTypes |= IdentChangeTypes.ConstantChanged;
            }
        }

        /// <inheritdoc cref="Constant.GetAbsDispString"/>
        public override string GetAbsDispString(Mnemonic mnemonic = Mnemonic.Undefined)
        {
            // FormatConstant is tried with the ident's type class first, then with the enum type
            // class if that gives null.
            FormatHelper formatHelper = FormatHelper.New(BaseIdentManagerPrivate.Target);
            Mnemonic mnemon = (mnemonic == Mnemonic.Undefined) ? ExtractionInterface.CurrentMNemonic : mnemonic;

            return formatHelper.FormatConstant(ConstantValue, Type.TypeClass, mnemon, FormatFlags)
                   ?? formatHelper.FormatConstant(ConstantValue, TypeClass.EnumType, mnemon, FormatFlags);
        }

        /// <inheritdoc cref="Constant.ReparseValue"/>
        /// Alarm constants returns ConstantValue
        internal override IInitInfo ReparseValue()
        {
            // The constant value is returned as it is, without reparsing.
            return ConstantValue;
        }

        #endregion

        #region Visitor

        /// <inheritdoc cref="IIdent.Accept"/>
        public override void Accept(IIdentVisitor tdv)
        {
            tdv.Visit_Alarm(this);
        }

        #endregion
    }
}
