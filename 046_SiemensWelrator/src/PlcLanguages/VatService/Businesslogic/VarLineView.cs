/*
 * Adapts one variable-table line to the domain grid. The grid reads string values, attribute
 * states, read-only flags and children from it, and writes user input back through
 * SetStringAttribute, which changes the line's address, tag, format, triggers, values, check boxes
 * or comment. Each attribute state comes from a getter that walks a priority chain over the
 * address, the modify and force values, the device state and the collision data, and then passes
 * through ReturnResult, which returns 0 when a state repeats its base value. Job results reach the
 * view through the Do...Change methods, which compute state ids into fields the getters read later
 * and then raise ObjectChangedEvent with the attribute ids to redraw. ProcessValueUpdate is set
 * only while an event for the Value list is raised, and Close drops the line so later calls fall
 * back to their null-line defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.VatService.Businesslogic;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Mark = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Marks;
using Siemens.Welrator.PlcLanguages.VatService.AccessControl;
using Siemens.Welrator.PlcLanguages.VatService.AutoFill;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.DisplayAttributes;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line;
using Siemens.Welrator.PlcLanguages.VatService.Converter;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;


namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    internal partial class VarLineView : IVarLineViewInternal, IVarLineView, IDomainGridObject, IDomainGridObjectEvents,
        IDomainGridObjectAutoFillWithFinal, IDomainGridObjectAutoFill, IServiceProvider
    {
        // The ids of the line's attributes (the grid's columns and the line's property adapters).
        private const string AddressPropertyName = "Address";
        private const string TagNamePropertyName = "TagName";
        private const string CommentPropertyName = "Comment";
        private const string TagCommentPropertyName = "TagComment";
        private const string FormatPropertyName = "Format";
        private const string ValuePropertyName = "Value";
        private const string MonitorValuePropertyName = "MonitorValue";
        private const string MonitorTriggerPropertyName = "MonitorTrigger";
        private const string ModifyValuePropertyName = "ModifyValue";
        private const string ModifyValueCheckBoxPropertyName = "ModifyValueCheckBox";
        private const string ModifyValueBMP2PropertyName = "ModifyValueBMP2";
        private const string ModifyTriggerPropertyName = "ModifyTrigger";
        private const string ForceValuePropertyName = "ForceValue";
        private const string ForceValueCheckBoxPropertyName = "ForceValueCheckBox";
        private const string ForceValueBMP2PropertyName = "ForceValueBMP2";
        private const string Status1BMPPropertyName = "Status1BMP";
        private const string Status2BMPPropertyName = "Status2BMP";


        /// <summary>
        /// Static lists of the attribute ids that each kind of change must redraw; DoChange sends
        /// one of them as the payload of ObjectChangedEvent. The ids are written as string
        /// literals, so they must match the property-name constants of the outer class, because
        /// GetAttributeState, GetStringAttribute and ReturnResult all switch on those same strings.
        /// </summary>
        internal static class AttributeChangedUpdateDefinitions
        {
            /// <summary>
            /// Turns the property names reported by a line property container into a collection for
            /// DoChange; OnPropertyContainerChanged is its caller.
            /// </summary>
            internal static StringCollection GetAttributesToUpdate(IEnumerable<string> propertiesToUpdate)
            {
                // A null sequence yields a new empty collection rather than null, because DoChange
                // throws ArgumentNullException on null.
                if (null == propertiesToUpdate)
                    return new StringCollection();
            
                StringCollection result = new StringCollection();

                // Names are copied in enumeration order; duplicates are kept, since
                // StringCollection does not reject them.
                foreach (string propertyName in propertiesToUpdate)
                {
                    result.Add(propertyName);
                }
                return result;
            }

            /// <summary>
            /// Holds only "Value". Every caller raises it between setting ProcessValueUpdate to
            /// true and back to false, so a ModifyValue state asked for while those handlers run
            /// skips the repeat filter in ReturnResult.
            /// </summary>
            internal static readonly StringCollection _ProcessValueUpdateList;
            internal static readonly StringCollection FormatChanged;
            internal static readonly StringCollection MonitorTriggerChanged;
            internal static readonly StringCollection ModifyValueCheckBoxChanged;
            internal static readonly StringCollection ModifyValueChanged;
            internal static readonly StringCollection ModifyTriggerChanged;
            internal static readonly StringCollection ForceValueCheckBoxChanged;
            internal static readonly StringCollection ForceValueChanged;
            internal static readonly StringCollection CommentChanged;
            internal static readonly StringCollection TagCommentChanged;
            internal static readonly StringCollection ForceCheckedCollisionChanged;
            internal static readonly StringCollection ModifyCheckedCollisionChanged;
            internal static readonly StringCollection AllAttributesChanged;
            internal static readonly StringCollection MnemonicChanged;
            internal static readonly StringCollection StatusChanged;
            internal static readonly StringCollection MonitorValueChanged;
            internal static readonly StringCollection ModifyActiveChanged;
            internal static readonly StringCollection ForceActiveChanged;
            internal static readonly StringCollection ForceStatusChanged_WT;
            internal static readonly StringCollection ForceStatusChanged_FT;

            /// <summary>
            /// Each list is built once, and DoChange hands the shared instance itself to every
            /// handler, so a handler that changed a list would change it for every later event of
            /// that kind.
            /// </summary>
            static AttributeChangedUpdateDefinitions()
            {
                _ProcessValueUpdateList = new StringCollection { "Value" };
                // A format change redraws the format cell and every modify and force value cell
                // together with its check box and bitmap, but not the monitor trigger or the
                // status bitmaps.
                FormatChanged = new StringCollection { "Format", "MonitorValue", "ModifyValue",
                    "ModifyValueCheckBox", "ModifyValueBMP2", "ForceValue", "ForceValueCheckBox",
                    "ForceValueBMP2" };
                MonitorTriggerChanged = new StringCollection { "MonitorTrigger" };
                // The Status1BMP bitmap is part of every check-box list because its getter reports
                // check-related collision states.
                ModifyValueCheckBoxChanged = new StringCollection { "ModifyValueCheckBox", "ModifyValueBMP2", "Status1BMP"};
                ModifyValueChanged = new StringCollection { "Status1BMP", "Status2BMP", "ModifyValue", "ModifyValueCheckBox", "ModifyValueBMP2" };
                // A new modify trigger redraws the modify check box as well, since
                // PerformUpdateModifyCheckBoxes and the collision checks compare lines by their
                // trigger object.
                ModifyTriggerChanged = new StringCollection { "ModifyTrigger", "ModifyValueCheckBox", "ModifyValueBMP2", "Status1BMP" };
                ForceValueCheckBoxChanged = new StringCollection { "ForceValueCheckBox", "ForceValueBMP2",  "Status1BMP" };
                // A force value change also redraws the modify check box, because its getter
                // returns Disabled whenever the force value is checked.
                ForceValueChanged = new StringCollection { "ForceValue", "ForceValueCheckBox", "ForceValueBMP2", "ModifyValueCheckBox", "ModifyValueBMP2", "Status1BMP" };
                CommentChanged = new StringCollection { "Comment" };
                TagCommentChanged = new StringCollection { "TagComment" };
                // Both collision lists redraw the two status bitmaps and the check box of their
                // own kind; DoUpdateForceCheckedCollisionState and
                // DoUpdateModifyCheckedCollisionState send them.
                ForceCheckedCollisionChanged = new StringCollection { "Status1BMP", "Status2BMP", "ForceValueCheckBox",  "ForceValueBMP2" }; 
                ModifyCheckedCollisionChanged = new StringCollection { "Status1BMP", "Status2BMP", "ModifyValueCheckBox", "ModifyValueBMP2" }; 
                // Sixteen ids, every attribute except "Value"; DoUpdatedLineChange therefore sends
                // the Value list in a separate event.
                AllAttributesChanged = new StringCollection { "Status1BMP", "Status2BMP",
                    "Address", "TagName", "Format", "MonitorValue", "MonitorTrigger", "ModifyValue", "ModifyTrigger", "ForceValue", "ModifyValueCheckBox",
                    "ModifyValueBMP2", "ForceValueCheckBox", "ForceValueBMP2", "Comment", "TagComment" };
                // A mnemonic change only redraws the address;
                // DoUpdatedAddressChangeOnMnemonicChange adds Value when the display format is
                // Auto.
                MnemonicChanged = new StringCollection { "Address" };
                // The status change list includes both check boxes because their getters read the
                // force and collision states that the bitmaps show.
                StatusChanged = new StringCollection { "Status1BMP", "Status2BMP", "ModifyValueCheckBox", "ForceValueCheckBox" };
                MonitorValueChanged = new StringCollection { "MonitorValue" };
                // Address and TagName are included because their getters return the stored modify
                // job state while a modify job runs, so they change together with the modify
                // cells.
                ModifyActiveChanged = new StringCollection { "Status2BMP", "Address", "TagName", "ModifyValueCheckBox", "ForceValueCheckBox", "ModifyValue", "ModifyValueBMP2", "ModifyTrigger" };
                // ForceValue is included because its getter returns
                // m_ForcenIsActivForceValueAttributID, which DoMonitorThroughForcenChange sets
                // just before sending this list.
                ForceActiveChanged = new StringCollection { "ForceValue", "Status2BMP", "Address", "TagName", "MonitorValue", "ForceValueCheckBox", "ForceValueBMP2", };
                // Sent by OnOperandMarkChanged for tables that are not force tables; it redraws
                // the monitor and modify cells and leaves the address and tag cells out.
                ForceStatusChanged_WT = new StringCollection { "Status1BMP", "Status2BMP", "MonitorValue", "ModifyValue", "ModifyValueCheckBox",  "ModifyValueBMP2" };
                // Sent by OnOperandMarkChanged for force tables; it redraws the address, tag,
                // monitor and force cells.
                ForceStatusChanged_FT = new StringCollection { "Status1BMP", "Status2BMP", "Address", "TagName", "MonitorValue", "ForceValue", "ForceValueCheckBox", "ForceValueBMP2" };
            }
        }


        #region "DomainGrid attr"
        /// <summary>
        /// Base state per attribute: the value a getter returns when no special case applies, and
        /// the value ReturnResult compares with to decide whether a repeated state can be sent as
        /// 0.
        /// </summary>
        private long m_AttributStateStatus1BMP = VatAttributeStates.Status1Bmp.Default;
        private long m_AttributStateStatus2BMP = VatAttributeStates.Status2Bmp.Default;
        /// <summary>
        /// State from the last permanent modify job result, written by
        /// DoMonitorThroughModifyChange. Any value other than 0 and ModifyValue.Default overrides
        /// the Status2BMP, Address, TagName, Value and modify cells while a modify job runs.
        /// </summary>
        private long m_ModifyPermanentIsActivModifyValueAttributID;
        /// <summary>
        /// Shared by the single-shot and the once paths: DoMonitorThroughModifySingleShotChange and
        /// DoMonitorThroughModifyOnceChange both write it, and the getters check it only after the
        /// permanent state.
        /// </summary>
        private long m_ModifyOnceIsActivModifyValueAttributID;
        /// <summary>
        /// State of the force job, written by DoMonitorThroughForcenChange. It starts at 0, so the
        /// ForceValue getter returns m_AttributStateForceValue until the first force change sets
        /// it.
        /// </summary>
        private long m_ForcenIsActivForceValueAttributID;

        /// <summary>
        /// The ...Last fields hold the state ReturnResult last passed on for each attribute; they
        /// start at 0 and change only inside ReturnResult.
        /// </summary>
        private long m_AttributStateStatus1BMPLast;
        private long m_AttributStateStatus2BMPLast;
        private long m_AttributStateAddress = VatAttributeStates.Address.Default;
        private long m_AttributStateAddressLast;
        private long m_AttributStateTagName = VatAttributeStates.TagName.Default;
        private long m_AttributStateTagNameLast;
        private long m_AttributStateFormat = VatAttributeStates.Format.Default;
        /// <summary>
        /// Overwritten with m_MonitorIsActivMonitorValueAttributID at the end of each MonitorValue
        /// getter call that gets past every earlier check.
        /// </summary>
        private long m_AttributStateMonitorValue = (long)VatAttributeStates.MonitorValue.Default;
        /// <summary>
        /// Result of DetermineMonitorAttributes, stored by DoMonitorChange and cleared by
        /// ResetMonitorValueAttribute. While it equals MonitorValue.Default, the MonitorValue
        /// getter returns Default before looking at any force state.
        /// </summary>
        private long m_MonitorIsActivMonitorValueAttributID = (long)VatAttributeStates.MonitorValue.Default;
        /// <summary>
        /// Base state for the monitor trigger cell; ReturnResult sends 0 for it while the monitor
        /// column or the expert view is hidden.
        /// </summary>
        private long m_AttributStateMonitorTrigger = VatAttributeStates.MonitorTrigger.Default;
        private long m_AttributStateMonitorTriggerLast;

        /// <summary>
        /// Base state of the modify check box; the getter returns it for a value that is not fit
        /// and as its final fallback.
        /// </summary>
        private long m_AttributStateModifyValueCheckBox = VatAttributeStates.Default.ModifyValueCheckBox;
        private long m_AttributStateModifyValueCheckBoxLast;
        private long m_AttributStateModifyValueBMP2 = VatAttributeStates.Default.ModifyValueBmp2;
        private long m_AttributStateModifyValueBMP2Last;
        /// <summary>
        /// Base state of the modify value and Value cells. It starts at the same literal that the
        /// three Determine...Modify...Attributes methods use as their initial out value.
        /// </summary>
        private long m_AttributStateModifyValue = 22000L;
        private long m_AttributStateModifyValueLast;
        private long m_AttributStateModifyTrigger = VatAttributeStates.ModifyTrigger.Default;
        private long m_AttributStateModifyTriggerLast;
        private long m_AttributStateForceValueCheckBox = VatAttributeStates.Default.ForceValueCheckBox;
        private long m_AttributStateForceValueCheckBoxLast;
        private long m_AttributStateForceValue = VatAttributeStates.ForceValue.Default;
        private long m_AttributStateForceValueLast;
        private long m_AttributStateForceValueBMP2 = VatAttributeStates.Default.ForceValueBmp2;
        private long m_AttributStateForceValueBMP2Last;
        /// <summary>
        /// Base state of the comment cell; the Comment getter always returns it.
        /// </summary>
        private long m_AttributStateComment = VatAttributeStates.Default.Comment;
        private long m_AttributStateCommentLast;

        #endregion

        #region "Attribute"


        /// <summary>
        /// One-shot bypass of the repeat filter: the next ReturnResult call with this attribute id
        /// clears it and returns the state unchanged, without updating that attribute's Last field.
        /// </summary>
        private string m_RestoreCellLayoutAttributeId = String.Empty;

        public string RestoreCellLayoutAttributeId
        {
            get
            {
                return m_RestoreCellLayoutAttributeId;
            }
            set
            {
                m_RestoreCellLayoutAttributeId = value;
            }
        }

        /// <summary>
        /// Set to true only around events for the Value list; ReturnResult reads it for
        /// "ModifyValue" and then returns the state even if it repeats.
        /// </summary>
        private bool m_ProcessValueUpdate;

        public bool ProcessValueUpdate
        {
            get
            {
                return m_ProcessValueUpdate;
            }
            set
            {
                m_ProcessValueUpdate = value;
            }
        }

        /// <summary>
        /// Exposes the stored Status2BMP state that the modify and force change methods overwrite
        /// and that the Address and TagName getters mirror when it is not the default.
        /// </summary>
        public long AttributStateStatus2BMP
        {
            get
            {
                return m_AttributStateStatus2BMP;
            }
            set
            {
                m_AttributStateStatus2BMP = value;
            }
        }

        #endregion








        #region "Methoden"

        /// <summary>
        /// Redraws this line's part in a force collision: PerformUpdateForceCheckedCollisions calls
        /// it on every line linked to a collision. A null or disposed line is skipped.
        /// </summary>
        public void DoUpdateForceCheckedCollisionState()
        {
            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            // The adapter is reset first, so that the force check box getter, which reads
            // Line.Properties[...].ErrorInfo, sees the refreshed validation when the grid asks
            // after the event.
            Line.Properties.ResetAndUpdatePropertyAdapter(ForceValueCheckBoxPropertyName);
            DoChange(AttributeChangedUpdateDefinitions.ForceCheckedCollisionChanged);
        }


        /// <summary>
        /// Modify counterpart of DoUpdateForceCheckedCollisionState, called on every linked line
        /// from PerformUpdateModifyCheckedCollisions; a null or disposed line is skipped.
        /// </summary>
        public void DoUpdateModifyCheckedCollisionState()
        {
            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            Line.Properties.ResetAndUpdatePropertyAdapter(ModifyValueCheckBoxPropertyName);
            DoChange(AttributeChangedUpdateDefinitions.ModifyCheckedCollisionChanged);
        }


        /// <summary>
        /// Redraws a single attribute; the id is wrapped in a new collection, so no shared list is
        /// touched.
        /// </summary>
        public void DoUpdatedAttributteChange(string attributteId)
        {
            DoChange(new StringCollection{attributteId});
        }

        /// <summary>
        /// Three events in a row: a whole-line change, then the Value list with ProcessValueUpdate
        /// set, then all sixteen ids of AllAttributesChanged, which leaves out Value.
        /// </summary>
        public void DoUpdatedLineChange()
        {
            DoWholeLineChange();

            ProcessValueUpdate = true;
            DoChange(AttributeChangedUpdateDefinitions._ProcessValueUpdateList);
            ProcessValueUpdate = false;

            DoChange(AttributeChangedUpdateDefinitions.AllAttributesChanged);
        }

        /// <summary>
        /// Only resets the comment adapter; unlike the check box variants it raises no event here
        /// and does not test IsDisposed.
        /// </summary>
        public void DoUpdatedCommentChange()
        {
            if (null == Line)
                return;

            Line.Properties.ResetAndUpdatePropertyAdapter(CommentPropertyName);
        }



        /// <summary>
        /// Redraws the address after its mnemonic changed. The Format property reads
        /// Line.DefaultFormat, so Line must be set when this is called.
        /// </summary>
        public void DoUpdatedAddressChangeOnMnemonicChange()
        {
            DoChange(AttributeChangedUpdateDefinitions.MnemonicChanged);
            // Only with the Auto display format is the Value cell redrawn too, bracketed by
            // ProcessValueUpdate.
            if (Format.Auto == Line.DefaultFormat)
            {
                ProcessValueUpdate = true;
                DoChange(AttributeChangedUpdateDefinitions._ProcessValueUpdateList);
                ProcessValueUpdate = false;
            }
        }

        /// <summary>
        /// Redraws both status bitmaps and both check boxes, whose getters read the same force and
        /// collision data.
        /// </summary>
        public void DoUpdatedStatusChange()
        {
            DoChange(AttributeChangedUpdateDefinitions.StatusChanged);
        }

        /// <summary>
        /// Resets the modify check box adapter before redrawing, so its ErrorInfo is current;
        /// PerformUpdateModifyCheckBoxes calls this on other lines that share a trigger.
        /// </summary>
        public void DoUpdateModifyValueCheckBox()
        {
            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            Line.Properties.ResetAndUpdatePropertyAdapter(ModifyValueCheckBoxPropertyName);
            DoChange(AttributeChangedUpdateDefinitions.ModifyValueCheckBoxChanged);
        }

        /// <summary>
        /// Same pattern for the force check box; PerformUpdateForceCheckBoxes calls it for each
        /// visible row.
        /// </summary>
        public void DoUpdateForceValueCheckBox()
        {
            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            Line.Properties.ResetAndUpdatePropertyAdapter(ForceValueCheckBoxPropertyName);
            DoChange(AttributeChangedUpdateDefinitions.ForceValueCheckBoxChanged);
        }

        /// <summary>
        /// Only raises the monitor value event; unlike DoMonitorChange it does not recompute the
        /// stored monitor state.
        /// </summary>
        public void DoUpdatedMonitorValueChange()
        {
            DoChange(AttributeChangedUpdateDefinitions.MonitorValueChanged);
        }

        /// <summary>
        /// The Value list goes first with ProcessValueUpdate set, then the modify cells and both
        /// status bitmaps.
        /// </summary>
        public void DoUpdatedModifyValueChange()
        {
            ProcessValueUpdate = true;
            DoChange(AttributeChangedUpdateDefinitions._ProcessValueUpdateList);
            ProcessValueUpdate = false;

            DoChange(AttributeChangedUpdateDefinitions.ModifyValueChanged);
        }

        /// <summary>
        /// Computes the monitor state straight into m_MonitorIsActivMonitorValueAttributID through
        /// the out parameter, then redraws the MonitorValue cell. triggerNow selects the
        /// single-shot job data instead of the cyclic data.
        /// </summary>
        public void DoMonitorChange(JobResult jobResult, bool triggerNow = false)
        {
            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            // DetermineMonitorAttributes assigns the out parameter before any early return, so the
            // field is reset to MonitorValue.Default even when the line has no monitor value or
            // address.
            DetermineMonitorAttributes(jobResult, triggerNow, out m_MonitorIsActivMonitorValueAttributID);
        
            DoChange(AttributeChangedUpdateDefinitions.MonitorValueChanged);
        }

        /// <summary>
        /// Maps a monitor job result to a MonitorValue state id. The out value starts at Default
        /// and the checks run in priority order, each returning as soon as one fits. For
        /// ResultOperandLocked with a running cyclic or once job it calls itself once with
        /// StateSuccess, which does not recurse again.
        /// </summary>
        public void DetermineMonitorAttributes(JobResult jobResult, bool triggerNow,
            out long monitorValueAttributID)
        {
            // Assigned before the guards, since C# requires every out parameter to be set on each
            // return path.
            monitorValueAttributID = (long)VatAttributeStates.MonitorValue.Default;

            #region vorabauswertungen
            if (null == Line) return;
            if (Line.IsDisposed)
                return;
            // The monitor value must be a VarValue, because the cast throws otherwise; a null
            // result is handled just below.
            VarValue debugValue = (VarValue)Line.MonitorValue;
            if (null == debugValue) { monitorValueAttributID = (long)VatAttributeStates.MonitorValue.Default; return; }

            // Without an address the state stays Default.
            VarAddress addressData = Line.Address;
            if (null == addressData) return;

            #endregion

            // Only three results are evaluated; any other JobResult leaves Default.
            switch (jobResult)
            {
                case JobResult.StateSuccess:
                    #region auswertung für JobResult.StateSuccess
                    // The counter-argument helper comes first; when it returns true, the id it
                    // wrote is final, so the line's ability to be monitored outranks every job
                    // flag below.
                    if (DisplayAttributes.MonitorValueAttributeHandling.GetMonitorValueAttributIdFromCounterArgument(Line.CanMonitorAddress(), Line.Address.IsFitFor(VatJob.Monitor),
                        out monitorValueAttributID))
                        return;

                    #region neue fehlermeldungen NeuFehlerMeldungenNewMessages
                    // An operand that cannot be used in online jobs is marked InvalidVat, except
                    // when the line carries OldData.
                    if (null != addressData.Operand)
                    {
                        if (!addressData.CanUseInOnlineJobs && null == addressData.Line.OldData)
                        {
                            monitorValueAttributID = (long)VatAttributeStates.MonitorValue.InvalidVat;
                            return;
                        }
                    }
                    #endregion

                    #region AppendJobResult
                    // A job the soft controller refused is shown as TooManyJobs before any value
                    // is looked at.
                    if (debugValue.AppendJobResult == AppendJobResult.OrderToSoftPLCFailed)
                    {
                        monitorValueAttributID = (long)VatAttributeStates.MonitorValue.TooManyJobs;
                        return;
                    }
                    #endregion

                    // With no running job, or with neither job value filled in, the state is
                    // Default. For example, a cyclic job that has not yet delivered a JobValue and
                    // has no single-shot value ends here.
                    if ((!debugValue.IsInJob && !debugValue.IsInSingleShotJob) 
                        || (string.IsNullOrEmpty(debugValue.JobValue) && string.IsNullOrEmpty(debugValue.JobValueSingleShot)))
                    {
                        monitorValueAttributID = (long)VatAttributeStates.MonitorValue.Default;
                        return;
                    }

                    // A line without a debug data address cannot be checked further and counts as
                    // a valid operand.
                    if (null == addressData.DebugDataAddress)
                    {
                        monitorValueAttributID = (long)VatAttributeStates.MonitorValue.ValidOperand;
                        return;
                    }

                    // Cyclic path: when triggerNow is false and a cyclic job value exists, the
                    // cyclic Flags decide first, and for Time operands the raw 64-bit value of
                    // GetDebugValue(true) is also evaluated.
                    if (!triggerNow && !string.IsNullOrEmpty(debugValue.JobValue))
                    {
                        if (DisplayAttributes.MonitorValueAttributeHandling.GetMonitorValueAttributIdFromDebugValueJobFlags(
                            debugValue.Flags, out monitorValueAttributID))
                            return;

                        if (addressData.OperandType == TypeClass.Time)
                        {
                            if (DisplayAttributes.MonitorValueAttributeHandling.GetMonitorValueAttributeIdEvaluateOperandType(addressData.OperandType,
                                debugValue.GetDebugValue(true).RawValueInteger64, out monitorValueAttributID))
                                return;
                        }
                    }
                    else
                    {
                        // Single-shot path: the same two checks run on FlagsSingleShot and on
                        // GetDebugJobValueSingleShot, but only when triggerNow is true.
                        if (triggerNow && !string.IsNullOrEmpty(debugValue.JobValueSingleShot))
                        {
                            if (DisplayAttributes.MonitorValueAttributeHandling.GetMonitorValueAttributIdFromDebugValueJobFlags(debugValue.FlagsSingleShot,
                                out monitorValueAttributID))
                                return;

                            if (addressData.OperandType == TypeClass.Time)
                            {
                                if (DisplayAttributes.MonitorValueAttributeHandling.GetMonitorValueAttributeIdEvaluateOperandType(addressData.OperandType,
                                    debugValue.GetDebugJobValueSingleShot().RawValueInteger64, out monitorValueAttributID))
                                    return;
                            }
                        }
                    }
                    // Reached when no flag or time check produced a state, including the case
                    // where triggerNow is false and only a single-shot value exists.
                    monitorValueAttributID = (long)VatAttributeStates.MonitorValue.ValidOperand;
                    return;
                #endregion

                // Error path: after the counter-argument check the device operating state decides;
                // halted is tested before stopped.
                case JobResult.StateError:
                    #region auswertung für JobResult.StateError
                    if (DisplayAttributes.MonitorValueAttributeHandling.GetMonitorValueAttributIdFromCounterArgument(Line.CanMonitorAddress(), Line.Address.IsFitFor(VatJob.Monitor),
                        out monitorValueAttributID))
                        return;

                    // Line.Address.GetDevice() must return a device here, since
                    // CurrentOperatingState is read without a null check.
                    IVatDeviceOperatingState deviceOperatingState = Line.Address.GetDevice().CurrentOperatingState;
                    if (deviceOperatingState.IsHalted) { monitorValueAttributID = (long)VatAttributeStates.MonitorValue.Halted; return; }
                    if (deviceOperatingState.IsStopped) { monitorValueAttributID = (long)VatAttributeStates.MonitorValue.Stopped; return; }

                    // When the device is neither halted nor stopped, the out value is whatever the
                    // counter-argument helper wrote when it returned false.
                    break;
                #endregion

                // Locked operand: Default is written first, the InvalidVat check repeats, and a
                // running cyclic or once job is evaluated again as if it had succeeded.
                case JobResult.ResultOperandLocked:
                    #region auswertung für JobResult.ResultOperandLocked
                    monitorValueAttributID = (long)VatAttributeStates.MonitorValue.Default;
                    if (null != addressData.Operand)
                    {
                        if (!addressData.CanUseInOnlineJobs && null == addressData.Line.OldData)
                        {
                            monitorValueAttributID = (long)VatAttributeStates.MonitorValue.InvalidVat;
                            return;
                        }
                    }

                    // VarJob is dereferenced only when IsInJob is true.
                    if (debugValue.IsInJob) 
                    {
                        if ((debugValue.VarJob.VarJobExecutionMode == ExecutionMode.Cyclic)
                            || (debugValue.VarJob.VarJobExecutionMode == ExecutionMode.Once)
                            )
                        {
                            // The re-evaluation passes triggerNow false, so only the cyclic job
                            // data is read even for a once job.
                            DetermineMonitorAttributes(JobResult.StateSuccess, false, out monitorValueAttributID);
                        }
                    }
                    break;
                #endregion

                // Other results keep the Default written at the top.
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles a permanent modify result: both the permanent modify state and the Status2BMP
        /// state are written from one computation, then the modify cells and Value are redrawn.
        /// </summary>
        public void DoMonitorThroughModifyChange(JobResult jobResult)
        {
            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            // Both out arguments are fields, so DetermineModifyPermanentAttributes reads
            // m_AttributStateStatus2BMP as its initial value before the out assignment replaces
            // it.
            DetermineModifyPermanentAttributes(jobResult, out m_ModifyPermanentIsActivModifyValueAttributID,
                out m_AttributStateStatus2BMP);

            // The redraw follows the assignment, so the getters called during the event see the
            // new states.
            DoChangeModifyViewLine();
        }

        /// <summary>
        /// Computes the permanent modify state and the Status2BMP state for a job result. Both outs
        /// start from the initial literal and the current Status2BMP state and stay so for a null
        /// or disposed line; at the end, whichever path ran, Status2BMP mirrors the modify state.
        /// </summary>
        private void DetermineModifyPermanentAttributes(JobResult jobResult, out long modifyValueAttributID,
            out long attributStateStatus2BMP)
        {
            // The same literal also starts m_AttributStateModifyValue, so any path that leaves
            // this value means no specific state was chosen.
            modifyValueAttributID = 22000L;
            attributStateStatus2BMP = m_AttributStateStatus2BMP;

            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            IVarValueInternal forceDebugValue = Line.ForceValue;
            IVarValueInternal modifyDebugValue = Line.ModifyValue;


            // When neither the modify value nor the force value is in a job, both outs are reset
            // to their Default states and the job result is ignored.
            if ((modifyDebugValue == null || !modifyDebugValue.IsInJob) &&
                (forceDebugValue == null || !forceDebugValue.IsInJob))
            {
                attributStateStatus2BMP = VatAttributeStates.Status2Bmp.Default;
                modifyValueAttributID = VatAttributeStates.ModifyValue.Default;
                return;
            }

            switch (jobResult)
            {
                case JobResult.StateSuccess:
                    // The job flags helper decides first; when it returns false, the device type
                    // chooses the state. For example, a successful result on a device with
                    // IsPlusDevice and no relevant flags gives AppliedPermanently for both outs.
                    if (!DisplayAttributes.ModifyValueAttributeHandling.GetModifyValueAttributIdFromDebugValueJobFlags(modifyDebugValue.Flags,
                        out modifyValueAttributID))
                    {

                        // A device without IsPlusDevice gets PermanentModifyLimitedSupport for
                        // every result except ResultOperandLocked.
                        if (Line.Address.VatDevice.IsPlusDevice)
                        {
                            modifyValueAttributID = VatAttributeStates.ModifyValue.AppliedPermanently;
                        }
                        else
                        {
                            modifyValueAttributID = VatAttributeStates.ModifyValue.PermanentModifyLimitedSupport;
                        }
                    }
                    break;

                // On a plus device the trigger is compared by name with three predefined triggers.
                case JobResult.StateError:
                    if (Line.Address.VatDevice.IsPlusDevice)
                    {
                        // The names come from the enum's ToString, so the Trigger string must hold
                        // exactly the member name for these tests to match.
                        if (modifyDebugValue.Trigger == PreDefinedTrigger.NOW.ToString() ||
                            modifyDebugValue.Trigger == PreDefinedTrigger.MODIFY_TRIGGER.ToString() ||
                            modifyDebugValue.Trigger == PreDefinedTrigger.OB_STARTUP.ToString())
                        {
                            IVatDeviceOperatingState deviceOperatingState = Line.Address.GetDevice().CurrentOperatingState;
                            // Only a stopped or halted device gives CpuMustBeInRun; a running
                            // device keeps the initial literal for these three triggers.
                            if (deviceOperatingState.IsStoppedOrHalted)
                            {
                                modifyValueAttributID = VatAttributeStates.ModifyValue.CpuMustBeInRun;
                            }
                        }
                        else
                        {
                            // Any other trigger counts as applied permanently even though the job
                            // reported an error.
                            modifyValueAttributID = VatAttributeStates.ModifyValue.AppliedPermanently;
                        }
                    }
                    else
                    {
                        // Devices without IsPlusDevice report limited support for permanent modify
                        // on error too.
                        modifyValueAttributID = VatAttributeStates.ModifyValue.PermanentModifyLimitedSupport;
                    }
                    break;

                case JobResult.ResultOperandLocked:
                    modifyValueAttributID = VatAttributeStates.ModifyValue.Default;
                    break;
            }
            // Status2BMP takes the modify state on every path through the switch, including
            // results that match no case.
            attributStateStatus2BMP = modifyValueAttributID;
        }

        /// <summary>
        /// Handles a single-shot modify result; it writes the field that
        /// DoMonitorThroughModifyOnceChange also writes, so the later of the two wins.
        /// </summary>
        public void DoMonitorThroughModifySingleShotChange(JobResult jobResult)
        {
            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            // Both outs are fields; the Status2BMP field is read as the initial value before being
            // replaced.
            DetermineModifyNowAttributes(jobResult, out m_ModifyOnceIsActivModifyValueAttributID,
                out m_AttributStateStatus2BMP);

            DoChangeModifyViewLine();
        }

        /// <summary>
        /// Computes the single-shot modify state and the Status2BMP state. Unlike the permanent
        /// variant, only the modify value is examined, and Status2BMP does not always mirror the
        /// modify state.
        /// </summary>
        private void DetermineModifyNowAttributes(JobResult jobResult, out long modifyValueAttributID,
            out long attributStateStatus2BMP)
        {
            // Results outside the switch keep this literal and the current Status2BMP state.
            modifyValueAttributID = 22000L;
            attributStateStatus2BMP = m_AttributStateStatus2BMP;

            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;
   
            IVarValueInternal modifyDebugValue = Line.ModifyValue;

            // Without a modify value both outs fall back to their Default states.
            if (null == modifyDebugValue)
            {
                modifyValueAttributID = VatAttributeStates.ModifyValue.Default;
                attributStateStatus2BMP = VatAttributeStates.Status2Bmp.Default;
                return;
            }
            #region "Werte setzen"
            switch (jobResult)
            {
                // The single-shot flags decide the modify state first; Status2BMP is
                // ModifyNowAppliedSuccessfully whatever the flags gave.
                case JobResult.StateSuccess:
                    if (!DisplayAttributes.ModifyValueAttributeHandling.GetModifyValueAttributIdFromDebugValueJobFlags(modifyDebugValue.FlagsSingleShot,
                        out modifyValueAttributID))
                    {
                        modifyValueAttributID = VatAttributeStates.ModifyValue.ModifyNowAppliedSuccessfully;
                    }
                    // For example, flags that give a warning state leave that state in the modify
                    // cells, while the Status2BMP bitmap still shows the applied-successfully
                    // state.
                    attributStateStatus2BMP = VatAttributeStates.ModifyValue.ModifyNowAppliedSuccessfully;
                    break;

                // An error result is shown with the same applied state for both outs.
                case JobResult.StateError:
                    modifyValueAttributID = VatAttributeStates.ModifyValue.ModifyNowAppliedSuccessfully;
                    attributStateStatus2BMP = modifyValueAttributID;
                    break;

                // A locked operand first resets both outs, then hands a running job to the
                // matching evaluator with StateError.
                case JobResult.ResultOperandLocked:
                    modifyValueAttributID = VatAttributeStates.ModifyValue.Default;
                    attributStateStatus2BMP = VatAttributeStates.Status2Bmp.Default;

                    // The cast to VarValue is needed to reach VarJob; it throws if the modify
                    // value is another implementation.
                    if (modifyDebugValue.IsInJob)
                    {
                        if (((VarValue)modifyDebugValue).VarJob.VarJobExecutionMode == ExecutionMode.Cyclic)
                        {
                            // A cyclic job is evaluated as a permanent modify error; that call
                            // recomputes both outs from its own starting values.
                            DetermineModifyPermanentAttributes(JobResult.StateError, out modifyValueAttributID,
                                out attributStateStatus2BMP);
                            break;
                        }
                        else if (((VarValue)modifyDebugValue).VarJob.VarJobExecutionMode == ExecutionMode.Once)
                        {
                            // A once job is evaluated as a once modify error, which also
                            // recomputes both outs.
                            DetermineModifyOnceAttributes(JobResult.StateError, out modifyValueAttributID,
                                out attributStateStatus2BMP);
                            break;
                        }
                    }
                    break;
            }
            #endregion
        }

        /// <summary>
        /// Handles a once modify result and writes the field shared with the single-shot path, then
        /// redraws the modify cells and Value.
        /// </summary>
        public void DoMonitorThroughModifyOnceChange(JobResult jobResult)
        {
            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            DetermineModifyOnceAttributes(jobResult, out m_ModifyOnceIsActivModifyValueAttributID,
                out m_AttributStateStatus2BMP);

            DoChangeModifyViewLine();
        }

        /// <summary>
        /// Computes the once modify state and the Status2BMP state. The null check uses if and else
        /// instead of an early return, so a missing modify value skips the switch and leaves both
        /// Default states.
        /// </summary>
        private void DetermineModifyOnceAttributes(JobResult jobResult, out long modifyValueAttributID,
            out long attributStateStatus2BMP)
        {
            modifyValueAttributID = 22000L;
            attributStateStatus2BMP = m_AttributStateStatus2BMP;

            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            IVarValueInternal modifyDebugValue = Line.ModifyValue;

            if (null == modifyDebugValue)
            {
                modifyValueAttributID = VatAttributeStates.ModifyValue.Default;
                attributStateStatus2BMP = VatAttributeStates.Status2Bmp.Default;
            }
            else
            {
                #region "Werte setzen"

                switch (jobResult)
                {
                    // The cyclic Flags, not FlagsSingleShot, decide first; otherwise the state is
                    // OneTimeOperation, and Status2BMP mirrors the result.
                    case JobResult.StateSuccess:
                        if (!DisplayAttributes.ModifyValueAttributeHandling.GetModifyValueAttributIdFromDebugValueJobFlags(modifyDebugValue.Flags,
                            out modifyValueAttributID))
                        {
                            modifyValueAttributID = VatAttributeStates.ModifyValue.OneTimeOperation;
                        }
                        attributStateStatus2BMP = modifyValueAttributID;
                        break;

                    // Unlike the permanent path, only the NOW and MODIFY_TRIGGER triggers are
                    // tested, and the device type is not considered.
                    case JobResult.StateError:
                        // The trigger names are compared as strings produced by the enum's
                        // ToString.
                        if (modifyDebugValue.Trigger == PreDefinedTrigger.NOW.ToString() ||
                            modifyDebugValue.Trigger == PreDefinedTrigger.MODIFY_TRIGGER.ToString())
                        {
                            IVatDeviceOperatingState deviceOperatingState = Line.Address.GetDevice().CurrentOperatingState;
                            if (deviceOperatingState.IsStoppedOrHalted)
                            {
                                modifyValueAttributID = VatAttributeStates.ModifyValue.CpuMustBeInRun;
                            }
                        }
                        else
                        {
                            // Any other trigger is shown as a one-time operation.
                            modifyValueAttributID = VatAttributeStates.ModifyValue.OneTimeOperation;
                        }
                        // Status2BMP is OneTimeOperation on the error path even when the modify
                        // state became CpuMustBeInRun.
                        attributStateStatus2BMP = VatAttributeStates.ModifyValue.OneTimeOperation;
                        break;

                    // A locked operand resets both outs to their Default states.
                    case JobResult.ResultOperandLocked:
                        modifyValueAttributID = VatAttributeStates.ModifyValue.Default;
                        attributStateStatus2BMP = VatAttributeStates.Status2Bmp.Default;
                        break;
                }
                #endregion
            }
        }

        /// <summary>
        /// Redraws after a modify job state change: the modify-active list first, then Value with
        /// ProcessValueUpdate set. The other change methods send Value first.
        /// </summary>
        public void DoChangeModifyViewLine()
        {
            DoChange(AttributeChangedUpdateDefinitions.ModifyActiveChanged);

            ProcessValueUpdate = true;
            DoChange(AttributeChangedUpdateDefinitions._ProcessValueUpdateList);
            ProcessValueUpdate = false;
        }

        /// <summary>
        /// Computes the force state from the force value string and the force job flags, stores it,
        /// copies it into Status2BMP, and redraws. An empty or null string means not forced; the
        /// flag checks below can replace either result.
        /// </summary>
        public void DoMonitorThroughForcenChange(string forceValue)
        {
            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            #region "Folgende vorabanalyse in diese Methode:"
            // The initial choice depends only on whether forceValue has text.
            if (string.IsNullOrEmpty(forceValue))
            {
                m_ForcenIsActivForceValueAttributID = VatAttributeStates.ForceValue.ForceNotActive;
            }
            else
            {
                m_ForcenIsActivForceValueAttributID = VatAttributeStates.ForceValue.ForceActive;
            }

            // A line of the force status table reads its own force value; any other line reads the
            // force value of its referenced line, and a line with neither keeps the initial
            // choice.
            if (Line.Table is VarTableForceStatus)
            {
                IVarValueInternal forceServerAns = Line.ForceValue;
                if (null != forceServerAns)
                {

                    // A missing module through an indirect DB address outranks every other flag.
                    if ((forceServerAns.Flags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag)
                        != DebugValueJobFlags.None)
                    {
                        m_ForcenIsActivForceValueAttributID = VatAttributeStates.ForceValue.OperandForcedNoModule;
                    }
                    else
                    {
                        // The state becomes ForcedNoValue when the write-locked,
                        // access-send-status error or persistence flag is set, or when the
                        // PersistenceValueIsntPresent flag is clear. For example, Flags equal to
                        // None meet the last test, so they give ForcedNoValue.
                        if ((forceServerAns.Flags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None ||
                            (forceServerAns.Flags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None ||
                            (forceServerAns.Flags & DebugValueJobFlags.PersistenceFlag) != DebugValueJobFlags.None ||
                           ((forceServerAns.Flags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None))
                        {
                            m_ForcenIsActivForceValueAttributID = VatAttributeStates.ForceValue.ForcedNoValue;
                        }
                    }
                }
            }
            else if (null != Line.ReferencedLine)
            {
                // The referenced line's force value is taken as VarValue; a force value of another
                // type is treated as absent.
                VarValue forceServerAns = Line.ReferencedLine.ForceValue as VarValue;
                if (null != forceServerAns)
                {
                    if ((forceServerAns.Flags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag)
                        != DebugValueJobFlags.None)
                    {
                        m_ForcenIsActivForceValueAttributID = VatAttributeStates.ForceValue.OperandForcedNoModule;
                    }
                    else
                    {
                        if ((forceServerAns.Flags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None ||
                            (forceServerAns.Flags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None ||
                            (forceServerAns.Flags & DebugValueJobFlags.PersistenceFlag) != DebugValueJobFlags.None ||
                           ((forceServerAns.Flags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None))
                        {
                            m_ForcenIsActivForceValueAttributID = VatAttributeStates.ForceValue.ForcedNoValue;
                        }
                    }
                }
            }
            #endregion


            // Status2BMP takes the force state first and is reset below when no job runs.
            m_AttributStateStatus2BMP = m_ForcenIsActivForceValueAttributID;

            // Only when neither the modify value nor the force value is in a job does Status2BMP
            // return to Default.
            if (Line.ModifyValue == null || !Line.ModifyValue.IsInJob)
            {
                if (Line.ForceValue == null || !Line.ForceValue.IsInJob)
                {
                    m_AttributStateStatus2BMP = VatAttributeStates.Status2Bmp.Default;
                }
            }

            // The force-active list goes first, then Value with ProcessValueUpdate set.
            DoChange(AttributeChangedUpdateDefinitions.ForceActiveChanged);

            ProcessValueUpdate = true;
            DoChange(AttributeChangedUpdateDefinitions._ProcessValueUpdateList);
            ProcessValueUpdate = false;
        }

        /// <summary>
        /// Redraw after an operand mark change in a table that is not a force table;
        /// OnOperandMarkChanged chooses between this and the force variant.
        /// </summary>
        public void DoUpdateForceStateModifyExtension()
        {
            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            DoChange(AttributeChangedUpdateDefinitions.ForceStatusChanged_WT);
        }

        /// <summary>
        /// Redraw after an operand mark change in a force table.
        /// </summary>
        public void DoUpdateForceStateForceExtension()
        {
            if (null == Line)
                return;

            if (Line.IsDisposed)
                return;

            DoChange(AttributeChangedUpdateDefinitions.ForceStatusChanged_FT);
        } 

        #endregion 

        #region "Interne Methoden"

        /// <summary>
        /// Raises ObjectChangedEvent for a list of attribute ids. A null list throws; no
        /// subscriber, no line, or a comment line returns silently, so comment lines never get
        /// attribute-level redraws, only whole-line ones.
        /// </summary>
        internal void DoChange(StringCollection updateAttributes)
        {
            if (null == updateAttributes)
                throw new ArgumentNullException("updateAttributes"); 

            // The private event field is null when no handler is attached, and a raise with no
            // handler would throw NullReferenceException.
            if (null == m_ObjectChangedEvent)
                return;

            if (null == m_VarLine)
                return;

            if (m_VarLine.IsCommentLine)
                return;

            // Handlers run synchronously on the caller's thread before DoChange returns, so flag
            // brackets around a DoChange call are visible to them.
            m_ObjectChangedEvent(this, new DomainGridObjectEventArgs(this, updateAttributes));
        }

        /// <summary>
        /// Raises a whole-object change without an attribute list; unlike DoChange it does not
        /// check the line or whether it is a comment line.
        /// </summary>
        internal void DoWholeLineChange()
        {
            if (null == m_ObjectChangedEvent)
                return;

            m_ObjectChangedEvent(this, new DomainGridObjectEventArgs(this));
        }

        /// <summary>
        /// Every IsAttributeReadOnly_... helper reports read-only when the view has no line and
        /// otherwise forwards the line's own flag. Address and TagName share this one.
        /// </summary>
        internal bool IsAttributeReadOnly_Address()
        {
            if (null == Line)
                return true;
            return Line.IsReadOnlyAddress;

        }

        /// <summary>
        /// A combined Value cell is read-only only when both the modify and the force value are
        /// read-only.
        /// </summary>
        internal bool IsAttributeReadOnly_Value()
        {
            if (null == Line)
                return true;

            return Line.IsReadOnlyModifyValue && Line.IsReadOnlyForceValue;
        }

        internal bool IsAttributeReadOnly_ModifyValue()
        {
            if (null == Line)
                return true;

            return Line.IsReadOnlyModifyValue;
        }

        internal bool IsAttributeReadOnly_ModifyValueCheckbox()
        {
            if (null == Line)
                return true;

            return Line.IsReadOnlyModifyValueCheckBox;
        }

        internal bool IsAttributeReadOnly_ForceValue()
        {
            if (null == Line)
                return true;

            return Line.IsReadOnlyForceValue;
        }

        internal bool IsAttributeReadOnly_ForceValueCheckBox()
        {
            if (null == Line)
                return true;

            return Line.IsReadOnlyForceValueCheckBox;
        }

        internal bool IsAttributeReadOnly_DisplayFormat()
        {
            if (null == Line)
                return true;

            return Line.IsReadOnlyDisplayFormat;
        }

        /// <summary>
        /// The two trigger helpers are private, while the other read-only helpers are internal.
        /// </summary>
        private bool IsAttributeReadOnly_MonitorTrigger()
        {
            if (null == Line)
                return true;

            return Line.IsReadOnlyMonitorTrigger;
        }

        private bool IsAttributeReadOnly_ModifyTrigger()
        {
            if (null == Line)
                return true;

            return Line.IsReadOnlyModifyTrigger;
        }

        /// <summary>
        /// Forwards Line.IsStructured; the explicit IDomainGridObject.IsStructured below instead
        /// tests for a non-empty child collection, so the two can differ.
        /// </summary>
        internal bool IsStructured
        {
            get
            {
                if (null == Line)
                    return false;

                return Line.IsStructured;
            }
        }
        #region "IDomainGridObject"


        /// <summary>
        /// Status1BMP state in priority order: a forced operand on a device with an offline/online
        /// mismatch while the force job runs returns the base state, then force collisions (causer
        /// before affected line), then modify collisions, then a structured line without children.
        /// Line.Address is read without a null check.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_Status1BMP(string attributeId)
        {
            if (Line == null)
                return 0;

            VarAddress varAddress = Line.Address;
            // Checked before the collisions, so during a mismatch with an active force job no
            // collision mark is shown.
            if (varAddress.VatDevice.OfflineOnlineMismatch && varAddress.IsForced &&
                        Line.ForceValue != null && Line.ForceValue.IsInJob)
            {
                return ReturnResult(attributeId, m_AttributStateStatus1BMP);
            }
            // A line that causes a collision outranks a line affected by one, and force collisions
            // outrank modify collisions.
            if (varAddress.ForceCheckedCollisions.HasCollisions)
            {
                return ReturnResult(attributeId, VatAttributeStates.Status1Bmp.ForceDuplicateCauser);
            }
            if (varAddress.ForceCheckedCollisions.HasAffectedLines)
            {
                return ReturnResult(attributeId, VatAttributeStates.Status1Bmp.ForceDuplicateReason);
            }
            if (varAddress.ModifyCheckedCollisions.HasCollisions)
            {
                return ReturnResult(attributeId, VatAttributeStates.Status1Bmp.ModifyDuplicateCauser);
            }
            if (varAddress.ModifyCheckedCollisions.HasAffectedLines)
            {
                return ReturnResult(attributeId, VatAttributeStates.Status1Bmp.ModifyDuplicateReason);
            }

            // A structured line without child lines is marked only when structured operands are in
            // use.
            if (IsStructured && VatService.UseStructuredOperands)
            {
                if (null == varAddress.Line.VarLineCollection || 0 == varAddress.Line.VarLineCollection.Count)
                {
                    // If identstate is not  RESERVED FROM SIMULATION VARIABLESTORE

                    if(((long)varAddress.IdentState)!=(long)IdentState.ReservedFromSimVariableStore)
                    return ReturnResult(attributeId, VatAttributeStates.Default.LineHasToMuchChildren );
                }
            }

            // The base state is returned when no case applied; ReturnResult sends 0 if it repeats.
            return ReturnResult(attributeId, m_AttributStateStatus1BMP);
        }

        /// <summary>
        /// Status2BMP state in priority order: failsafe operands; a stored permanent modify state
        /// for OldData lines; force states while the device is connected; the validation error of
        /// an invalid address; the stored modify states; and finally the stored Status2BMP state.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_Status2BMP(string attributeId)
        {
            if (Line == null)
                return 0;

            VarAddress varAddress = Line.Address;
            IVarValueInternal modifyValue = Line.ModifyValue;

            // With OldData the modify job flag comes from it, otherwise from the live modify
            // value.
            bool modifyValueInAnyJob = false;
            if (Line.OldData != null)
                modifyValueInAnyJob = Line.OldData.IsInModifyJob;
            else
                modifyValueInAnyJob = (modifyValue != null && modifyValue.IsInJob);


            // A failsafe operand always returns here: modified while in a job, modified as single
            // shot, or plain. Otherwise an OldData line in a modify job with a set permanent state
            // returns that state.
            if (varAddress.IsFailsafeOperand)
            {
                if (modifyValueInAnyJob)
                    return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandIsFAndModified);
                else if (modifyValue != null && modifyValue.IsInSingleShotJob)
                    return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandIsFAndModifiedSingleShot);
                else
                    return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandIsF);
            }
            else 
                if (Line.OldData != null && Line.OldData.IsInModifyJob &&
                m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                return ReturnResult(attributeId, m_ModifyPermanentIsActivModifyValueAttributID);


            // Force states are evaluated only while the device is connected.
            if (varAddress.GetDevice().IsConnected())
            {
                IVarValueInternal forceServerAns = null; 

                // Unlike the Address getter, a force status table line prefers its own force value
                // over the referenced line's.
                if (Line.Table is VarTableForceStatus)
                {
                    forceServerAns = Line.ForceValue;
                }
                else if (Line.ReferencedLine != null)
                {
                    forceServerAns = Line.ReferencedLine.ForceValue as VarValue;
                }
                // With a running force job the flags decide the state; every branch below returns.
                if (forceServerAns != null && forceServerAns.IsInJob)
                {
                    DebugValueJobFlags flags = forceServerAns.Flags;
                    if ((flags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag)
                        != DebugValueJobFlags.None)
                    {
                        return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedNoModule); 
                    }
                    else
                    {
                        // The state is no-value when write-locked, access-send-status error or
                        // persistence is set, or PersistenceValueIsntPresent is clear; flags equal
                        // to None also meet the last test. The plus-device variant is chosen by
                        // IsPlusDevice.
                        if ((flags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None||
                            (flags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None||
                            (flags & DebugValueJobFlags.PersistenceFlag ) != DebugValueJobFlags.None ||
                           ((flags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None))
                        {
                            if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                            {
                                return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedNoValueS71200);
                            }
                            else
                            {
                                return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedNoValueS7300400);
                            }
                        }
                        else
                        {
                            return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForced);                                    
                        }
                    }
                }
                else
                {
                    // Without a running force job, a forced address is classified by its operand
                    // range, the flags and the mark collected over every force affecting it.
                    if (varAddress.IsForced) 
                    {
                        // ForceTisOperandRanges may be null; each test below checks that before
                        // calling Contains.
                        IList<OperandRange> ranges = varAddress.ForceTisOperandRanges;
                        OperandRange range = varAddress.Range;
                        DebugValueJobFlags debugValueFlags = varAddress.MaxForceDebugValueFlags;
                        // A missing module is reported only for ranges in the list; Mark.Forced
                        // separates an explicit force from an implicit one.
                        if ((ranges != null && ranges.Contains(range)) &&
                            ((debugValueFlags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag) != DebugValueJobFlags.None))
                        {
                            if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                            {
                                return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedNoModule); 
                            }
                            else
                            {
                                return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedImpliciteNoModule); 
                            }
                        }
                        else if ((ranges != null && ranges.Contains(range)))
                        {

                            if ((debugValueFlags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.PersistenceFlag) != DebugValueJobFlags.None ||
                               ((debugValueFlags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None) &&
                                debugValueFlags != DebugValueJobFlags.None)
                            {
                                if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                                {
                                    if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                                    {
                                        return ReturnResult(attributeId,VatAttributeStates.Status2Bmp.OperandForcedNoValueS71200);                                    
                                    }
                                    else
                                    {
                                        return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedNoValueS7300400);                                    
                                    }
                                }
                                else if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedImpliciteNoValueS71200);                                    
                                }
                                else
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedImpliciteNoValueS7300400);                                    
                                }
                            }
                        }

                        // Microcode, AccuAR1 and listed ranges use the operand-forced states:
                        // Mark.Forced first, then ForcedImplicit, then ForcedImplicitRestricted. A
                        // mark with none of these falls through to the later checks.
                        if (range == OperandRange.Microcode || range == OperandRange.AccuAR1 ||
                            (ranges != null && ranges.Contains(range)))
                        {
                            if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                            {
                                return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForced);                                    
                            }
                            else
                            {
                                if ((varAddress.MaxForceMark & Mark.ForcedImplicit) > 0)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedImplicite);                                    
                                }
                                else if ((varAddress.MaxForceMark & Mark.ForcedImplicitRestricted) > 0)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedImplicitePartly);                                    
                                }
                            }
                        }
                        else if (range == OperandRange.Input || range == OperandRange.Output)
                        {
                            // For inputs and outputs on a plus device, problem flags give the
                            // implicit no-value state before the periphery marks are tested.
                            if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                            {
                                if ((debugValueFlags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None ||
                                    (debugValueFlags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag) != DebugValueJobFlags.None ||
                                    (debugValueFlags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None ||
                                    (debugValueFlags & DebugValueJobFlags.PersistenceFlag) != DebugValueJobFlags.None ||
                                   ((debugValueFlags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None) &&
                                    debugValueFlags != DebugValueJobFlags.None)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedImpliciteNoValueS71200);
                                }
                            }
                            // Inputs and outputs use the influenced-by-periphery states, ordered
                            // by the same three mark bits.
                            if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                            {
                                return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.InfluencedByForcedPeriphery);
                            }
                            else
                            {
                                if ((varAddress.MaxForceMark & Mark.ForcedImplicit) > 0)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.InfluencedFullyByForcedPeriphery);
                                }
                                else if ((varAddress.MaxForceMark & Mark.ForcedImplicitRestricted) > 0)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.InfluencedPartlyByForcedPeriphery);
                                }
                            }
                        }
                        else if (range == OperandRange.Timer)
                        {
                            // Timers use the operand-forced states with the same mark order.
                            if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                            {
                                return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForced);
                            }
                            else
                            {
                                if ((varAddress.MaxForceMark & Mark.ForcedImplicit) > 0)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedImplicite);
                                }
                                else if ((varAddress.MaxForceMark & Mark.ForcedImplicitRestricted) > 0)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.Status2Bmp.OperandForcedImplicitePartly);
                                }
                            }
                        }
                    }
                }
            }


            // An invalid address returns the validation state of the cell that holds the input:
            // Address when a display address string exists, otherwise TagName.
            if (!varAddress.IsValid)
            {
                string propertyName;
                //no empty variables are here
                if (!string.IsNullOrEmpty(Line.DisplayAddressString))
                {
                    propertyName = AddressPropertyName;
                }
                else
                {
                    propertyName = TagNamePropertyName;
                }
                // The indexer on Properties must know both names; the state id comes from the
                // adapter's ErrorInfo.
                return ReturnResult(attributeId, Line.Properties[propertyName].ErrorInfo.ErrorStateId);
            }
            // While a modify job or single-shot job runs, a set permanent state outranks a set
            // once state; 0 and ModifyValue.Default both count as not set.
            if (null != modifyValue)
            {
                if (modifyValue.IsInJob || modifyValue.IsInSingleShotJob)
                {
                    if (m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                        m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                        return ReturnResult(attributeId, m_ModifyPermanentIsActivModifyValueAttributID);
                    if (m_ModifyOnceIsActivModifyValueAttributID != 0L &&
                            m_ModifyOnceIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                        return ReturnResult(attributeId, m_ModifyOnceIsActivModifyValueAttributID);
                }
            }
                
            // Falls back to the stored Status2BMP state that the modify and force change methods
            // write.
            return ReturnResult(attributeId, m_AttributStateStatus2BMP);
        }

        /// <summary>
        /// Address state in priority order: stored permanent modify state for OldData lines, child
        /// line marks, symbolic-only access, and for valid addresses the modify, mismatch, offset
        /// and force checks, then a non-default Status2BMP state. An invalid address returns its
        /// validation state.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_Address(string attributeId)
        {
            if (null == Line)
                return 0;

            // Runs before any address check, so an OldData line in a modify job shows the modify
            // state even when its address is invalid.
            if (null != Line.OldData && Line.OldData.IsInModifyJob &&
                m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                return ReturnResult(attributeId, m_ModifyPermanentIsActivModifyValueAttributID);

            VarAddress varAddress = Line.Address;
            IVarValueInternal modifyValue = Line.ModifyValue;
            // Unlike the Status2BMP getter, a referenced line's force value is preferred here; the
            // hard cast throws if it is not a VarValue.
            IVarValueInternal forceServerAns;
            if (null != Line.ReferencedLine)
            {
                forceServerAns = (VarValue)Line.ReferencedLine.ForceValue;
            }
            else
            {
                forceServerAns = Line.ForceValue;
            }

            // A child line returns LineIsChildAndStructured when it has its own child collection
            // and LineIsChild otherwise, before any validation.
            if (Line.Parent is VarLine)
            {
                return ReturnResult(attributeId, 
                    varAddress.Line.VarLineCollection != null ? VatAttributeStates.Default.LineIsChildAndStructured : VatAttributeStates.Default.LineIsChild );
            }

            // An address that allows only symbolic access is marked before its validity is
            // checked.
            if (varAddress.IsSymbolicAccessOnly)
            {
                return ReturnResult(attributeId, VatAttributeStates.Address.TypeSafeDBNoAbsolutAddress);
            }
            if (varAddress.IsValid)
            {
                if (null != modifyValue)
                {
                    if (modifyValue.IsInJob || modifyValue.IsInSingleShotJob)
                    {
                        if (m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                            m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                            return ReturnResult(attributeId, m_ModifyPermanentIsActivModifyValueAttributID);
                        if (m_ModifyOnceIsActivModifyValueAttributID != 0L &&
                                m_ModifyOnceIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                            return ReturnResult(attributeId, m_ModifyOnceIsActivModifyValueAttributID);
                    }
    
                }
                // A forced operand on a device with an offline/online mismatch is marked while the
                // line is in a job.
                if (varAddress.VatDevice.OfflineOnlineMismatch && varAddress.IsForced &&
                    varAddress.Line.IsInJob)
                {
                    return ReturnResult(attributeId, VatAttributeStates.Address.PLCOnOffMismatch );
                }
                // VatValidator.IsOperandOffsetInvalid is only reached for valid addresses.
                if (VatValidator.IsOperandOffsetInvalid(varAddress.Operand))
                {
                    return ReturnResult(attributeId, VatAttributeStates.Address.OperandOffsetInvalid);
                }
                if (varAddress.IsForced && forceServerAns != null && forceServerAns.IsInJob)
                {
                        DebugValueJobFlags flags = forceServerAns.Flags;
                        if ((flags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag)
                            != DebugValueJobFlags.None)
                        {
                            return ReturnResult(attributeId, VatAttributeStates.Address.OperandForcedNoModule); 
                        }
                        else
                        {
                            if ((flags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None||
                                (flags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None||
                                (flags & DebugValueJobFlags.PersistenceFlag ) != DebugValueJobFlags.None ||
                               ((flags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None))
                            {
                                if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                                {
                                    return ReturnResult(attributeId,  VatAttributeStates.Address.OperandForcedNoValueS71200 );                                    
                                }
                                else
                                {
                                    return ReturnResult(attributeId,  VatAttributeStates.Address.OperandForcedNoValueS7300400 );                                    
                                }
                            }
                            else
                            {
                                return ReturnResult(attributeId,  VatAttributeStates.Address.OperandForced );                                    
                            }
                        }
                }
                else if (m_AttributStateStatus2BMP != VatAttributeStates.Status2Bmp.Default && varAddress.IsValid)
                {
                    // When no force job runs, a non-default Status2BMP state is mirrored into the
                    // Address cell, which is why ModifyActiveChanged and ForceActiveChanged
                    // include Address.
                    return ReturnResult(attributeId, m_AttributStateStatus2BMP);
                }
            }
            else
            {
                // The validation state of the Address adapter itself.
                return ReturnResult(attributeId, Line.Properties[attributeId].ErrorInfo.ErrorStateId);
            }
            // The base state; ReturnResult sends 0 for a repeat.
            return ReturnResult(attributeId, m_AttributStateAddress);
        }

        /// <summary>
        /// TagName state with the same priority chain as Address, except that there is no
        /// symbolic-only check and the TagName state family is returned; the force value is taken
        /// with as, so a value of another type counts as absent.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_TagName(string attributeId)
        {
            if (null == Line)
                return 0;

            if (null != Line.OldData && Line.OldData.IsInModifyJob &&
                m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                return ReturnResult(attributeId, m_ModifyPermanentIsActivModifyValueAttributID);

            VarAddress varAddress = Line.Address;
            IVarValueInternal modifyValue = Line.ModifyValue;
            IVarValueInternal forceValue;
            if (null != Line.ReferencedLine)
            {
                forceValue = Line.ReferencedLine.ForceValue as VarValue;
            }
            else
            {
                forceValue = Line.ForceValue;
            }

            // Child lines are marked before validity, as in the Address getter.
            if (Line.Parent is VarLine)
            {
                return ReturnResult(attributeId, varAddress.Line.VarLineCollection != null ? VatAttributeStates.Default.LineIsChildAndStructured : VatAttributeStates.Default.LineIsChild );
            }

            if (varAddress.IsValid)
            {
                if (null != modifyValue)
                {
                    if (modifyValue.IsInJob || modifyValue.IsInSingleShotJob)
                    {
                        if (m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                            m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                            return ReturnResult(attributeId, m_ModifyPermanentIsActivModifyValueAttributID);
                        if (m_ModifyOnceIsActivModifyValueAttributID != 0L &&
                            m_ModifyOnceIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                            return ReturnResult(attributeId, m_ModifyOnceIsActivModifyValueAttributID);
                    }
                    
                }

                if (varAddress.VatDevice.OfflineOnlineMismatch && varAddress.IsForced &&
                    varAddress.Line.IsInJob)
                {
                    return ReturnResult(attributeId, VatAttributeStates.TagName.PLCOnOffMismatch);
                }
                if (VatValidator.IsOperandOffsetInvalid(varAddress.Operand))
                {
                    return ReturnResult(attributeId, VatAttributeStates.TagName.OperandOffsetInvalid);                                    
                }
                // Same flag tests as the Address cell, with TagName states.
                if (varAddress.IsForced && forceValue != null && forceValue.IsInJob)
                {
                        DebugValueJobFlags flags = forceValue.Flags;
                        if ((flags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag)
                            != DebugValueJobFlags.None)
                        {
                            return ReturnResult(attributeId, VatAttributeStates.TagName.OperandForcedNoModule); 
                        }
                        else
                        {
                            if ((flags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None||
                                (flags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None||
                                (flags & DebugValueJobFlags.PersistenceFlag ) != DebugValueJobFlags.None ||
                               ((flags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None))
                            {
                                if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.TagName.OperandForcedNoValueS71200);                                    
                                }
                                else
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.TagName.OperandForcedNoValueS7300400);                                    
                                }
                            }
                            else
                            {
                                return ReturnResult(attributeId, VatAttributeStates.TagName.OperandForced);                                    
                            }
                        }
                }
                else if (m_AttributStateStatus2BMP != VatAttributeStates.Status2Bmp.Default)
                {
                    // A non-default Status2BMP state is mirrored into the TagName cell as well.
                    return ReturnResult(attributeId, m_AttributStateStatus2BMP);
                }
            }
            else
            {
                return ReturnResult(attributeId, Line.Properties[attributeId].ErrorInfo.ErrorStateId);
            }
            // The base state of the tag name.
            return ReturnResult(attributeId, m_AttributStateTagName);
        }

        /// <summary>
        /// Format state: OldData with a set format keeps the base state, empty or invalid lines are
        /// grey, structured lines that are not UDTs get the structured marks, and a read-only
        /// format is grey.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_Format(string attributeId)
        {
            if (null == Line)
                return 0;

            // A Format equal to default(Format) counts as unset in OldData, and the checks below
            // then apply.
            if (null != Line.OldData && Line.OldData.Format != default(Format))
                return ReturnResult(attributeId, m_AttributStateFormat);
            VarAddress varAddress = Line.Address;

            if (string.IsNullOrEmpty(varAddress.Address) && string.IsNullOrEmpty(varAddress.Symbol))
            {
                //Empty variables are colored in grey
                return ReturnResult(attributeId, VatAttributeStates.Format.Empty);
            }
            if (!varAddress.IsValid)
            {
                //Invalid variables are colored in grey
                return ReturnResult(attributeId, VatAttributeStates.Format.Empty);
            }
            // Structured lines of UDT type fall through to the read-only check and the base state.
            if (IsStructured)
            {
                if (Line.Address.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                {
                    return ReturnResult(attributeId, Line.Parent is VarLine ? VatAttributeStates.Default.LineIsChildAndStructured : VatAttributeStates.Default.LineIsStructured);
                }
            }
            // A read-only format cell is shown as Empty, the same state as empty and invalid
            // lines.
            if (IsAttributeReadOnly_DisplayFormat())
            {
                return ReturnResult(attributeId, VatAttributeStates.Format.Empty);
            }
            return ReturnResult(attributeId, m_AttributStateFormat);
        }

        /// <summary>
        /// MonitorValue state: the counter-argument helper, InvalidVat, a structured line without
        /// children, the stored monitor state, and, while connected and forced, the force marks or
        /// flags. The stored state is then copied into m_AttributStateMonitorValue and returned.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_MonitorValue(string attributeId)
        {
            if (null == Line)
                return 0;

            VarAddress varAddress = Line.Address;

            // The helper gets both the line's ability to monitor and the address fit for a monitor
            // job; when it returns true, a structured non-UDT line shows its structured mark
            // instead of the helper's id.
            bool _CanMonitorAddress = Line.CanMonitorAddress();
            long monitorValueAttributID;
            if (DisplayAttributes.MonitorValueAttributeHandling.GetMonitorValueAttributIdFromCounterArgument(_CanMonitorAddress, varAddress.IsFitFor(VatJob.Monitor),
                out monitorValueAttributID))
            {
                if (IsStructured)
                {
                    if (varAddress.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                    {
                        return ReturnResult(attributeId, Line.Parent is VarLine ? VatAttributeStates.Default.LineIsChildAndStructured : VatAttributeStates.Default.LineIsStructured);
                    }
                }
                return ReturnResult(attributeId, monitorValueAttributID);
            }
            
            #region neue fehlermeldungen NeuFehlerMeldungenNewMessages
            // An operand that cannot be used online is marked InvalidVat unless the line has
            // OldData.
            if (null != varAddress.Operand)
            {
                if (!varAddress.CanUseInOnlineJobs && null == Line.OldData)
                {
                    return ReturnResult(attributeId, VatAttributeStates.MonitorValue.InvalidVat);
                }
            }
            #endregion

            if (IsStructured && VatService.UseStructuredOperands)
            {
                if (null == varAddress.Line.VarLineCollection || 0 == varAddress.Line.VarLineCollection.Count)
                {
                    return ReturnResult(attributeId, VatAttributeStates.Default.LineHasToMuchChildren);
                }
            }

            // While no monitor state is stored, the force states below are not shown.
            if (m_MonitorIsActivMonitorValueAttributID == VatAttributeStates.MonitorValue.Default)
                return ReturnResult(attributeId, VatAttributeStates.MonitorValue.Default);

            // Force states are only evaluated while the device is connected.
            if ( varAddress.GetDevice().IsConnected())
            {
                IVarValueInternal forceServerAns = Line.ForceValue;

                // Without a running force job the force marks decide; with one, the referenced
                // line's flags decide below.
                if (varAddress.IsForced)
                {
                    if (forceServerAns == null || !forceServerAns.IsInJob)
                    {
                        IList<OperandRange> ranges = varAddress.ForceTisOperandRanges;
                        OperandRange range = varAddress.Range;
                        DebugValueJobFlags debugValueFlags = varAddress.MaxForceDebugValueFlags;
                        if ((ranges != null && ranges.Contains(range)) &&
                            ((debugValueFlags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag) != DebugValueJobFlags.None))
                        {
                            if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                            {
                                return ReturnResult(attributeId,
                                        VatAttributeStates.MonitorValue.OperandForcedNoModule); 
                            }
                            else
                            {
                                return ReturnResult(attributeId,
                                        VatAttributeStates.MonitorValue.OperandForcedImpliciteNoModule);
                            }
                        }
                        else if ((ranges != null && ranges.Contains(range)))
                        {

                            if ((debugValueFlags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.PersistenceFlag) != DebugValueJobFlags.None ||
                               ((debugValueFlags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None) &&
                                debugValueFlags != DebugValueJobFlags.None)
                            {
                                // In this branch the ForcedImplicit mark selects the no-value
                                // state, and any other mark selects the implicit no-value state;
                                // IsPlusDevice picks the variant.
                                if ((varAddress.MaxForceMark & Mark.ForcedImplicit) > 0)
                                {
                                    if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                                    {
                                        return ReturnResult(attributeId,
                                            VatAttributeStates.MonitorValue.OperandForcedNoValueS71200);
                                    }
                                    else
                                    {
                                        return ReturnResult(attributeId,
                                            VatAttributeStates.MonitorValue.OperandForcedNoValueS7300400);
                                    }
                                }
                                else 
                                {
                                    if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                                    {
                                        return ReturnResult(attributeId,
                                            VatAttributeStates.MonitorValue.OperandForcedImpliciteNoValueS71200);
                                    }
                                    else
                                    {
                                        return ReturnResult(attributeId,
                                            VatAttributeStates.MonitorValue.OperandForcedImpliciteNoValueS7300400);
                                    }
                                }
                            }
                        }

                        // On a plus device, problem flags give the implicit no-value state for
                        // every range not handled above.
                        if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                        {
                            if ((debugValueFlags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.PersistenceFlag) != DebugValueJobFlags.None ||
                               ((debugValueFlags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None) &&
                                debugValueFlags != DebugValueJobFlags.None)
                            {
                                return ReturnResult(attributeId,
                                    VatAttributeStates.MonitorValue.OperandForcedImpliciteNoValueS71200);
                            }
                        }
                        // Same range and mark order as in the Status2BMP getter; a mark with none
                        // of the three bits falls through to the stored state.
                        if (range == OperandRange.Microcode || range == OperandRange.AccuAR1 || 
                            (ranges != null && ranges.Contains(range)))
                        {
                            if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                            {
                                return ReturnResult(attributeId,
                                    VatAttributeStates.MonitorValue.OperandForced);
                            }
                            else if ((varAddress.MaxForceMark & Mark.ForcedImplicit) > 0)
                            {
                                return ReturnResult(attributeId,
                                    VatAttributeStates.MonitorValue.OperandForcedImplicite);
                            }
                            else if ((varAddress.MaxForceMark & Mark.ForcedImplicitRestricted) > 0)
                            {
                                return ReturnResult(attributeId,
                                    VatAttributeStates.MonitorValue.OperandForcedImplicitePartly);
                            }
                        }
                        else if (range == OperandRange.Input || range == OperandRange.Output)
                        {
                            if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                            {
                                return ReturnResult(attributeId,
                                    VatAttributeStates.MonitorValue.InfluencedByForcedPeriphery);
                            }
                            else if ((varAddress.MaxForceMark & Mark.ForcedImplicit) > 0)
                            {
                                return ReturnResult(attributeId,
                                    VatAttributeStates.MonitorValue.InfluencedFullyByForcedPeriphery);
                            }
                            else if ((varAddress.MaxForceMark & Mark.ForcedImplicitRestricted) > 0)
                            {
                                return ReturnResult(attributeId,
                                    VatAttributeStates.MonitorValue.InfluencedPartlyByForcedPeriphery);
                            }
                        }
                        else if (range == OperandRange.Timer)
                        {
                            if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                            {
                                return ReturnResult(attributeId,
                                    VatAttributeStates.MonitorValue.OperandForced);
                            }
                            else if ((varAddress.MaxForceMark & Mark.ForcedImplicit) > 0)
                            {
                                return ReturnResult(attributeId,
                                    VatAttributeStates.MonitorValue.OperandForcedImplicite);
                            }
                            else if ((varAddress.MaxForceMark & Mark.ForcedImplicitRestricted) > 0)
                            {
                                return ReturnResult(attributeId,
                                    VatAttributeStates.MonitorValue.OperandForcedImplicitePartly);
                            }
                        }
                    }
                    // The job check uses this line's force value, but the flags are read from the
                    // referenced line's force value.
                    if (forceServerAns != null && forceServerAns.IsInJob && varAddress.IsForced && Line.ReferencedLine != null)
                    {
                        DebugValueJobFlags flags = Line.ReferencedLine.ForceValue.Flags;
                        if ((flags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag)
                            != DebugValueJobFlags.None)
                        {
                                return ReturnResult(attributeId, VatAttributeStates.MonitorValue.OperandForcedNoModule);
                        }
                        else
                        {
                            if ((flags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None ||
                                (flags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None ||
                                (flags & DebugValueJobFlags.PersistenceFlag) != DebugValueJobFlags.None ||
                               ((flags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None))
                            {
                                if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.MonitorValue.OperandForcedNoValueS71200);
                                }
                                else
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.MonitorValue.OperandForcedNoValueS7300400);
                                }
                            }
                            else
                            {
                                return ReturnResult(attributeId, VatAttributeStates.MonitorValue.OperandForced);
                            }
                        }
                    }
                }
            }

            // The stored field is updated only on this path, so an early return leaves
            // m_AttributStateMonitorValue unchanged.
            m_AttributStateMonitorValue = m_MonitorIsActivMonitorValueAttributID;
            return ReturnResult(attributeId, m_AttributStateMonitorValue);
        }

        /// <summary>
        /// Clears the stored monitor state to Default and redraws, after which the MonitorValue
        /// getter returns Default once it gets past its early checks.
        /// </summary>
        public void ResetMonitorValueAttribute()
        {
            m_MonitorIsActivMonitorValueAttributID = (long)VatAttributeStates.MonitorValue.Default;
            DoChange(AttributeChangedUpdateDefinitions.MonitorValueChanged);
        }

        /// <summary>
        /// MonitorTrigger state: the structured checks, then Empty for an empty line, else the base
        /// state. ReturnResult sends 0 while the monitor column or the expert view is hidden.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_MonitorTrigger(string attributeId)
        {
            if (null == Line)
                return 0;
            if (IsStructured && VatService.UseStructuredOperands)
            {
                if (null == Line.Address.Line.VarLineCollection || 0 == Line.Address.Line.VarLineCollection.Count)
                {
                    return ReturnResult(attributeId, VatAttributeStates.Default.LineHasToMuchChildren);
                }
            }
            if (IsStructured)
            {
                if (Line.Address.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                {
                    return ReturnResult(attributeId, Line.Parent is VarLine ? VatAttributeStates.Default.LineIsChildAndStructured : VatAttributeStates.Default.LineIsStructured);
                }
            }
            // An empty line shows an empty trigger cell even though a trigger may be set.
            if (Line.IsEmpty)
            {
                return ReturnResult(attributeId, VatAttributeStates.MonitorTrigger.Empty);
            }
            return ReturnResult(attributeId, m_AttributStateMonitorTrigger);
        }

        /// <summary>
        /// Value state: a stored permanent modify state for OldData lines, then the Value adapter's
        /// validation error, then delegation to the ForceValue or ModifyValue state.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_Value(string attributeId)
        {
            if (null == Line)
                return 0;

            // The same OldData override as in Status2BMP, Address and TagName.
            if (null != Line.OldData && Line.OldData.IsInModifyJob &&
                m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                return ReturnResult(attributeId, m_ModifyPermanentIsActivModifyValueAttributID);

            // Validation is checked when either value exists; the modify value is preferred.
            IVarValueInternal modifyValue = Line.ModifyValue ?? Line.ForceValue;
            if(null != modifyValue)
            {
                // A Value adapter with an error state other than ErrorState.No returns that error
                // id.
                IVatErrorInfo validationResult = Line.Properties[attributeId].ErrorInfo;
                if (ErrorState.No != validationResult.ErrorState)
                {
                    return ReturnResult(attributeId, validationResult.ErrorStateId);
                }
            }
            // A running force job makes the cell show the ForceValue state, otherwise the
            // ModifyValue state. These delegated results pass through ReturnResult under their own
            // ids and are returned without the "Value" filter.
            if (Line.ForceValue != null && Line.ForceValue.IsInJob)
            {
                return ((IDomainGridObject)this).GetAttributeState(ForceValuePropertyName);
            }
            return ((IDomainGridObject)this).GetAttributeState(ModifyValuePropertyName);
        }

        /// <summary>
        /// ModifyValueCheckBox state in priority order: OldData modify job, an empty line with an
        /// empty modify value, the structured marks, a forced operand with an unchecked modify
        /// value, a checked force value, the stored modify states, the counter-argument helper,
        /// device support, and then the unchecked or checked states.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_ModifyValueCheckBox(string attributeId)
        {
            if (null == Line)
                return 0;

            // An OldData line in a modify job always shows the box as checked.
            if (null != Line.OldData && Line.OldData.IsInModifyJob)
            {
                return ReturnResult(attributeId, VatAttributeStates.ModifyValueCheckBox.Checked);
            }
            VarAddress varAddress = Line.Address;
            IVarValueInternal modifyValue = Line.ModifyValue;
            IVarValueInternal forceValue = Line.ForceValue;

            // An empty line with an empty modify value shows the BMP2 base state.
            if (string.IsNullOrEmpty(varAddress.Address) && string.IsNullOrEmpty(varAddress.Symbol) &&
                modifyValue != null && string.IsNullOrEmpty(modifyValue.UserValue))
            {
                return ReturnResult(attributeId, m_AttributStateModifyValueBMP2);
            }

            if (IsStructured && VatService.UseStructuredOperands)
            {
                if (null == varAddress.Line.VarLineCollection || 0 == varAddress.Line.VarLineCollection.Count)
                {
                    return ReturnResult(attributeId, VatAttributeStates.Default.LineHasToMuchChildren);
                }
            }

            if (IsStructured)
            {
                if (varAddress.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                {
                    return ReturnResult(attributeId, Line.Parent is VarLine ? VatAttributeStates.Default.LineIsChildAndStructured : VatAttributeStates.Default.LineIsStructured);
                }
            }

            // On a connected device, a forced operand with an unchecked modify value shows
            // CanNotBeVarified.
            if (varAddress.IsForced && varAddress.VatDevice != null && varAddress.VatDevice.IsConnected())
            {
                if (modifyValue != null && !modifyValue.Checked)
                {
                    return ReturnResult(attributeId, VatAttributeStates.ModifyValueCheckBox.CanNotBeVarified);
                }
            }

            // A checked force value disables the modify box; ForceValueChanged therefore redraws
            // this box.
            if (forceValue != null && forceValue.Checked)
            {
                return ReturnResult(attributeId, VatAttributeStates.ModifyValueCheckBox.Disabled);
            }

            // The stored permanent and once modify states outrank the checked state while a job
            // runs.
            if (modifyValue != null)
            {
                if (modifyValue.IsInJob || modifyValue.IsInSingleShotJob)
                {
                    if (m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                        m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                        return ReturnResult(attributeId, m_ModifyPermanentIsActivModifyValueAttributID);
                    if (m_ModifyOnceIsActivModifyValueAttributID != 0L &&
                        m_ModifyOnceIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                        return ReturnResult(attributeId, m_ModifyOnceIsActivModifyValueAttributID);
                }
            }
            
            if(null != modifyValue)
            {
                long attribID;
                // The helper gets the modify ability, the address fit and both check flags; when
                // it returns true, its id is final.
                if (ModifyValueAttributeHandling.GetModifyValueAttributIdFromCounterArgument(Line.CanModifyAddress(),Line.Address.IsFitFor(VatJob.Modify),
                    modifyValue.Checked, modifyValue.CheckedForJob, out attribID))
                    return ReturnResult(attributeId, attribID);

                if (!modifyValue.Checked && varAddress.IsValid &&                                    // when arguments are still empty or not valid
                    !varAddress.GetDevice().CanJob(VarJobBase.GetDebugJobType(VatJob.Modify)))
                {
                    return ReturnResult(attributeId, VatAttributeStates.ModifyValueCheckBox.NotSupported);
                }

                // An unchecked box becomes Invalid for an operand that cannot be used online, the
                // base state for a value that is not fit, and UnChecked once a user value exists.
                if (modifyValue.Checked == false)
                {
                    if (null != varAddress.Operand && !varAddress.CanUseInOnlineJobs &&                 //when addresses is operand
                        !modifyValue.Checked && !modifyValue.CheckedForJob) //and can't use online jobs
                    {
                        return ReturnResult(attributeId, VatAttributeStates.ModifyValueCheckBox.Invalid);
                    }

                    // A value that is not fit keeps the base state.
                    if (!modifyValue.IsFit)
                    {
                        return ReturnResult(attributeId, m_AttributStateModifyValueCheckBox);
                    }

                    if (!string.IsNullOrEmpty(modifyValue.UserValue))
                    {
                        return ReturnResult(attributeId, VatAttributeStates.ModifyValueCheckBox.UnChecked);
                    }
                }
                else
                {
                    // Checked and checked for job shows Checked; checked but not accepted for a
                    // job shows the adapter's validation error.
                    if (modifyValue.Checked && modifyValue.CheckedForJob)
                    {
                        return ReturnResult(attributeId, VatAttributeStates.ModifyValueCheckBox.Checked);
                    }
                    else if (modifyValue.Checked && !modifyValue.CheckedForJob)
                    {
                        return ReturnResult(attributeId, Line.Properties[attributeId].ErrorInfo.ErrorStateId);
                    }
                }

            }
            // Reached by an unchecked box with no user value and by a line without a modify value.
            return ReturnResult(attributeId, m_AttributStateModifyValueCheckBox);
        }

        /// <summary>
        /// ModifyValueBMP2 state: stored modify states, the structured marks unless the ident state
        /// is ReservedFromSimVariableStore, and otherwise the modify check box state.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_ModifyValueBMP2(string attributeId)
        {
            if (null == Line)
                return 0;

            VarAddress varAddress = Line.Address;
            IVarValueInternal modifyValue = Line.ModifyValue;

            // An OldData line in a modify job shows the permanent modify state when it is set, and
            // otherwise the modify value's base state.
            if (null != Line.OldData && Line.OldData.IsInModifyJob && Line.OldData.IsInModifyJob)
            {
                if (m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                        m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                    return ReturnResult(attributeId, m_ModifyPermanentIsActivModifyValueAttributID);

                return ReturnResult(attributeId,m_AttributStateModifyValue); 
            }
           
                
            if (null != modifyValue)
            {
                if (modifyValue.IsInJob || modifyValue.IsInSingleShotJob)
                {
                    if (m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                        m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                        return ReturnResult(attributeId, m_ModifyPermanentIsActivModifyValueAttributID);
                    if (m_ModifyOnceIsActivModifyValueAttributID != 0L &&
                        m_ModifyOnceIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                        return ReturnResult(attributeId, m_ModifyOnceIsActivModifyValueAttributID);
                }
            }

            // Lines whose ident state is ReservedFromSimVariableStore skip the structured marks
            // and go straight to the check box state.
            if (((long)varAddress.IdentState) != (long)IdentState.ReservedFromSimVariableStore)
            {
                if (IsStructured && VatService.UseStructuredOperands)
                {
                    if (null == varAddress.Line.VarLineCollection || 0 == varAddress.Line.VarLineCollection.Count)
                    {
                        return ReturnResult(attributeId, VatAttributeStates.Default.LineHasToMuchChildren);
                    }
                }
                if (IsStructured)
                {
                    if (varAddress.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                    {
                        return ReturnResult(attributeId, Line.Parent is VarLine ? VatAttributeStates.Default.LineIsChildAndStructured : VatAttributeStates.Default.LineIsStructured);
                    }
                }
            }
            // The check box state passes through ReturnResult twice, first as
            // "ModifyValueCheckBox", which can turn a repeat into 0 and updates that box's Last
            // field, then as "ModifyValueBMP2". Asking for the bitmap therefore changes the repeat
            // filter of the check box.
            return ReturnResult(attributeId, IDomainGridObject_GetAttributeState_ModifyValueCheckBox(ModifyValueCheckBoxPropertyName));

        }

        /// <summary>
        /// ModifyValue state: OldData modify job, the structured marks, then the stored modify
        /// states, else the base state.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_ModifyValue(string attributeId)
        {
            if (null == Line)
                return 0;

            // With OldData in a modify job, a set permanent state wins over the base state.
            if (null != Line.OldData && Line.OldData.IsInModifyJob)
            {
                if (m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                        m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                    return ReturnResult(attributeId,m_ModifyPermanentIsActivModifyValueAttributID);

                return ReturnResult(attributeId, m_AttributStateModifyValue); 
            }

            if (IsStructured && VatService.UseStructuredOperands)
            {
                if (null == Line.Address.Line.VarLineCollection || 0 == Line.Address.Line.VarLineCollection.Count)
                {
                    return ReturnResult(attributeId, VatAttributeStates.Default.LineHasToMuchChildren);
                }
            }

            if (IsStructured)
            {
                if (Line.Address.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                {
                    return ReturnResult(attributeId, Line.Parent is VarLine ? VatAttributeStates.Default.LineIsChildAndStructured : VatAttributeStates.Default.LineIsStructured);
                }
            }

            // The stored states apply only while a modify or single-shot job runs.
            IVarValueInternal modifyValue = Line.ModifyValue;
            if (null != modifyValue)
            {
                if (modifyValue.IsInJob || modifyValue.IsInSingleShotJob)
                {
                    if (m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                        m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                        return ReturnResult(attributeId, m_ModifyPermanentIsActivModifyValueAttributID);
                    if (m_ModifyOnceIsActivModifyValueAttributID != 0L &&
                        m_ModifyOnceIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                        return ReturnResult(attributeId, m_ModifyOnceIsActivModifyValueAttributID);
                }
            }
            // The base state; ReturnResult skips its repeat filter while ProcessValueUpdate is
            // set.
            return ReturnResult(attributeId, m_AttributStateModifyValue);

        }

        /// <summary>
        /// ModifyTrigger state: the same order as ModifyValue, with Empty for an empty line before
        /// the base state.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_ModifyTrigger(string attributeId)
        {
            if (null == Line)
                return 0;

            // An OldData line in a modify job returns the trigger base state when no permanent
            // state is set.
            if (null != Line.OldData && Line.OldData.IsInModifyJob)
            {
                if (m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                        m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                    return ReturnResult(attributeId,m_ModifyPermanentIsActivModifyValueAttributID);

                return ReturnResult(attributeId, m_AttributStateModifyTrigger ); 
            }


            if (IsStructured && VatService.UseStructuredOperands)
            {
                if (null == Line.Address.Line.VarLineCollection || 0 == Line.Address.Line.VarLineCollection.Count)
                {
                    return ReturnResult(attributeId, VatAttributeStates.Default.LineHasToMuchChildren);
                }
            }

            if (IsStructured)
            {
                if (Line.Address.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                {
                    return ReturnResult(attributeId, Line.Parent is VarLine ? VatAttributeStates.Default.LineIsChildAndStructured : VatAttributeStates.Default.LineIsStructured);
                }
            }

            IVarValueInternal modifyValue = Line.ModifyValue;
            if (null != modifyValue)
            {
                if (modifyValue.IsInJob || modifyValue.IsInSingleShotJob)
                {
                    if (m_ModifyPermanentIsActivModifyValueAttributID != 0L &&
                        m_ModifyPermanentIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                        return ReturnResult(attributeId, m_ModifyPermanentIsActivModifyValueAttributID);
                    if (m_ModifyOnceIsActivModifyValueAttributID != 0L &&
                        m_ModifyOnceIsActivModifyValueAttributID != VatAttributeStates.ModifyValue.Default)
                        return ReturnResult(attributeId, m_ModifyOnceIsActivModifyValueAttributID);
                }
            }
			
            // An empty line shows an empty trigger cell.
            if (Line.IsEmpty)
            {
                return ReturnResult(attributeId, VatAttributeStates.ModifyTrigger.Empty);
            }
            return ReturnResult(attributeId,m_AttributStateModifyTrigger);

        }

        /// <summary>
        /// ForceValueCheckBox state: the structured marks, then, for a line with a force value,
        /// device support, forceability, mismatch, an active modify job, force collisions, fitness
        /// and the checked state. A line without a force value gets the base state.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_ForceValueCheckBox(string attributeId)
        {
            if (null == Line)
                return 0;

            VarAddress varAddress = Line.Address;

            if (IsStructured && VatService.UseStructuredOperands)
            {
                if (null == varAddress.Line.VarLineCollection || 0 == varAddress.Line.VarLineCollection.Count)
                {
                    return ReturnResult(attributeId, VatAttributeStates.Default.LineHasToMuchChildren);
                }
            }

            if (IsStructured)
            {
                if (varAddress.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                {
                    return ReturnResult(attributeId, Line.Parent is VarLine ? VatAttributeStates.Default.LineIsChildAndStructured : VatAttributeStates.Default.LineIsStructured);
                }
            }
    
            IVarValueInternal forceValue = Line.ForceValue;
            IVarValueInternal modifyValue = Line.ModifyValue;

            if (null != forceValue)
            {
           
                // An unchecked box on a device that cannot run force jobs reports that the
                // controller cannot force.
                if (!forceValue.Checked && varAddress.IsValid &&                                    // when arguments are still empty or not valid
                    !varAddress.GetDevice().CanJob(VarJobBase.GetDebugJobType(VatJob.Force)))
                {
                    return ReturnResult(attributeId, VatAttributeStates.ForceValue.ForceValuePlcCanNotForce);
                }

                // An address that cannot be forced gives the failsafe state when the fit result
                // names a timer or a counter, and NotForceAble otherwise.
                if (!Line.CanForceAddress() && !forceValue.Checked)
                {
                    // IsFitFor is called twice with the same argument, once per comparison.
                    if (CounterArgument.TimerCanNotBeForced == varAddress.IsFitFor(VatJob.Force) ||
                        CounterArgument.CounterCanNotBeForced == varAddress.IsFitFor(VatJob.Force))
                    {
                        return ReturnResult(attributeId, VatAttributeStates.ForceValue.FailsafeAddressCannotBeForced);
                    }
                    return ReturnResult(attributeId, VatAttributeStates.ForceValue.NotForceAble);
                }

                // The mismatch check applies to checked and unchecked boxes alike.
                if (varAddress.VatDevice.OfflineOnlineMismatch && varAddress.IsForced &&
                    varAddress.Line.IsInJob)
                {
                    return ReturnResult(attributeId, VatAttributeStates.ForceValue.PLCOnOffMismatch );
                }
                // A modify value that is checked for a job and in a job blocks forcing, so the box
                // shows ModifyActive.
                if (null != modifyValue && modifyValue.CheckedForJob && modifyValue.IsInJob)
                {
                    return ReturnResult(attributeId, VatAttributeStates.ForceValue.ModifyActive);
                }
                // Collision-driven force states are shown only for an unchecked box whose value is
                // not in a job, on a forced address whose force collision is checked for a job.
                if (!forceValue.Checked)
                {
                    if (!forceValue.IsInJob && varAddress.IsForced && varAddress.HasForceCollisionAndIsCheckedForJob)
                    {
                        IList<OperandRange> ranges = varAddress.ForceTisOperandRanges;
                        OperandRange range = varAddress.Range;
                        DebugValueJobFlags debugValueFlags = varAddress.MaxForceDebugValueFlags;
                        if ((ranges != null && ranges.Contains(range)) &&
                            ((debugValueFlags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag) != DebugValueJobFlags.None))
                        {
                            if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                            {
                                return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandForcedNoModule); 
                            }
                            else
                            {
                                return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandForcedImpliciteNoModule); 
                            }
                        }
                        else if ((ranges != null && ranges.Contains(range)))
                        {

                            if ((debugValueFlags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.PersistenceFlag) != DebugValueJobFlags.None ||
                               ((debugValueFlags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None) &&
                                debugValueFlags != DebugValueJobFlags.None)
                            {
                                // Same selection as in the MonitorValue getter: the ForcedImplicit
                                // mark selects the no-value state.
                                if ((varAddress.MaxForceMark & Mark.ForcedImplicit) > 0)
                                {
                                    if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                                    {
                                        return ReturnResult(attributeId,
                                            VatAttributeStates.ForceValue.OperandForcedNoValueS71200);                                    
                                    }
                                    else
                                    {
                                        return ReturnResult(attributeId,
                                            VatAttributeStates.ForceValue.OperandForcedNoValueS7300400);                                    
                                    }
                                }
                                else if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                                {
                                    return ReturnResult(attributeId,
                                        VatAttributeStates.ForceValue.OperandForcedImpliciteNoValueS71200);                                    
                                }
                                else
                                {
                                    return ReturnResult(attributeId,
                                        VatAttributeStates.ForceValue.OperandForcedImpliciteNoValueS7300400);                                    
                                }
                            }
                        }

                        // On a plus device, problem flags give the implicit no-value state for
                        // every other range.
                        if (varAddress.VatDevice != null && varAddress.VatDevice.IsPlusDevice)
                        {
                            if ((debugValueFlags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None ||
                                (debugValueFlags & DebugValueJobFlags.PersistenceFlag) != DebugValueJobFlags.None ||
                               ((debugValueFlags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None) &&
                                debugValueFlags != DebugValueJobFlags.None)
                            {
                                return ReturnResult(attributeId,
                                    VatAttributeStates.ForceValue.OperandForcedImpliciteNoValueS71200);
                            }
                        }
                        if (range == OperandRange.Microcode || range == OperandRange.AccuAR1 ||
                            (ranges != null && ranges.Contains(range)))
                        {
                            if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                            {
                                return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandForced);                                    
                            }
                            else
                            {
                                if ((varAddress.MaxForceMark & Mark.ForcedImplicit) > 0)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandForcedImplicite);                                    
                                }
                                else if ((varAddress.MaxForceMark & Mark.ForcedImplicitRestricted) > 0)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandForcedImplicitePartly);                                    
                                }
                            }
                        }
                        else if (range == OperandRange.Input || range == OperandRange.Output)
                        {
                                if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.ForceValue.InfluencedByForcedPeriphery);                                        
                                }
                                else
                                {
                                    if ((varAddress.MaxForceMark & Mark.ForcedImplicit) > 0)
                                    {
                                        return ReturnResult(attributeId, VatAttributeStates.ForceValue.InfluencedFullyByForcedPeriphery);                                    
                                    }
                                    else if ((varAddress.MaxForceMark & Mark.ForcedImplicitRestricted) > 0)
                                    {
                                        return ReturnResult(attributeId, VatAttributeStates.ForceValue.InfluencedPartlyByForcedPeriphery);                                    
                                    }
                                }
                        }
                        else if(range == OperandRange.Timer)
                        {
                            if ((varAddress.MaxForceMark & Mark.Forced) > 0)
                            {
                                return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandForced);                                    
                            }
                            else
                            {
                                if ((varAddress.MaxForceMark & Mark.ForcedImplicit) > 0)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandForcedImplicite);                                    
                                }
                                else if ((varAddress.MaxForceMark & Mark.ForcedImplicitRestricted) > 0)
                                {
                                    return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandForcedImplicitePartly);                                    
                                }
                            }

                        }
                    }
                    // An unfit value keeps the base state; a non-empty user value shows the box
                    // unchecked.
                    if (!forceValue.IsFit)
                    {
                        return ReturnResult(attributeId, m_AttributStateForceValueCheckBox);
                    }
                    if (!string.IsNullOrEmpty(forceValue.UserValue))
                    {
                        return ReturnResult(attributeId, VatAttributeStates.ForceValue.ForceValueCheckBoxStateNotChecked);                                    
                    }
                }
                else
                {
                    // Checked and accepted for a job shows checked; checked but not accepted shows
                    // the adapter's validation error.
                    if (forceValue.Checked && forceValue.CheckedForJob)
                    {
                        return ReturnResult(attributeId, VatAttributeStates.ForceValue.ForceValueCheckBoxStateChecked);
                    }
                    else if (forceValue.Checked && !forceValue.CheckedForJob)
                    {
                        return ReturnResult(attributeId, Line.Properties[attributeId].ErrorInfo.ErrorStateId);
                    }
                }
            }
            // Reached by a line without a force value, and by an unchecked box without a user
            // value.
            return ReturnResult(attributeId, m_AttributStateForceValueCheckBox);

        }

        /// <summary>
        /// ForceValueBMP2 state: the structured marks, mismatch, mismatches between the checked box
        /// and the forced operand, and the job flags, else the force check box state.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_ForceValueBMP2(string attributeId)
        {
            if (null == Line)
                return 0;

            VarAddress varAddress = Line.Address;

            if (IsStructured && VatService.UseStructuredOperands)
            {
                if (null == varAddress.Line.VarLineCollection || 0 == varAddress.Line.VarLineCollection.Count)
                {
                    return ReturnResult(attributeId, VatAttributeStates.Default.LineHasToMuchChildren);
                }
            }

            if (IsStructured)
            {
                if (varAddress.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                {
                    return ReturnResult(attributeId, Line.Parent is VarLine ? VatAttributeStates.Default.LineIsChildAndStructured : VatAttributeStates.Default.LineIsStructured);
                }
            }

            IVarValueInternal forceValue = Line.ForceValue;
            // Checked before the force value exists, so any forced operand in a job on a
            // mismatched device shows PLCOnOffMismatch.
            if (varAddress.VatDevice.OfflineOnlineMismatch && varAddress.IsForced &&
                varAddress.Line.IsInJob)
            {
                return ReturnResult(attributeId, VatAttributeStates.ForceValue.PLCOnOffMismatch );
            }
            if (null != forceValue)
            {
                // An unchecked box whose value is still being forced shows that the operand is
                // forced without the box checked.
                if (!forceValue.Checked)
                {
                    if (forceValue.IsInJob && varAddress.IsForced)
                    {
                        return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandForcedCheckboxNotChecked);
                    }
                }
                else if (forceValue.CheckedForJob)
                {
                    // A box checked for a job on an operand that is not forced, or not in a job,
                    // shows that state; a running job with a changed value shows that the forced
                    // value changed.
                    if (!varAddress.IsForced || (varAddress.IsForced && !forceValue.IsInJob))
                    {
                        return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandNotForcedCheckboxChecked);
                    }
                    else if (forceValue.IsInJob && forceValue.IsManipulated)
                    {
                        return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandForcedValueChanged);
                    }
                }
                // While the force job runs, a force status table line reads its own flags and any
                // other line its referenced line's flags.
                if (forceValue.IsInJob)
                {
                    if (Line.Table is VarTableForceStatus)
                    {
                        if ((forceValue.Flags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag)
                            != DebugValueJobFlags.None)
                        {
                                return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandForcedNoModule); 
                        }
                        else
                        {
                            if ((forceValue.Flags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None ||
                                (forceValue.Flags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None ||
                                (forceValue.Flags & DebugValueJobFlags.PersistenceFlag) != DebugValueJobFlags.None ||
                               ((forceValue.Flags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None))
                            {
                                return ReturnResult(attributeId,VatAttributeStates.ForceValue.ForcedNoValue);    
                            }
                        }
                    }
                    else
                    {
                        // The referenced line's force value is taken with as; a value of another
                        // type skips the flag tests.
                        VarValue forceServerAns = Line.ReferencedLine.ForceValue as VarValue;
                        if (null != forceServerAns)
                        {
                            if ((forceServerAns.Flags & DebugValueJobFlags.IndirectAddrDB_NotFoundFlag)
                                != DebugValueJobFlags.None)
                            {
                                return ReturnResult(attributeId, VatAttributeStates.ForceValue.OperandForcedNoModule); 
                            }
                            else
                            {
                                if ((forceServerAns.Flags & DebugValueJobFlags.WriteLockedFlag) != DebugValueJobFlags.None ||
                                    (forceServerAns.Flags & DebugValueJobFlags.AccessSendStatusErrorFlag) != DebugValueJobFlags.None ||
                                    (forceServerAns.Flags & DebugValueJobFlags.PersistenceFlag) != DebugValueJobFlags.None ||
                                   ((forceServerAns.Flags & DebugValueJobFlags.PersistenceValueIsntPresentFlag) == DebugValueJobFlags.None))
                                {
                                    return ReturnResult(attributeId,VatAttributeStates.ForceValue.ForcedNoValue);                                                                            
                                }
                            }
                        }
                    }
                }
            }
            // The force check box state passes through ReturnResult twice, under
            // "ForceValueCheckBox" and then "ForceValueBMP2", so asking for the bitmap also
            // updates the check box's Last field.
            return ReturnResult(attributeId, IDomainGridObject_GetAttributeState_ForceValueCheckBox(ForceValueCheckBoxPropertyName));
        }

        /// <summary>
        /// ForceValue state: the structured marks, mismatch, then the stored force state when it is
        /// not 0, else the base state.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_ForceValue(string attributeId)
        {

            if (null == Line)
                return 0;

            VarAddress varAddress = Line.Address;
            if (IsStructured && VatService.UseStructuredOperands)
            {
                if (null == varAddress.Line.VarLineCollection || 0 == varAddress.Line.VarLineCollection.Count)
                {
                    return ReturnResult(attributeId, VatAttributeStates.Default.LineHasToMuchChildren);
                }
            }
            if (IsStructured)
            {
                if (varAddress.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                {
                    return ReturnResult(attributeId, Line.Parent is VarLine ? VatAttributeStates.Default.LineIsChildAndStructured : VatAttributeStates.Default.LineIsStructured);
                }
            }
            if (varAddress.VatDevice.OfflineOnlineMismatch && varAddress.IsForced &&
                        varAddress.Line.IsInJob)
            {
                return ReturnResult(attributeId, VatAttributeStates.ForceValue.PLCOnOffMismatch );
            }
            // Any non-zero stored force state wins, including ForceNotActive.
            if (m_ForcenIsActivForceValueAttributID != 0L)
            {
                return ReturnResult(attributeId,m_ForcenIsActivForceValueAttributID);
            }
                
            return ReturnResult(attributeId,m_AttributStateForceValue);
        }

        /// <summary>
        /// The comment cell always reports its base state.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_Comment(string attributeId)
        {
            return ReturnResult(attributeId, m_AttributStateComment);
        }

        /// <summary>
        /// The TagComment state depends only on whether the tag comment text is empty.
        /// </summary>
        internal long IDomainGridObject_GetAttributeState_TagComment(string attributeId)
        {
            // The text is read through GetStringAttribute, which returns an empty string for a
            // null or disposed line.
            string value = ((IDomainGridObject) this).GetStringAttribute(attributeId);

            if (string.IsNullOrEmpty(value))
            {
                return ReturnResult(attributeId, VatAttributeStates.TagComment.Default);
            }
            
            return ReturnResult(attributeId, VatAttributeStates.TagComment.TagCommentNotEmpty);
        }

        /// <summary>
        /// Redraws every line linked to this line's force collisions: earlier collision partners,
        /// current colliding lines, currently affected lines, and earlier affected lines together
        /// with their current collision partners. A line in several groups is redrawn more than
        /// once.
        /// </summary>
        public void PerformUpdateForceCheckedCollisions()
        {
            if (null == Line)
                return;

            if (null == Line.Address)
                return;

            // The old lists hold lines whose collision state was recorded before the current
            // change, so they can drop their marks.
            if (null != Line.Address.ForceCheckedCollisions.CollisionsOld)
            {
                if (0 < Line.Address.ForceCheckedCollisions.CollisionsOld.Count)
                {
                    for (int i = 0; i < Line.Address.ForceCheckedCollisions.CollisionsOld.Count; i++)
                    {
                        IVarLineInternal varLineInternal = Line.Address.ForceCheckedCollisions.CollisionsOld[i];
                        if (null != varLineInternal)
                            varLineInternal.VarLineView.DoUpdateForceCheckedCollisionState();
                    }
                }
            }

            // The dictionary keys are the colliding lines; the ModifyCollision values are not
            // read.
            if (Line.Address.ForceCheckedCollisions.HasCollisions)
            {
                if (null != Line.Address.ForceCheckedCollisions.CollisionsDictionary)
                {
                    if (0 < Line.Address.ForceCheckedCollisions.CollisionsDictionary.Count)
                    {
                        foreach (KeyValuePair<IVarLineInternal, PLInterface.PLDebug.ModifyCollision> collision
                            in Line.Address.ForceCheckedCollisions.CollisionsDictionary)
                        {
                            IVarLineInternal varLineInternal = collision.Key;
                            if (null != varLineInternal)
                                varLineInternal.VarLineView.DoUpdateForceCheckedCollisionState();
                        }
                    }
                }
            }

            // Lines affected by this line's force are redrawn too, since their Status1BMP shows
            // the affected-line state.
            if (null != Line.Address.ForceCheckedCollisions.AffectedLines)
            {
                if (0 < Line.Address.ForceCheckedCollisions.AffectedLines.Count)
                {
                    for (int i = 0; i < Line.Address.ForceCheckedCollisions.AffectedLines.Count; i++)
                    {
                        IVarLineInternal varLineInternal = Line.Address.ForceCheckedCollisions.AffectedLines[i];
                        if (null != varLineInternal)
                            varLineInternal.VarLineView.DoUpdateForceCheckedCollisionState();
                    }
                }
            }

            // Only in this group are disposed lines skipped, and the cast requires VarLine items.
            if (null != Line.Address.ForceCheckedCollisions.AffectedLinesOld)
            {
                if (0 < Line.Address.ForceCheckedCollisions.AffectedLinesOld.Count)
                {
                    for (int i = 0; i < Line.Address.ForceCheckedCollisions.AffectedLinesOld.Count; i++)
                    {
                        VarLine varLine = (VarLine)Line.Address.ForceCheckedCollisions.AffectedLinesOld[i];
                        if (varLine != null && !varLine.IsDisposed)
                        {
                            varLine.VarLineView.DoUpdateForceCheckedCollisionState();

                            // The partners of each old affected line are redrawn as well, so a
                            // collision that moves from one line to another is cleared on both
                            // sides.
                            if (varLine.Address.ForceCheckedCollisions.HasCollisions && varLine.Address.ForceCheckedCollisions.Collisions != null && varLine.Address.ForceCheckedCollisions.Collisions.Count > 0)
                            {
                                for (int j = 0; j < varLine.Address.ForceCheckedCollisions.Collisions.VarLines.Count; j++)
                                {
                                    IVarLineInternal forceChecked = varLine.Address.ForceCheckedCollisions.Collisions.VarLines[j];
                                    if (null != forceChecked)
                                    {
                                        forceChecked.VarLineView.DoUpdateForceCheckedCollisionState();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Modify counterpart of PerformUpdateForceCheckedCollisions over the
        /// ModifyCheckedCollisions data, with the same four groups and the same repeats.
        /// </summary>
        public void PerformUpdateModifyCheckedCollisions()
        {
            // The guard uses m_VarLine and the loops use Line, which is the same object cast to
            // VarLine.
            if (null == m_VarLine)
                return;

            if (null == m_VarLine.Address)
            return;

            if (null != Line.Address.ModifyCheckedCollisions.CollisionsOld)
            {
                if (0 < Line.Address.ModifyCheckedCollisions.CollisionsOld.Count)
                {
                    for (int i = 0; i < Line.Address.ModifyCheckedCollisions.CollisionsOld.Count; i++)
                    {
                        IVarLineInternal varLineInternal = Line.Address.ModifyCheckedCollisions.CollisionsOld[i];
                        if (null != varLineInternal)
                            varLineInternal.VarLineView.DoUpdateModifyCheckedCollisionState();
                    }
                }
            }

            if (Line.Address.ModifyCheckedCollisions.HasCollisions)
            {
                if (null != Line.Address.ModifyCheckedCollisions.CollisionsDictionary)
                {
                    if (0 < Line.Address.ModifyCheckedCollisions.CollisionsDictionary.Count)
                    {
                        foreach (KeyValuePair<IVarLineInternal, PLInterface.PLDebug.ModifyCollision> collision
                            in Line.Address.ModifyCheckedCollisions.CollisionsDictionary)
                        {
                            IVarLineInternal varLineInternal = collision.Key;
                            if (null != varLineInternal)
                                varLineInternal.VarLineView.DoUpdateModifyCheckedCollisionState();
                        }
                    }
                }
            }

            if (null != Line.Address.ModifyCheckedCollisions.AffectedLines)
            {
                if (0 < Line.Address.ModifyCheckedCollisions.AffectedLines.Count)
                {
                    for (int i = 0; i < Line.Address.ModifyCheckedCollisions.AffectedLines.Count; i++)
                    {
                        IVarLineInternal varLineInternal = Line.Address.ModifyCheckedCollisions.AffectedLines[i];
                        if (null != varLineInternal)
                            varLineInternal.VarLineView.DoUpdateModifyCheckedCollisionState();
                    }
                }
            }

            if (null != Line.Address.ModifyCheckedCollisions.AffectedLinesOld)
            {
                if (0 < Line.Address.ModifyCheckedCollisions.AffectedLinesOld.Count)
                {
                    for (int i = 0; i < Line.Address.ModifyCheckedCollisions.AffectedLinesOld.Count; i++)
                    {
                        VarLine varLine = (VarLine)Line.Address.ModifyCheckedCollisions.AffectedLinesOld[i];
                        if (varLine != null && !varLine.IsDisposed)
                        {
                            varLine.VarLineView.DoUpdateModifyCheckedCollisionState();

                            if (varLine.Address.ModifyCheckedCollisions.HasCollisions && varLine.Address.ModifyCheckedCollisions.Collisions != null && varLine.Address.ModifyCheckedCollisions.Collisions.Count > 0)
                            {
                                for (int j = 0; j < varLine.Address.ModifyCheckedCollisions.Collisions.VarLines.Count; j++)
                                {
                                    IVarLineInternal modifyChecked = varLine.Address.ModifyCheckedCollisions.Collisions.VarLines[j];
                                    if (null != modifyChecked)
                                    {
                                        modifyChecked.VarLineView.DoUpdateModifyCheckedCollisionState();
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        #endregion

        #endregion

        #region "IVarLineView"

        /// <summary>
        /// Explicit interface member that forwards to the virtual method, so subclasses can
        /// override the behaviour.
        /// </summary>
        void IVarLineViewInternal.TriggerChangedEvent()
        {
            TriggerChangedEvent();
        }

        /// <summary>
        /// Raises a whole-line change with ProcessValueUpdate set, so a ModifyValue state asked for
        /// during the handlers bypasses the repeat filter.
        /// </summary>
        internal virtual void TriggerChangedEvent()
        {
            if (null != m_ObjectChangedEvent)
            {
                ProcessValueUpdate = true;
                m_ObjectChangedEvent(this, new DomainGridObjectEventArgs(this));
                ProcessValueUpdate = false;
            }
        }

        IVarLine IVarLineView.Line
        {
            get
            {
                return Line;
            }
        }
        #endregion
        #region "Private Methoden und Felder"

        /// <summary>
        /// The wrapped line, set by the constructor and cleared by Close; most members reach it
        /// through the Line cast.
        /// </summary>
        private IVarLineInternal m_VarLine;

        /// <summary>
        /// The line's format, comment and monitor trigger, as the view's columns of those names show them.
        /// </summary>
        internal Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format Format
        {
            get { return Line.DefaultFormat; }
        }

        internal string Comment
        {
            get { return Line.Comment; }
        }

        internal IVarTrigger MonitorTrigger
        {
            // Returns null when the line has no monitor value.
            get { return Line.MonitorValue == null ? null : Line.MonitorValue.GetTrigger(); }
        }

        /// <summary>
        /// The cast throws if the line is not a VarLine; after Close it returns null.
        /// </summary>
        internal VarLine Line
        {
            get
            {
                return (VarLine)m_VarLine;
            }
        }
        /// <summary>
        /// The table's service must be a VatService, or the cast throws.
        /// </summary>
        internal VatServiceAutoFill VatServiceAutoFill
        {
            get
            {
                return ((VatService)Line.Table.Service).VatServiceAutoFill;
            }
        }
        
        /// <summary>
        /// After this line's modify box was unchecked, other lines waiting for the same trigger get
        /// their missing-job marker cleared and their boxes redrawn. A checked box, a missing
        /// modify value or a missing trigger ends it at once.
        /// </summary>
        private void PerformUpdateModifyCheckBoxes()
        {
            if (null == Line)
                return;

            IVarValueInternal modifyValue = Line.ModifyValue;
            if (null == modifyValue)
                return;

            // Only an unchecked modify value continues; SetStringAttribute calls this right after
            // unchecking.
            if (modifyValue.Checked)
                return;

            // Triggers are compared by reference below, so only lines that hold the same trigger
            // object are affected.
            IVarTrigger trigger = modifyValue.GetTrigger();
            if (null == trigger)
                return;


            // The whole table is scanned, not just the visible rows.
            for (int i = 0; i < Line.Table.VarLineCollection.Count; i++)
            {
                VarLine varLine = (VarLine)Line.Table.VarLineCollection[i];
                if (null != varLine)
                {
                    IVarValueInternal otherValue = varLine.ModifyValue;
                    if (null != otherValue)
                    {
                        // A candidate is a different value that is checked but not checked for a
                        // job and whose AppendJobResult is AppendJobMissing.
                        if (!ReferenceEquals(modifyValue, otherValue) &&
                            otherValue.Checked && !otherValue.CheckedForJob &&
                            (otherValue.AppendJobResult == AppendJobResult.AppendJobMissing))
                        {
                            // Clearing the marker to None before the redraw lets that line's check
                            // box getter see the new state.
                            if (ReferenceEquals(trigger, otherValue.GetTrigger()))
                            {
                                otherValue.AppendJobResult = AppendJobResult.None;
                                varLine.VarLineView.DoUpdateModifyValueCheckBox();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the force check boxes of the visible rows; nothing happens when the table view
        /// hides the force column.
        /// </summary>
        private void PerformUpdateForceCheckBoxes()
        {
            if (null == Line)
                return;

            if (null == Line.Table)
                return;

            // A table without a view is treated as showing the force column.
            if (null != Line.Table.VarTableView)
            {
                if (Line.Table.VarTableView.ForceCol == false)
                    return;
            }

            for (int i = Line.Table.CurrentTopRow; i < Line.Table.CurrentBottomRow; i++)
            {
                ((VarLine)Line.Table.VarLineCollection[i]).VarLineView.DoUpdateForceValueCheckBox();
            }
        }

        #endregion
    
        /// <summary>
        /// Stores the line without subscribing to it; subscription happens when the first changed
        /// handler is added.
        /// </summary>
        public VarLineView(IVarLineInternal line)
        {
            m_VarLine = line;
        }

        #region IServiceProvider Member

        /// <summary>
        /// Answers the two grid interfaces itself and forwards every other service request to the
        /// line. A null type or a missing line gives null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (null == serviceType)
                return null;

            if (Line == null)
                return null;

            // The comparison is on Type objects after a cast to object, so only these exact types
            // match.
            if (serviceType == ((object)typeof(IDomainGridObject)))
            {
                return (IDomainGridObject)this;
            }
            else if (serviceType == ((object)typeof(IDomainGridObjectEvents)))
            {
                return (IDomainGridObjectEvents)this;
            }

          // Any other type is delegated to the line's own GetService.
          return this.Line.GetService(serviceType);
        }
        #endregion

        #region IDomainGridObject Member

        /// <summary>
        /// The grid object never reports an error state of its own; errors come through the
        /// attribute states.
        /// </summary>
        long IDomainGridObject.ErrorState
        {
            get { return 0; }
        }

        /// <summary>
        /// The view itself serves as its grid id.
        /// </summary>
        object IDomainGridObject.Id
        {
            get { return this; }
        }

        /// <summary>
        /// Comment lines are presented as category rows.
        /// </summary>
        bool IDomainGridObject.IsCategory
        {
            get
            {
                if (Line == null)
                    return false;

                if (Line.IsCommentLine)
                    return true;

                return false;
            }
        }

        bool IDomainGridObject.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Not root only when the line's parent is a VarTableBase; a missing line, a missing parent
        /// or a parent of another type counts as root.
        /// </summary>
        bool IDomainGridObject.IsRoot
        {
            get
            {
                if (null == Line)
                    return true;

                if (null == Line.Parent)
                    return true;

                if (Line.Parent is VarTableBase)
                    return false;

                return true;
            }
        }

        bool IDomainGridObject.IsStructureReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// True only for a line whose child collection exists and is not empty.
        /// </summary>
        bool IDomainGridObject.IsStructured
        {
            get {
                if (Line == null)
                    return false;

                if (Line.VarLineCollection == null)
                    return false;

                if (Line.VarLineCollection.Count == 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Top-level lines have no parent item; a child line returns its parent's grid object.
        /// </summary>
        IDomainGridObject IDomainGridObject.ParentItem
        {
            get 
            {
                if (Line == null)
                    return null;
                if (Line.Parent == null)
                    return null;
                if (Line.Parent is VarTableBase)
                    return null;
                return Line.Parent.DomainGridObject; 
            }
        }

        /// <summary>
        /// Marks the trailing empty row that EnsureLastEmptyRow keeps in the table.
        /// </summary>
        bool IDomainGridObject.IsEmptyRow
        {
            get 
            {
                if (Line == null)
                    return false;

                return Line.IsLastEmptyRow();
            }
        }

        /// <summary>
        /// Deletion through the grid object does nothing.
        /// </summary>
        void IDomainGridObject.Delete()
        {
        
        }

        /// <summary>
        /// Returns a bool for the two check boxes and the boxed int 0 for every other id and for a
        /// null or disposed line.
        /// </summary>
        object IDomainGridObject.GetAttribute(string attributeId)
        {
            if (Line == null)
                return 0;

            if (Line.IsDisposed)
                return 0;

            switch (attributeId)
            {
                // With OldData the box mirrors IsInModifyJob; otherwise an empty user value gives
                // false and any other value gives CheckedForJob.
                case ModifyValueCheckBoxPropertyName:
                    if (null == Line.OldData)
                    {
                        if (null == Line.ModifyValue)
                        {
                            return false;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(Line.ModifyValue.UserValue))
                                return false;
                            // The cast to VarValue throws if the modify value is of another type.
                            return ((VarValue)Line.ModifyValue).CheckedForJob;
                        }
                    }
                    else
                    {
                        return Line.OldData.IsInModifyJob;                    
                    }
                // The force box has no OldData case.
                case ForceValueCheckBoxPropertyName:
                    if (null == Line.ForceValue)
                    {
                        return false;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(Line.ForceValue.UserValue))
                            return false;
                        return ((VarValue)Line.ForceValue).CheckedForJob;
                    }

                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Routes each attribute id to its state getter; unknown ids and a null or disposed line
        /// give 0.
        /// </summary>
        long IDomainGridObject.GetAttributeState(string attributeId)
        {
            if (Line == null)
                return 0;

            if (Line.IsDisposed)
                return 0;

            // The case labels are the property-name constants, and ReturnResult switches on the
            // same strings.
            switch (attributeId)
            {
                case Status1BMPPropertyName:
                    return IDomainGridObject_GetAttributeState_Status1BMP(attributeId);
                case Status2BMPPropertyName:
                    return IDomainGridObject_GetAttributeState_Status2BMP(attributeId);
                case AddressPropertyName:
                    return IDomainGridObject_GetAttributeState_Address(attributeId);
                case TagNamePropertyName:
                    return IDomainGridObject_GetAttributeState_TagName(attributeId);
                case FormatPropertyName:
                    return IDomainGridObject_GetAttributeState_Format(attributeId);
                case MonitorValuePropertyName:
                    return IDomainGridObject_GetAttributeState_MonitorValue(attributeId);
                case MonitorTriggerPropertyName:
                    return IDomainGridObject_GetAttributeState_MonitorTrigger(attributeId);
                case ValuePropertyName:
                    return IDomainGridObject_GetAttributeState_Value(attributeId);
                case ModifyValueCheckBoxPropertyName:
                    return IDomainGridObject_GetAttributeState_ModifyValueCheckBox(attributeId);
                case ModifyValueBMP2PropertyName:
                    return IDomainGridObject_GetAttributeState_ModifyValueBMP2(attributeId);
                case ModifyValuePropertyName:
                    return IDomainGridObject_GetAttributeState_ModifyValue(attributeId);
                case ModifyTriggerPropertyName:
                    return IDomainGridObject_GetAttributeState_ModifyTrigger(attributeId);
                case ForceValueCheckBoxPropertyName:
                    return IDomainGridObject_GetAttributeState_ForceValueCheckBox(attributeId);
                case ForceValueBMP2PropertyName:
                    return IDomainGridObject_GetAttributeState_ForceValueBMP2(attributeId);
                case ForceValuePropertyName:
                    return IDomainGridObject_GetAttributeState_ForceValue(attributeId);
                case CommentPropertyName:
                    return IDomainGridObject_GetAttributeState_Comment(attributeId);
                case TagCommentPropertyName:
                    return IDomainGridObject_GetAttributeState_TagComment(attributeId);
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// No attribute type is reported for any id.
        /// </summary>
        Type IDomainGridObject.GetAttributeType(string attributeId)
        {
            return null;
        }

        /// <summary>
        /// Children are served from one cached view, created on the first call; a line without a
        /// child collection gets null.
        /// </summary>
        IDomainGridObjectCollection IDomainGridObject.GetChildren(string policy, IDomainGridObjectCollectionContext collContext)
        {
            if (Line == null)
                return null;

            if (Line.VarLineCollection == null)
                return null;

            //Man sollte keinen neuen bauen.
            if (m_VarLineChildrenView == null)
            {
                // Created once per view and returned on every later call.
                m_VarLineChildrenView = Line.VarLineCollection.CreateVarLineCollectionView();
            }
            return m_VarLineChildrenView;
        }

        /// <summary>
        /// The cached children view for GetChildren.
        /// </summary>
        VarLineCollectionView m_VarLineChildrenView;

        /// <summary>
        /// Text shown in each cell. OldData replaces the live values where it exists, force values
        /// take precedence over modify values in the combined Value cell, and a running job shows
        /// its job value unless the user changed it.
        /// </summary>
        string IDomainGridObject.GetStringAttribute(string attributeId)
        {
            if (Line == null)
                return string.Empty;

            if (Line.IsDisposed)
                return string.Empty;

            switch (attributeId)
            {
                case Status1BMPPropertyName:
                    //this attributes do not have any string output
                    return string.Empty;
                case Status2BMPPropertyName:
                    return string.Empty;
                // A null address string shows as empty.
                case AddressPropertyName:
                    if (Line.Address.Address != null)
                        return Line.Address.Address;

                    return string.Empty;
                // An OldData line shows the old symbol instead of the current one.
                case TagNamePropertyName:
                    if (Line.OldData != null)
                        return Line.Address.OldSymbol;
                    return Line.Address.Symbol;
                // The format is shown only for a valid, non-empty address, and not for structured
                // lines that are not UDTs.
                case FormatPropertyName:
                    if (Line.OldData != null)
                        return Line.OldData.Format.ToString();
                    // At least one of address and symbol must have text.
                    if (!string.IsNullOrEmpty(Line.Address.Address) ||
                        !string.IsNullOrEmpty(Line.Address.Symbol))
                    {
                        if (Line.Address.IsValid)
                        {
                            if (IsStructured)
                            {
                                if (Line.Address.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                                {
                                    return string.Empty;
                                }
                            }
                            return (Line.DefaultFormat).ToString();
                        }
                    }
                    //Empty variables are always initialized with format=auto!
                    return string.Empty;

                // The monitor value formats its own display string.
                case MonitorValuePropertyName:
                    if (Line.MonitorValue == null)
                        return string.Empty;
                    return Line.MonitorValue.GetMonitorValueDisplayString();
                // Triggers are not shown on empty and comment lines.
                case MonitorTriggerPropertyName:
                    if (Line.IsEmpty || Line.IsCommentLine)
                        return string.Empty;
                    // An OldData line shows the name of its stored monitor trigger.
                    if (Line.OldData != null)
                        return Line.OldData.MonitorTrigger.Name;
                    if (IsStructured)
                    {
                        if (Line.Address.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                        {
                            return string.Empty;
                        }
                    }
                    if (Line.MonitorValue == null)
                        return string.Empty;
                    return Line.MonitorValue.Trigger;
                case ValuePropertyName:
                    //debug values handled from outside!!!
                    if (Line.OldData != null)
                    {
                        if (Line.OldData.IsInModifyJob)
                            return Line.OldData.ModifyDebugValue.OutputString;
                        return Line.OldData.ModifyValue;
                    }
                    else if (Line.ForceValue != null)
                    {
                        // IsManipulated marks a value the user changed during the job; the user
                        // value is then shown instead of the job value.
                        if (Line.ForceValue.IsInJob && Line.ForceValue.IsManipulated == false)
                            return Line.ForceValue.JobValue;
                        return Line.ForceValue.UserValue;
                    }
                    else if (Line.ModifyValue != null)
                    {
                        if (Line.ModifyValue.IsInJob && Line.ModifyValue.IsManipulated == false)
                            return Line.ModifyValue.JobValue;
                        return Line.ModifyValue.UserValue;
                    }
                    // A line with no OldData, force value or modify value falls to the empty
                    // string at the end.
                    break;
                // The text form of the check box: empty without a value, otherwise "True" or
                // "False" from bool.ToString. The setter compares a lower-cased copy with "true",
                // so these strings round-trip.
                case ModifyValueCheckBoxPropertyName:
                    if (null == Line.OldData)
                    {
                        if (Line.ModifyValue == null)
                        {
                            return string.Empty;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(Line.ModifyValue.UserValue))
                                return string.Empty;
                            return Line.ModifyValue.CheckedForJob.ToString();
                        }
                    }
                    else
                    {
                        // An OldData line in a modify job shows the box as checked.
                        if (Line.OldData.IsInModifyJob)
                            return true.ToString();
                        return false.ToString();
                    }
                case ModifyValueBMP2PropertyName:
                    return string.Empty;
                // An OldData line prefers the output string of its modify debug value over the
                // stored modify text.
                case ModifyValuePropertyName:
                    if (null != Line.OldData)
                    {
                        if (null != Line.OldData.ModifyDebugValue)
                            return Line.OldData.ModifyDebugValue.OutputString;

                        return Line.OldData.ModifyValue;
                    }

                    // Without OldData the live modify value is shown, if there is one.
                    if (Line.ModifyValue == null)
                        return string.Empty;
                    if (Line.ModifyValue.IsInJob && Line.ModifyValue.IsManipulated == false)
                        return Line.ModifyValue.JobValue;
                    return Line.ModifyValue.UserValue;
                // The modify trigger follows the same rules as the monitor trigger, using the
                // modify value.
                case ModifyTriggerPropertyName:
                    if (Line.IsEmpty || Line.IsCommentLine)
                        return string.Empty;
                    if (Line.OldData != null)
                        return Line.OldData.ModifyTrigger.Name;
                    if (IsStructured)
                    {
                        if (Line.Address.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDT)
                        {
                            return string.Empty;
                        }
                    }
                    if (Line.ModifyValue == null)
                        return string.Empty;
                    return Line.ModifyValue.Trigger;
                // An empty user value shows an empty box.
                case ForceValueCheckBoxPropertyName:
                    if (Line.ForceValue == null || string.IsNullOrEmpty(Line.ForceValue.UserValue))
                        return string.Empty;
                    return Line.ForceValue.CheckedForJob.ToString();
                case ForceValuePropertyName:
                    //see ValuePropertyName
                    if (Line.ForceValue == null)
                        return string.Empty;
                    if (Line.ForceValue.IsInJob && Line.ForceValue.IsManipulated == false)
                        return Line.ForceValue.JobValue;
                    return Line.ForceValue.UserValue;
                case CommentPropertyName:
                    return Line.Comment;
                // The tag comment comes from its property adapter's value.
                case TagCommentPropertyName:
                    return ((IPropertyAdapter) Line.Properties[TagCommentPropertyName]).PropertyValue.ToString();
                default:
                    return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Lists the values the grid may offer: formats for the format cell and the table's trigger
        /// names for both trigger cells; every other id gets null.
        /// </summary>
        IList IDomainGridObject.GetSupportedAttributeValues(string attributeId)
        {
            if (Line == null)
                return null;
                
            if (Line.IsDisposed)
                return null;

            switch (attributeId)
            {
                // OldData's own format list is used when it has one, otherwise the address's list.
                case FormatPropertyName:
                    if (null != Line.OldData)
                    {
                        if (null != Line.OldData.SupportedFormats)
                            return Line.OldData.SupportedFormats;
                    }
                    return Line.Address.SupportedFormats;
                case MonitorTriggerPropertyName:
                    return ((IVarTable)Line.Table).GetTriggerNames();
                case ModifyTriggerPropertyName:
                    return ((IVarTable)Line.Table).GetTriggerNames();
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Neither tooltip kind is provided.
        /// </summary>
        string IDomainGridObject.GetTooltip(string attributeId)
        {
            return null;
        }

        string IDomainGridObject.GetCascadedTooltip(string attributeId)
        {
            return null;
        }

        /// <summary>
        /// A whole-line read-only flag wins over every attribute; otherwise each attribute asks its
        /// helper, and unknown ids are read-only.
        /// </summary>
        bool IDomainGridObject.IsAttributeReadOnly(string attributeId)
        {
            if (Line == null )
                return true;

            if (Line.IsDisposed)
                return true;

            // Returns the flag itself, which is true on this path.
            if (Line.IsReadOnly)
            {
                return Line.IsReadOnly;
            }

            switch (attributeId)
            {
                case AddressPropertyName:
                case TagNamePropertyName:
                    return IsAttributeReadOnly_Address();
                case ValuePropertyName:
                    //dispatch to the specific attribute
                    return Line.Table.IsForceTable 
                        ? IsAttributeReadOnly_ForceValue()
                        : IsAttributeReadOnly_ModifyValue();
                case ModifyValuePropertyName:
                    return IsAttributeReadOnly_ModifyValue();
                case ModifyTriggerPropertyName:
                    return IsAttributeReadOnly_ModifyTrigger();
                case ModifyValueCheckBoxPropertyName:
                    return IsAttributeReadOnly_ModifyValueCheckbox();
                case ForceValuePropertyName:
                    return IsAttributeReadOnly_ForceValue();
                case ForceValueCheckBoxPropertyName:
                    return IsAttributeReadOnly_ForceValueCheckBox();
                case FormatPropertyName:
                    return IsAttributeReadOnly_DisplayFormat();
                case MonitorTriggerPropertyName:
                    return IsAttributeReadOnly_MonitorTrigger();
                // The comment and the monitor value cells are never reported read-only; the setter
                // ignores monitor value input.
                case CommentPropertyName:
                case MonitorValuePropertyName:
                    return false;
                case Status2BMPPropertyName:
                case Status1BMPPropertyName:
                case ForceValueBMP2PropertyName:
                case ModifyValueBMP2PropertyName:
                    return false;
                // The tag comment is always read-only.
                case TagCommentPropertyName:
                    return true;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Every attribute id is reported as supported.
        /// </summary>
        bool IDomainGridObject.IsAttributeSupported(string attributeId)
        {
            return true;
        }

        /// <summary>
        /// Object values are ignored; input arrives through SetStringAttribute.
        /// </summary>
        void IDomainGridObject.SetAttribute(string attributeId, object value)
        {
        }

        /// <summary>
        /// Attribute states are computed, never set from outside.
        /// </summary>
        void IDomainGridObject.SetAttributeState(string attributeId, long state)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes user input into the line. Empty ids, null values and a missing or disposed line
        /// are ignored. Most cases update the line, refresh collision partners and check boxes as
        /// needed, and then redraw.
        /// </summary>
        void IDomainGridObject.SetStringAttribute(string attributeId, string value)
        {
            if (string.IsNullOrEmpty(attributeId))
                return;

            if (null == value)
                return;

            if (null == m_VarLine)
                return;

            if (m_VarLine.IsDisposed)
                return;

            // The switch uses the property-name constants; the bitmap and read-only ids do
            // nothing.
            switch (attributeId)
            {
                case Status1BMPPropertyName:
                    //do nothing, attribute is readonly
                    break;
                // Input typed into the Status2BMP cell is accepted only as a comment line
                // definition, which is forwarded to the TagName case.
                case Status2BMPPropertyName:

                    // Both the table's comment line support and the input must qualify; otherwise
                    // the value is dropped.
                    if (Line.Table.CommentLineSupport.CommentLineIsSupported && 
                        Line.Table.CommentLineSupport.InputDefinesCommentLine(value))
                    {
                        ((IDomainGridObject)this).SetStringAttribute(TagNamePropertyName, value);
                    }
                    break;
                // Changes the address between a restart bracket for the monitor jobs; Initiate
                // runs before any change and Confirm after the last redraw.
                case AddressPropertyName:
				    #region "behandeln bei mehrstoping"

                    Line.Table.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();
                    // Collision flags are taken before the change and ORed with those after it, so
                    // lines that collided before and lines that collide now both get refreshed.
                    bool performModifyCollisionDetection = Line.Address.ModifyCheckedCollisions.HasCollisions;
                    bool performForceCollisionDetection = Line.Address.ForceCheckedCollisions.HasCollisions;

                    performModifyCollisionDetection |= Line.Address.ModifyCheckedCollisions.HasAffectedLines;
                    performForceCollisionDetection |= Line.Address.ForceCheckedCollisions.HasAffectedLines;

                    // For example, an address that collided before the change and collides with
                    // nothing after it still triggers the refresh, so the old partners lose their
                    // marks.
                    Line.Address.SetAddressString(value);

                    performModifyCollisionDetection |= Line.Address.ModifyCheckedCollisions.HasCollisions;
                    performForceCollisionDetection |= Line.Address.ForceCheckedCollisions.HasCollisions;

                    performModifyCollisionDetection |= Line.Address.ModifyCheckedCollisions.HasAffectedLines;
                    performForceCollisionDetection |= Line.Address.ForceCheckedCollisions.HasAffectedLines;

                    if (performModifyCollisionDetection)
                        PerformUpdateModifyCheckedCollisions();

                    if (performForceCollisionDetection)
                        PerformUpdateForceCheckedCollisions();
                    // The whole line is redrawn, then Value with ProcessValueUpdate set.
                    DoWholeLineChange();
                    ProcessValueUpdate = true;
                    DoChange(AttributeChangedUpdateDefinitions._ProcessValueUpdateList);
                    ProcessValueUpdate = false;

                    // Confirm must follow Initiate on this path.
                    Line.Table.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
                    #endregion
                    break;
                // Same bracket and collision handling as the address case.
                case TagNamePropertyName:
                    #region "Behandeln bei mehrfachsetzung"
                    Line.Table.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();
                    performModifyCollisionDetection = Line.Address.ModifyCheckedCollisions.HasCollisions;
                    performForceCollisionDetection = Line.Address.ForceCheckedCollisions.HasCollisions;

					performModifyCollisionDetection |= Line.Address.ModifyCheckedCollisions.HasAffectedLines;
                    performForceCollisionDetection |= Line.Address.ForceCheckedCollisions.HasAffectedLines;

                    // When the table supports comment lines and DefineCommentLine accepts the
                    // value, the line becomes a comment line and the tag is not set.
                    if (!(Line.Table.CommentLineSupport.CommentLineIsSupported && 
                          Line.Table.CommentLineSupport.DefineCommentLine(Line, value)))
                    {
                        Line.Address.SetTagString(value);
                    }

                    performModifyCollisionDetection |= Line.Address.ModifyCheckedCollisions.HasCollisions;
                    performForceCollisionDetection |= Line.Address.ForceCheckedCollisions.HasCollisions;

                    performModifyCollisionDetection |= Line.Address.ModifyCheckedCollisions.HasAffectedLines;
                    performForceCollisionDetection |= Line.Address.ForceCheckedCollisions.HasAffectedLines;

                    if (performModifyCollisionDetection)
                        PerformUpdateModifyCheckedCollisions();

                    if (performForceCollisionDetection)
                        PerformUpdateForceCheckedCollisions();
                    DoWholeLineChange();
                    ProcessValueUpdate = true;
                    DoChange(AttributeChangedUpdateDefinitions._ProcessValueUpdateList);
                    ProcessValueUpdate = false;

                    Line.Table.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
                    #endregion
                    break;
                // Converts the typed text through the format adapter's converter, maps it to a
                // Format, and applies it.
                case FormatPropertyName:
                    #region "Behandeln bei Mehrfachsetzung"
                    // The adapter's TypeConverter must be a VatFormatTypeConverter, or the cast
                    // throws.
                    IVarLinePropertyAdapter property = Line.Properties[attributeId];
                    VatFormatTypeConverter conv = (VatFormatTypeConverter) ((IPropertyAdapter) property).TypeConverter;

                    // The helper's result must be a string; VatFormatMapping.GetFormatFromString
                    // turns it into a Format.
                    string valueString = (string) conv.FormatConversionHelper.ConvertFromString(value);

                    Format newFormat = VatFormatMapping.GetFormatFromString(valueString);
                    // For an OldData line the stored data adapts first, and DefaultFormat changes
                    // only when the address supports the new format.
                    if (Line.OldData != null)
                    {
                        Line.OldData.AdaptFormatSetting(newFormat);
                        if (Line.Address.SupportedFormats.Contains(newFormat))
                        {
                            Line.DefaultFormat = newFormat;
                        }
                    }
                    else
                    {
                        // Without OldData the format is set unconditionally.
                        Line.DefaultFormat = newFormat;
                    }
                    DoChange(AttributeChangedUpdateDefinitions.FormatChanged);

                    ProcessValueUpdate = true;
                    DoChange(AttributeChangedUpdateDefinitions._ProcessValueUpdateList);
                    ProcessValueUpdate = false;

                    // Keeps a trailing empty row after the edit.
                    Line.EnsureLastEmptyRow();
                    #endregion
                    break;
                case MonitorValuePropertyName:
                    //will never set, diplay only
                    break;
                // Sets the monitor trigger. In import mode a non-empty value first creates the
                // line's underlying objects; a line without a monitor value afterwards is left
                // unchanged.
                case MonitorTriggerPropertyName:
                    #region "Behandeln bei mehrfachsetzung"

                    // Starts true for the trailing empty row, since editing it turns it into a new
                    // line that needs a whole-line redraw.
                    bool created = m_VarLine.IsLastEmptyRow();
				  // Objects are created on demand only in import mode.
				  if (!string.IsNullOrEmpty(value) && m_VarLine.MonitorValue == null
                        && ((IVatServiceFunctions) m_VarLine.Table.Service).IsOpnsImportmode)
                    {
                        m_VarLine.ForceCreationOfUnderlayingObjects();
                        created = true;
                    }

	
                    {
                        // The restart bracket is opened only when a monitor value exists.
                        if (null != m_VarLine.MonitorValue)
                        {
                            ((IVarTableInternal) m_VarLine.Table).
                                InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();
                            IVarLinePropertyAdapter triggerProperty = m_VarLine.Properties[attributeId];
                            VatTriggerTypeConverter triggerConvertor =
                                (VatTriggerTypeConverter) ((IPropertyAdapter) triggerProperty).TypeConverter;

                            // The trigger adapter's converter must be a VatTriggerTypeConverter;
                            // its helper must return a string.
                            var triggerString = (string) triggerConvertor.TriggerConversionHelper.ConvertFromString(value);
                            m_VarLine.MonitorValue.Trigger = triggerString;
                            // A new line is redrawn as a whole, an existing one only in its
                            // trigger cell.
                            if (created)
                            {
                                DoWholeLineChange();
                            }
                            else
                            {
                                DoChange(AttributeChangedUpdateDefinitions.MonitorTriggerChanged);
                            }
                            // EnsureLastEmptyRow runs before Confirm.
                            m_VarLine.EnsureLastEmptyRow();

                            ((IVarTableInternal) m_VarLine.Table).ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
                        }
                    }
                    #endregion
                    break;
                // A combined Value cell writes the same text as the modify value first and then as
                // the force value.
                case ValuePropertyName:
                    #region "Behandeln bei mehrfachsetzung"
                    ProcessValueUpdate = true;
                    ((IDomainGridObject)this).SetStringAttribute(ModifyValuePropertyName, value);
                    ((IDomainGridObject)this).SetStringAttribute(ForceValuePropertyName, value);
                    ProcessValueUpdate = false;
                    #endregion
                    break;
                // Only "true", compared case-insensitively with the invariant culture, checks the
                // box; any other text unchecks it.
                case ModifyValueCheckBoxPropertyName:
                    #region "Behandeln bei mehrfachsetzung"
                    if (Line.ModifyValue == null)
                        break;
                    if ("true" == value.ToLower(CultureInfo.InvariantCulture))
                    {
                        Line.ModifyValue.Checked = true;                        
                    }
                    else
                    {
                        // Unchecking releases other lines that wait on the same trigger, through
                        // PerformUpdateModifyCheckBoxes.
                        Line.ModifyValue.Checked = false;
                        PerformUpdateModifyCheckBoxes();
                    }
                    DoChange(AttributeChangedUpdateDefinitions.ModifyValueCheckBoxChanged);
                    // The box change can create or remove modify collisions, so the partners are
                    // refreshed.
                    PerformUpdateModifyCheckedCollisions();
                    #endregion
                    break;
                case ModifyValueBMP2PropertyName:
                    //do nothing, attribute is readonly
                    break;
                // Sets the modify value, creating the line's underlying objects for non-empty text
                // when no modify value exists yet.
                case ModifyValuePropertyName:
                    #region "Behandeln bei mehrfachsetzung"
                    // The trailing empty row counts as a new line.
                    bool valueCreated = Line.IsLastEmptyRow();
 					if (!string.IsNullOrEmpty(value) && Line.ModifyValue == null)
                    {
                        Line.ForceCreationOfUnderlayingObjects();
                        valueCreated = true;
                    }
					// If creation still gave no modify value, nothing is written.
					if (Line.ModifyValue == null)
                        break; //still not created...abort...

                    {
                        Line.ModifyValue.UserValue = value;
                        // A new line is redrawn as a whole; otherwise Value goes first with
                        // ProcessValueUpdate set, then the modify cells.
                        if (valueCreated)
					    {
                            DoWholeLineChange();
                        }
                        else
					    {
                        ProcessValueUpdate = true;
                        DoChange(AttributeChangedUpdateDefinitions._ProcessValueUpdateList);
                        ProcessValueUpdate = false;
                        DoChange(AttributeChangedUpdateDefinitions.ModifyValueChanged);
                   }
                    }
                    // Collisions are refreshed in both cases because a new value can make this
                    // line collide.
                    PerformUpdateModifyCheckedCollisions();
                    Line.EnsureLastEmptyRow();
                    #endregion
                    break;
                // Sets the modify trigger; unlike the monitor trigger there is no restart bracket
                // and no EnsureLastEmptyRow.
                case ModifyTriggerPropertyName:
                    #region "Behandeln bei mehrfachsetzung"

                    bool created2 = m_VarLine.IsLastEmptyRow();

					// As for the monitor trigger, objects are created only in import mode.
					if (!string.IsNullOrEmpty(value) && m_VarLine.ModifyValue == null
                        && ((IVatServiceFunctions) m_VarLine.Table.Service).IsOpnsImportmode)
                    {
                        m_VarLine.ForceCreationOfUnderlayingObjects();
                        created2 = true;
                    }

                    {
                        if (null != m_VarLine.ModifyValue)
                        {
                            IVarLinePropertyAdapter triggerProperty = m_VarLine.Properties[attributeId];
                            VatTriggerTypeConverter triggerConvertor =
                                (VatTriggerTypeConverter) ((IPropertyAdapter) triggerProperty).TypeConverter;

                            var triggerString = (string) triggerConvertor.TriggerConversionHelper.ConvertFromString(value);
                            m_VarLine.ModifyValue.Trigger = triggerString;
                            // A new line is redrawn as a whole; an existing line redraws the
                            // trigger cells and then refreshes modify collisions, since collisions
                            // depend on the trigger.
                            if (created2)
                            {
                                DoWholeLineChange();
                            }
                            else
                            {
                                DoChange(AttributeChangedUpdateDefinitions.ModifyTriggerChanged);
                        PerformUpdateModifyCheckedCollisions();
                    }
                        }
                    }
                    #endregion
                    break;
                // Setting the force check box. Checking it unchecks the modify box first, because
                // a line cannot be both modify-checked and force-checked.
                case ForceValueCheckBoxPropertyName:
                    #region "Behandeln bei mehrfachsetzung"
                    if (Line.ForceValue == null)
                        break;
                    // Same "true" comparison as the modify box.
                    if ("true" == value.ToLower(CultureInfo.InvariantCulture))
                    {
                        if (Line.ModifyValue != null)
                        {
                            Line.ModifyValue.Checked = false;
                        }
                        Line.ForceValue.Checked = true;
                    }
                    else
                    {
                        Line.ForceValue.Checked = false;
                    }
                    // Redraws, then refreshes modify and force collisions and the visible force
                    // check boxes.
                    DoChange(AttributeChangedUpdateDefinitions.ForceValueCheckBoxChanged);
                    PerformUpdateModifyCheckedCollisions();
                    PerformUpdateForceCheckedCollisions();
                    PerformUpdateForceCheckBoxes();
                    #endregion
                    break;
                // Sets the force value, creating the line's underlying objects for non-empty text
                // when no force value exists.
                case ForceValuePropertyName:
                    #region "Behandeln bei mehrfachsetzung"
                    // The trailing empty row counts as a new line.
                    bool created3 = Line.IsLastEmptyRow();
				    if (!string.IsNullOrEmpty(value) && Line.ForceValue == null)
                        {
						Line.ForceCreationOfUnderlayingObjects();
                      created3 = true;
					  }

                    // Without a force value nothing is written.
                    if (Line.ForceValue == null)
                        break;
                  Line.ForceValue.UserValue = value;
                  // A new line is redrawn as a whole; otherwise Value goes first with
                  // ProcessValueUpdate set, then the force cells.
                  if (created3)
                  {
                    DoWholeLineChange();
                  }
                  else
                  {
                    ProcessValueUpdate = true;
                    DoChange(AttributeChangedUpdateDefinitions._ProcessValueUpdateList);
                    ProcessValueUpdate = false;

                    DoChange(AttributeChangedUpdateDefinitions.ForceValueChanged);
                  }
                  // A force value change refreshes both collision kinds and every visible force
                  // check box.
                  PerformUpdateModifyCheckedCollisions();
                  PerformUpdateForceCheckedCollisions();
                  PerformUpdateForceCheckBoxes();
 
                    #endregion
                   break;
                // Comment input goes first to the table's comment line support; only when it does
                // not handle the text is the comment stored.
                case CommentPropertyName:
                    #region "Behandeln bei mehrfachsetzung"
                  // When ManipulateCommentLine handles the text, a comment line redraws its
                  // comment and a normal line is redrawn as a whole.
                  if (Line.Table.CommentLineSupport.CommentLineIsSupported &&
                      Line.Table.CommentLineSupport.ManipulateCommentLine(Line, value))
                  {
                    if (Line.IsCommentLine)
                    {
                      DoChange (AttributeChangedUpdateDefinitions.CommentChanged);
                    }
                    else
                    {
                        DoWholeLineChange();
                    }
                  }
                  else
                  {
                      // The empty state is read before the comment changes, since adding a comment
                      // makes the line non-empty.
                      bool _IsEmpty = Line.IsEmpty;
                      Line.Comment = value;
                      if (_IsEmpty)
                      {
                        //Wenn die Zeile vorher leer war und nun mit nem Comment gefüllt wurde
                        //dann erscheint diese Zeile ja sonst gar nicht, darum mache man nen Refresch
                        if (null != m_ObjectChangedEvent)
                        {
                            DoWholeLineChange();
                        }
                      }
                      else
                      {
                          DoChange(AttributeChangedUpdateDefinitions.CommentChanged);
                      }
                  }
                    #endregion
                    break;
                case TagCommentPropertyName:
                    //do nothing, attribute is readonly
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Tooltips cannot be set.
        /// </summary>
        void IDomainGridObject.SetTooltip(string attributeId, string tooltipText)
        {

        }

        #endregion

        #region IDomainGridObjectEvents Member

        /// <summary>
        /// Backing field; the public accessors add and remove handlers on it.
        /// </summary>
        private event DomainGridObjectEventHandler m_ObjectChangedEvent;

        /// <summary>
        /// The line notifications are subscribed with the first handler and unsubscribed with the
        /// last. A handler on either event keeps them active. Only the changed event subscribes
        /// them, and removing a handler from either event can unsubscribe them.
        /// </summary>
        public event DomainGridObjectEventHandler ObjectChangedEvent
        {
            // The line notifications are attached before the first handler is stored, so the check
            // for both events being empty uses the old state.
            add
            {
                if ((null == m_ObjectChangedEvent) && (null == m_ObjectDeletedEvent))
                    SignInLineNotifications();
                
                m_ObjectChangedEvent += value;
            }
            // The handler is removed first, so the emptiness test sees the new state.
            remove
            {
                m_ObjectChangedEvent -= value;
                if ((null == m_ObjectChangedEvent) && (null == m_ObjectDeletedEvent))
                    SignOutLineNotifications();
            }
        }

        /// <summary>
        /// Attaches to the line's property changes and operand mark changes; without a line nothing
        /// is attached.
        /// </summary>
        private void SignInLineNotifications()
        {
            if (null == m_VarLine)
                return;

            m_VarLine.Properties.ObjectChanged += OnPropertyContainerChanged;
            m_VarLine.OperandMarkNotification.OperandMarkChanged += OnOperandMarkChanged;
        }

        /// <summary>
        /// Uses Line, so after Close there is no line to detach from.
        /// </summary>
        private void SignOutLineNotifications()
        {
            if (null == Line)
                return;

            Line.Properties.ObjectChanged -= OnPropertyContainerChanged;
            Line.OperandMarkNotification.OperandMarkChanged -= OnOperandMarkChanged;

        }

        /// <summary>
        /// Forwards the property names reported by the line's property container as attribute ids
        /// to redraw.
        /// </summary>
        void OnPropertyContainerChanged(object sender, EventArgs e)
        {
            // The event args must be VarLinePropertyContainerEventArgs, or the cast throws.
            VarLinePropertyContainerEventArgs typedE = (VarLinePropertyContainerEventArgs)e;

            IEnumerable<string> propertiesToUpdate = typedE.PropertiesToUpdate;

            // A null name list becomes an empty collection, which still raises an event with no
            // ids.
            StringCollection attributesCollection = AttributeChangedUpdateDefinitions.GetAttributesToUpdate(propertiesToUpdate);

            DoChange(attributesCollection);
        }

        /// <summary>
        /// Backing field for the deleted event; nothing in this class raises it.
        /// </summary>
        private event DomainGridObjectEventHandler m_ObjectDeletedEvent;

        public event DomainGridObjectEventHandler ObjectDeletedEvent
        {
            // Adding a deleted handler stores it without attaching the line notifications.
            add
            {
                m_ObjectDeletedEvent += value;
            }
            remove
            {
                m_ObjectDeletedEvent -= value;
                if ((null == m_ObjectChangedEvent) && (null == m_ObjectDeletedEvent))
                    SignOutLineNotifications();
            }
        }
        #endregion


        #region "IDomainGridObjectAutoFillWithFinal"

        /// <summary>
        /// Autofill with a final-row flag: the normal fill runs first, and for the final row
        /// flushing is enabled again, the trailing empty line is ensured and the table is flushed.
        /// </summary>
        public void FillAttributes(IDomainGridObject sourceForAttributeValues, int repetitionCount, bool finalRow, System.Collections.Generic.IList<string> attributeIds)
        {
            FillAttributes(sourceForAttributeValues, repetitionCount, attributeIds);

            // Only the final row ends the autofill batch, so every earlier row leaves flushing
            // blocked.
            if(finalRow == true)
            {
                this.Line.Table.AutofillPreventsFlushing = false;
                ((VarLineCollection)this.Line.Table.VarLineCollection).EnsureThatLastEmptyVarLineExists();
                ((IFlushable)this.Line.Table).Flush();
            }
        }

        #endregion "IDomainGridObjectAutoFillWithFinal"


        #region "IDomainGridObjectAutoFill"
        /// <summary>
        /// Decides whether an autofill from the source lines into the target lines may run. It
        /// refuses outside an executing autofill command, for null inputs, for child lines asked to
        /// fill Address or TagName, and when the autofill service rejects the lines.
        /// </summary>
        public bool IsAutoFillAllowed(System.Collections.Generic.IList<IDomainGridObject> sourceObjects,
                                      System.Collections.Generic.IList<IDomainGridObject> targetObjects, 
                                      System.Collections.Generic.IList<string> attributeIds, 
                                      int rowCountMarginGrid, 
                                      bool insertMode)
        {
            // Allowed only while the authorization helper reports an executing autofill.
            if (false == AutoFillCommandAuthorizationHelper.IsExecutingAutofill)
                return false;

            if (null == Line)
            {
                return false;
            }

            if (attributeIds == null)
            {
                return false;
            }

            if (sourceObjects == null)
            {
                return false;
            }

            // The source grid objects are converted to their lines.
            System.Collections.Generic.List<IVarLine> sourceVarLines = ConvertToListOfVarLines(sourceObjects);

            if (sourceVarLines == null)
            {
                throw new VatServiceInvalidOperationException("Autofill operation failed. Could not obtain the VarLines that shall be incremented/decremented.");   
            }

            // Child lines cannot take incremented addresses or tags.
            if ((Line.Parent is VarLine))
            {
                if(attributeIds.Contains("Address") || attributeIds.Contains("TagName"))
                {
                    return false;
                }
            }

            // CanIncrementDecrement can set ignoreInsertionFlag, which allows insert mode for any
            // attribute set.
            bool ignoreInsertionFlag = false;
            if (false == VatServiceAutoFill.CanIncrementDecrement(sourceVarLines, attributeIds, insertMode, out ignoreInsertionFlag))
            {
                return false;
            }

            // If insert mode is active, then final row constant increment is not supported!
            if (true == insertMode)
            {
                // In insert mode the flag allows the fill; otherwise only Address or TagName fills
                // are allowed.
                if (true == ignoreInsertionFlag)
                {
                    // Here rowCountMarginGrid is always 1
                    return true;
                }

                if (attributeIds.Contains("Address"))
                {
                    return true;
                }
                if (attributeIds.Contains("TagName"))
                {
                    return true;
                }

                return false;
            }


            // Outside insert mode, a fill that reaches past the grid's last row needs Address or
            // TagName.
            if ((rowCountMarginGrid > 0) && (!attributeIds.Contains("Address") && !attributeIds.Contains("TagName")))
            {
                return false;
            }

            if (targetObjects == null)
            {
                return false;
            }

            // Target lines are checked only outside insert mode.
            System.Collections.Generic.List<IVarLine> targetVarLines = ConvertToListOfVarLines(targetObjects);

            if (targetVarLines == null)
            {
                throw new VatServiceInvalidOperationException("Autofill operation failed. Could not obtain the VarLines that shall be used as target for the increment/decrement operation.");
            }


            // The service decides whether the source values fit the target lines.
            if (false == VatServiceAutoFill.CanIncrementDecrementIntoTargetLines(sourceVarLines, targetVarLines, attributeIds))
            {
                return false;
            }

           
            // Final row constant increment is not supported!
            // here rowCountMarginGrid is always >= 1
            if (((VarLine)targetVarLines[targetVarLines.Count - 1]).IsLastEmptyRow() && (!attributeIds.Contains("Address") && !attributeIds.Contains("TagName")))
            {
                // When the last target is the trailing empty row, only Address or TagName may be
                // filled.
                return false;
            }    


            return true;
        }

        
        /// <summary>
        /// Fills this line from a source line: a positive repetitionCount increments the source
        /// address into it, a negative one decrements by its absolute value, and zero changes
        /// nothing but still records the line and refreshes it.
        /// </summary>
        public void FillAttributes(IDomainGridObject sourceForAttributeValues, int repetitionCount, System.Collections.Generic.IList<string> attributeIds)
        {
            // Ignored outside an executing autofill command.
            if (false == AutoFillCommandAuthorizationHelper.IsExecutingAutofill)
                return;

            if (null == Line)
                return;
            
            // Only another VarLineView can be a source; any other object ends the fill silently.
            VarLineView varLineView = sourceForAttributeValues as VarLineView;
            if (varLineView == null)
            {
                return;
            }

            VarLine varLineSource = varLineView.Line;
             
            // The service must accept this source and target pair for the given attributes.
            if (false == VatServiceAutoFill.CanIncrementDecrementIntoTargetLine(varLineSource, Line, attributeIds))
            {
                return;
            }
                
            // The fill runs between a monitor job restart bracket, closed at the end.
            Line.Table.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();

            if (repetitionCount > 0)
            {
                VatServiceAutoFill.IncrementAddressIntoTargetLine(varLineSource, Line, (uint)repetitionCount, attributeIds);
            }
            else if (repetitionCount < 0)
            {
                // For example, repetitionCount -3 decrements by 3.
                VatServiceAutoFill.DecrementAddressIntoTargetLine(varLineSource, Line, (uint)(repetitionCount * -1), attributeIds);
            }

            // The line is recorded with the autofill helper for its attribute ids.
            AutoFillCommandAuthorizationHelper.AddLine(this.Line, attributeIds);

            Line.EnsureLastEmptyRow();
            
            // All adapters are reset and updated so the grid reads fresh values and errors.
            Line.Properties.ResetAndUpdatePropertyAdapters();

            Line.Table.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();

        }

        #endregion "IDomainGridObjectAutoFill"


        #region "Method ReturnResult"

        /// <summary>
        /// it composes all attributeState results
        /// </summary>
        private long ReturnResult(string attributeId, long lRet)
        {
            // The one-shot restore id returns the state unfiltered, clears the id, and does not
            // touch any Last field.
            if (attributeId == this.RestoreCellLayoutAttributeId)
            {
                this.RestoreCellLayoutAttributeId = string.Empty;
                return ReturnResult1(lRet);
            }
           
            // Each case returns 0 when the state repeats the last one sent and equals that
            // attribute's base state, and otherwise records and returns it. For example, two calls
            // for Address that both return the base state yield that state and then 0. Format,
            // MonitorValue and TagComment are never filtered.
            switch (attributeId)
            {
                    case "Status1BMP":
                        // For the status bitmaps the base is the Default state of the bitmap
                        // group.
                        if (lRet == m_AttributStateStatus1BMPLast 
                            && lRet == VatAttributeStates.Status1Bmp.Default)
                        { 
                            // 0 here means no change to send.
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateStatus1BMPLast = lRet;
                        return ReturnResult1(lRet);
                    case "Status2BMP":
                        if (lRet == m_AttributStateStatus2BMPLast 
                            && lRet == VatAttributeStates.Status2Bmp.Default)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateStatus2BMPLast = lRet;
                        return ReturnResult1(lRet);
                    case "Address":
                        if (lRet == m_AttributStateAddressLast && lRet == m_AttributStateAddress)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateAddressLast = lRet;
                        return ReturnResult1(lRet);
                    case "TagName":
                        if (lRet == m_AttributStateTagNameLast && lRet == m_AttributStateTagName)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateTagNameLast = lRet;
                        return ReturnResult1(lRet);
                    case "Format":
                        return ReturnResult1(lRet);
                    case "MonitorValue":
                        return ReturnResult1(lRet);
                    case "MonitorTrigger":
                        // While the table view hides the monitor column or the expert view, the
                        // trigger state is always 0, and its Last field is reset so the real state
                        // is sent again once the cell is shown.
                        if (null != Line.Table)
                        {
                            if (null != Line.Table.VarTableView)
                            {
                                if (Line.Table.VarTableView.MonitorCol == false)
                                {
                                    m_AttributStateMonitorTriggerLast = 0;
                                    return ReturnResult1(0);
                                }
                            }
                            if (null != Line.Table.VarTableView)
                            {
                                if (Line.Table.VarTableView.Expert == false)
                                {
                                    m_AttributStateMonitorTriggerLast = 0;
                                    return ReturnResult1(0);
                                }
                            }
                        }
                        if (lRet == m_AttributStateMonitorTriggerLast && lRet == m_AttributStateMonitorTrigger)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateMonitorTriggerLast = lRet;
                        return ReturnResult1(lRet);
                    
                    // Value shares the Last field and base state of ModifyValue, so a Value result
                    // and a ModifyValue result filter each other.
                    case "Value":
                        if (lRet == m_AttributStateModifyValueLast && lRet == m_AttributStateModifyValue)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateModifyValueLast = lRet;
                        return ReturnResult1(lRet);
                    case "ModifyValueCheckBox":
                        if (lRet == m_AttributStateModifyValueCheckBoxLast && lRet == m_AttributStateModifyValueCheckBox)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateModifyValueCheckBoxLast = lRet;
                        return ReturnResult1(lRet);
                    case "ModifyValueBMP2":
                        if (lRet == m_AttributStateModifyValueBMP2Last && lRet == m_AttributStateModifyValueBMP2)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateModifyValueBMP2Last = lRet;
                        return ReturnResult1(lRet);
                    case "ModifyValue":
                        // While ProcessValueUpdate is set the state is returned without filtering
                        // and without updating the Last field.
                        if (ProcessValueUpdate)
                            return ReturnResult1(lRet);
                        if (lRet == m_AttributStateModifyValueLast && lRet == m_AttributStateModifyValue)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateModifyValueLast = lRet;
                        return ReturnResult1(lRet);
                    case "ModifyTrigger":
                        // The modify trigger is hidden under the same view rules as the monitor
                        // trigger.
                        if (null != Line.Table)
                        {
                            if (null != Line.Table.VarTableView)
                            {
                                if (Line.Table.VarTableView.ModifyCol == false)
                                {
                                    // The last value is reset to 0, so the real state is sent
                                    // again once the column is shown.
                                    m_AttributStateModifyTriggerLast = 0;
                                    return ReturnResult1(0);
                                }
                            }
                            if (null != Line.Table.VarTableView)
                            {
                                if (Line.Table.VarTableView.Expert == false)
                                {
                                    m_AttributStateModifyTriggerLast = 0;
                                    return ReturnResult1(0);
                                }
                            }
                        }
                        if (lRet == m_AttributStateModifyTriggerLast && lRet == m_AttributStateModifyTrigger)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateModifyTriggerLast = lRet;
                        return ReturnResult1(lRet);
                    case "ForceValueCheckBox":
                        if (lRet == m_AttributStateForceValueCheckBoxLast && lRet == m_AttributStateForceValueCheckBox)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateForceValueCheckBoxLast = lRet;
                        return ReturnResult1(lRet);
                    case "ForceValueBMP2":
                        if (lRet == m_AttributStateForceValueBMP2Last && lRet == m_AttributStateForceValueBMP2)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateForceValueBMP2Last = lRet;
                        return ReturnResult1(lRet);
                    case "ForceValue":
                        if (lRet == m_AttributStateForceValueLast && lRet == m_AttributStateForceValue)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateForceValueLast = lRet;
                        return ReturnResult1(lRet);
                    case "Comment":
                        if (lRet == m_AttributStateCommentLast && lRet == m_AttributStateComment)
                        {
                            return ReturnResult1(0); //States not changed till last call, don't send states for performance reasons
                        }
                        m_AttributStateCommentLast = lRet;
                        return ReturnResult1(lRet);
                    case "TagComment":
                        return ReturnResult1(lRet);
                    // Unknown ids always yield 0.
                    default:
                        return ReturnResult1(0);
                }
        }

        /// <summary>
        /// Returns its argument unchanged; every ReturnResult path ends here.
        /// </summary>
        private static long ReturnResult1(long lRet)
        {
            return lRet;
        }

        #endregion
        #region Helpers

        /// <summary>
        /// Drops the line; afterwards most members return their null-line defaults, and
        /// SignOutLineNotifications finds no line to detach from.
        /// </summary>
        internal void Close() 
        {
            m_VarLine = null;
        }

		/// <summary>
		/// Maps grid objects to their lines in order; a null list gives null, and each item is
		/// expected to be a VarLineView.
		/// </summary>
		private static List<IVarLine> ConvertToListOfVarLines(IList<IDomainGridObject> domainGridObjects)
        {
            if (domainGridObjects == null)
            {
                return null;
            }
            
            System.Collections.Generic.List<IVarLine> list = new System.Collections.Generic.List<IVarLine>();

            foreach (IDomainGridObject domainGridObject in domainGridObjects)
            {
                VarLineView view = domainGridObject as VarLineView;

                list.Add(view.Line);
            }

            return list;
        }

        /// <summary>
        /// Operand mark changes redraw the force table columns in a force table and the modify
        /// columns in any other table.
        /// </summary>
        internal void OnOperandMarkChanged()
        {
            if (Line.Table.IsForceTable)
            {
                DoUpdateForceStateForceExtension();
            }
            else
            {
                DoUpdateForceStateModifyExtension();
            }
        }

        /// <summary>
        /// Suspending and resuming events has no effect; events are always raised at once.
        /// </summary>
        public void ResumeEvents()
        {
            //No implementation
        }

        public void SuspendEvents()
        {
            //No implementation
        }
        #endregion
    }
}
