/*
 * Decides whether the EN and ENO pins of one polymorphic instruction part have to be shown or
 * hidden. When that is possible, it records the needed connection deletions, insertions and flags
 * in an EnEnoDisplayUpdateInfo built from the part and the version data. The public
 * CheckForEnEnoDisplayed first derives the expected EN and ENO part attributes from the current
 * connection states. It then compares them with the instruction's EN and ENO values, checks for
 * each differing pin whether it can change, and calls the matching activate or deactivate routine.
 * Every routine that changes the update info does so only when CheckRunsOnNewPolymorphicPart is
 * set; otherwise the result only reports whether an update is required.
 */
using System;
using System.Linq;

using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.Commons.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFAndLREFUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
    /// <summary>
    /// The fields are set only in the constructor, so each instance works on one network and one
    /// part, and all private routines share the same update info.
    /// </summary>
    class EnEnoDisplayedUpdateHelper
    {
        /// <summary>
        /// Network that holds the part; it is used only to look up the powerline wire when EN is
        /// activated or deactivated.
        /// </summary>
        private IFLDNetUpdateNet                       m_Net                     = null;
        /// <summary>
        /// Only handed to the update info in the constructor; no routine here reads it again.
        /// </summary>
        private UpdateLREFVersionData                  m_UpdateLREFVersionData   = null;
        /// <summary>
        /// Part whose PartBuilder creates fresh EN and ENO connections during activation.
        /// </summary>
        private IFLDNetUpdateInstructionPart           m_PolymorphicPart         = null;
        /// <summary>
        /// Holds the connection states, the expected and actual attributes and the queued changes;
        /// every routine reads and writes through UpdateInfo.
        /// </summary>
        private EnEnoDisplayUpdateInfo                 m_EnEnoUpdateInfo         = null;


        /// <summary>
        /// Null arguments are rejected with ArgumentNullException before anything is stored, so the
        /// properties below never return null and the update info is always built once, from the
        /// part and the version data.
        /// </summary>
        public EnEnoDisplayedUpdateHelper(IFLDNetUpdateNet net, IFLDNetUpdateInstructionPart polymorphicPart,
                                    UpdateLREFVersionData updateLREFVersionData)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }
            if (polymorphicPart == null)
            {
                throw new ArgumentNullException("polymorphicPart");
            }
            if (updateLREFVersionData == null)
            {
                throw new ArgumentNullException("updateLREFVersionData");
            }

            m_Net                  = net;         
            m_UpdateLREFVersionData= updateLREFVersionData;
            m_PolymorphicPart      = polymorphicPart;

            m_EnEnoUpdateInfo = new EnEnoDisplayUpdateInfo(m_PolymorphicPart, m_UpdateLREFVersionData);
        }
        #region Properties --------------------------------
        private EnEnoDisplayUpdateInfo UpdateInfo
        {
            get { return m_EnEnoUpdateInfo; }
        }

        private IFLDNetUpdateInstructionPart PolymorphicPart
        {
            get
            {
                return m_PolymorphicPart;
            }
        }

        private IFLDNetUpdateNet Net
        {
            get
            {
                return m_Net;
            }
        }
        #endregion

        #region Methods for checking ------------------------------------------------------------------------

        /// <summary>
        /// Returns a fresh state with no flags set; its only effect is on the update info, and only
        /// in new-part mode.
        /// </summary>
        private UpdateParameterReturnState UpdateTheUpdateInfoForDeactivateEnoInNetwork()
        {
            UpdateParameterReturnState ret = new UpdateParameterReturnState();

            if (UpdateInfo.CheckRunsOnNewPolymorphicPart)
            {
                // The old ENO connection is queued with the last argument true, while the
                // parameter deletions queue with false and pass the library parameter info.
                UpdateInfo.AddConnectionParameterToDelete(UpdateInfo.OldConnectionENO, null, null, true);

                ConnectionState parmroutstate = UpdateInfo.ConnectionStateParameterLineOut;
                // Only a line-out parameter that hangs on a short wire with a reference is
                // rewired; any other line-out state is left as it is.
                if (ConnectionStateHelper.IsConnectedToShortWireAndReference(parmroutstate))
                {
                    switch (parmroutstate)
                    {
                        case ConnectionState.OnlyWireAndReferenceNoIdent:
                        {
                            //operand is not used anymore, delete it
                            UpdateInfo.AddConnectionParameterToDelete(UpdateInfo.OldConnectionParameterLineOut, null, UpdateInfo.LibraryParameterInfoLineOut, false);
                            break;
                        }
                        case ConnectionState.OnlyWireAndReferenceWithIdent:
                        {
                            //operand used like a coil -> insert it again
                            UpdateInfo.SetInsertSingleCoilFlag(EnEnoDisplayUpdateConnectionToProcess.LineOutParameterConnection);
                            break;
                        }
                        default:
                            break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Queues removal of EN and then decides what happens to the line-in parameter, which may
        /// depend on where EN sat on the powerline.
        /// </summary>
        private UpdateParameterReturnState UpdateTheUpdateInfoForDeactivateEnInNetwork()
        {
            UpdateParameterReturnState ret = new UpdateParameterReturnState();

            if (UpdateInfo.CheckRunsOnNewPolymorphicPart)
            {
                UpdateInfo.AddConnectionParameterToDelete(UpdateInfo.OldConnectionEN, null, null, true);

                IFLDNetUpdateWire enconwire = Net.AccessHelper.GetPowerlineWire();
                // The position is read before any deletion takes effect, because deletions are
                // only queued; with no powerline wire it stays 0.
                int poweindex = 0;
                if (enconwire != null)
                {
                    poweindex = enconwire.AccessHelper.IndexOf(UpdateInfo.OldConnectionEN);
                }

                // Without a powerline wire the line-in parameter is not touched at all.
                if (enconwire != null)
                {
                    ConnectionState parmroutstate = UpdateInfo.ConnectionStateParameterLineIn;
                    // A line-in parameter that is neither connected nor on the powerline is simply
                    // deleted.
                    if (!ConnectionStateHelper.IsConnectedToSomething(parmroutstate) && parmroutstate != ConnectionState.Powerline)
                    {
                        UpdateInfo.AddConnectionParameterToDelete(UpdateInfo.OldConnectionParameterLineIn, null, UpdateInfo.LibraryParameterInfoLineIn, false);
                    }
                    else
                    {
                        if (ConnectionStateHelper.IsConnectedToShortWireAndReference(parmroutstate))
                        {
                            // The recorded index ties the line-in parameter to the position EN had
                            // on the powerline wire.
                            UpdateInfo.SetPowerlineIndex(EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection, poweindex);
                            switch (parmroutstate)
                            {
                                case ConnectionState.OnlyWireAndReferenceNoIdent:
                                {
                                    //operand is not used anymore, delete it
                                    UpdateInfo.AddConnectionParameterToDelete(UpdateInfo.OldConnectionParameterLineIn, null, UpdateInfo.LibraryParameterInfoLineIn, false);
                                    break;
                                }
                                case ConnectionState.OnlyWireAndReferenceWithIdent:
                                {
                                    //operand is used like a contact -> insert it again
                                    UpdateInfo.SetInsertSingleContactFlag(EnEnoDisplayUpdateConnectionToProcess.LineInParameterConnection);
                                    break;
                                }
                                default:
                                    break;
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns a fresh state; the work is the queued EN connection and the possible removal of
        /// a powerline line-in parameter.
        /// </summary>
        private UpdateParameterReturnState UpdateTheUpdateInfoForActivateEnInNetwork()
        {
            UpdateParameterReturnState ret = new UpdateParameterReturnState();

            if (UpdateInfo.CheckRunsOnNewPolymorphicPart)
            {
                ConnectionState parmroutstate = UpdateInfo.ConnectionStateEn;
                //check if a new EN connection is allocated from the library              
                IFLDNetUpdatePartConnection connectionfunen = UpdateInfo.OldConnectionEN;
                // An existing EN connection is reused; a new one comes from the part builder only
                // when EN is not connected.
                if (!ConnectionStateHelper.IsConnectedToSomething(parmroutstate))
                {
                    connectionfunen = PolymorphicPart.PartBuilder.CreateConnectionForEN();
                }

                // Only a newly created EN connection is placed; an EN that is already connected
                // gets no new entry.
                if (!ConnectionStateHelper.IsConnectedToSomething(parmroutstate))
                {
                    IFLDNetUpdateWire enconwire = Net.AccessHelper.GetPowerlineWire();

                    int? index = null;
                    bool? prependConnection = null;
                    // No powerline wire exists yet, so the new connection is marked to be
                    // prepended and index stays null.
                    if (enconwire == null)
                    {
                        //if a wire is created at the beginning of the network then the powerline will get wet
                        prependConnection = true;
                    }
                    else
                    {
                        IFLDNetUpdatePartConnection oldparamlineincon = UpdateInfo.OldConnectionParameterLineIn;
                        // Walks backwards from the line-in parameter: each step takes connection 0
                        // of the current wire and moves to the first input of that part. It stops
                        // when the wire is the powerline wire, a wire is missing, or connection 0
                        // is not a part connection. Example: line-in on wire W1 whose connection 0
                        // belongs to part P, and P's first input sits on the powerline wire; the
                        // loop ends at that input and its position becomes index.
                        while (oldparamlineincon != null && oldparamlineincon.Wire != null && oldparamlineincon.Wire != enconwire)
                        {
                            IFLDNetUpdatePartConnection con = oldparamlineincon.Wire.AccessHelper.GetConnection(0) as IFLDNetUpdatePartConnection;
                            if (con == null)
                            {
                                break;
                            }
                            oldparamlineincon = con.Part.AccessHelper.GetFirstInputConnection();
                        }
                        // index stays null when there is no old line-in connection. The third
                        // argument of the call below is true only when a powerline wire exists,
                        // and prependConnection is set only when it does not.
                        if (oldparamlineincon != null)
                        {
                            index = enconwire.AccessHelper.IndexOf(oldparamlineincon);
                        }
                    }

                    // check whether we have to redo the power line
                    UpdateInfo.AddConnectionNonParameterToKeepBeginning(connectionfunen, index, (enconwire != null) ? true : (bool?)null, prependConnection);
                }

                // A line-in parameter that sat directly on the powerline is queued for deletion,
                // whether or not a new EN connection was created above.
                if (UpdateInfo.ConnectionStateParameterLineIn == ConnectionState.Powerline)
                {
                    UpdateInfo.AddConnectionParameterToDelete(UpdateInfo.OldConnectionParameterLineIn, null, UpdateInfo.LibraryParameterInfoLineIn, false);
                }
            }

            return ret;
        }

        /// <summary>
        /// Always creates a fresh ENO connection from the part builder and passes it to
        /// AddConnectionNonParameterToKeepEnd; the old ENO connection is not reused.
        /// </summary>
        private UpdateParameterReturnState UpdateTheUpdateInfoForActivateEnoInNetwork()
        {
            UpdateParameterReturnState ret = new UpdateParameterReturnState();

            if (UpdateInfo.CheckRunsOnNewPolymorphicPart)
            {
                IFLDNetUpdatePartConnection connectionenoout = PolymorphicPart.PartBuilder.CreateConnectionForENO();
                UpdateInfo.AddConnectionNonParameterToKeepEnd(connectionenoout);
            }

            return ret;
        }

        /// <summary>
        /// Copies the expected attributes into the actual ones, only in new-part mode. It runs
        /// after CheckPartConnectionAndFlagForEnEno has computed its change flag, so that flag
        /// still reflects the old values.
        /// </summary>
        private void UpdateTheUpdateInfoForPartConnectionAndFlagForEnEno()
        {
            if (UpdateInfo.CheckRunsOnNewPolymorphicPart)
            {
                if (UpdateInfo.EnPolymorphicPartAttributeExpected != UpdateInfo.EnPolymorphicPartAttribute)
                {
                    UpdateInfo.EnPolymorphicPartAttribute = UpdateInfo.EnPolymorphicPartAttributeExpected;
                }
                if (UpdateInfo.EnoPolymorphicPartAttributeExpected != UpdateInfo.EnoPolymorphicPartAttribute)
                {
                    UpdateInfo.EnoPolymorphicPartAttribute = UpdateInfo.EnoPolymorphicPartAttributeExpected;
                }
            }
        }

        /// <summary>
        /// Check whether EN can be deactivated in the network
        /// </summary>
        /// <returns>true if EN can be deactivated, else false</returns>
        private bool CheckWhetherEnCanBeDeactivated()
        {
            bool ret;
            // Deactivation is allowed when EN is unconnected, has a connection but no wire, sits
            // on the powerline, or has a wire and reference without an identifier.
            // OnlyWireAndReferenceWithIdent and every other state block it.
            switch (UpdateInfo.ConnectionStateEn)
            {
                case ConnectionState.Undef:
                case ConnectionState.NoConnection:
                    ret = false;
                    break;

                case ConnectionState.NotConnected:
                case ConnectionState.ConnectionExistsButNoWire:
                    ret = true;
                    break;

                case ConnectionState.Powerline:
                    {
                        ret = true;
                        break;
                    }
                case ConnectionState.OnlyWireAndReferenceNoIdent:
                    ret = true;
                    break;

                default:
                    ret = false;
                    break;
            }
            
            return ret;
        }

        /// <summary>
        /// Check whether ENO can be deactivated in the network
        /// </summary>
        /// <returns></returns>
        private bool CheckWhetherEnoCanBeDeactivated()
        {
            bool ret;
            ConnectionState eno_conn = UpdateInfo.ConnectionStateEno;

            // Same rules as for EN, except that OnlyWireAndReferenceNoIdent falls into the last
            // branch and blocks ENO deactivation.
            if ((eno_conn == ConnectionState.NoConnection) ||
                (eno_conn == ConnectionState.Undef))
            {
                ret = false;
            }
            else if ((eno_conn == ConnectionState.ConnectionExistsButNoWire) ||
                     (eno_conn == ConnectionState.NotConnected))
            {
                ret = true;
            }
            else if (eno_conn == ConnectionState.Powerline)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Check whether the parameters offer LINE_IN and LINEOUT pins as it is required for EN/ENO
        /// </summary>
        /// <returns></returns>
        private UpdateParameterReturnState CheckThatTheParametersOfferLineInAndLineOutPin()
        {
            UpdateParameterReturnState ret = new UpdateParameterReturnState();

            // Error is set if either pin is NoConnection or Undef; both pins are checked, and a
            // second failure only sets Error again.
            ConnectionState[] states = new ConnectionState[] { UpdateInfo.ConnectionStateParameterLineIn, UpdateInfo.ConnectionStateParameterLineOut };
            foreach (ConnectionState state in states)
            {
                //any kind of connection is allowed here
                switch (state)
                {
                    case ConnectionState.NoConnection:
                    case ConnectionState.Undef:
                        ret.Error = true;
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Check whether EN can be activated in the network
        /// </summary>
        /// <returns>true if EN can be activated, else false</returns>
        private bool CheckWhetherEnCanBeActivated()
        {            
            // No connection state blocks EN activation.
            return true;
        }
        
        /// <summary>
        /// Check whether ENO can be activated in the network
        /// </summary>
        /// <returns></returns>
        private bool CheckWhetherEnoCanBeActivated()
        {
            bool ret;
            ConnectionState eno_conn = UpdateInfo.ConnectionStateEno;

            // ENO must not have a wired connection yet. The line-out parameter must be free, on
            // the powerline, a bare wire with a reference, or a single coil; any other line-out
            // state refuses activation.
            if ((eno_conn == ConnectionState.NoConnection) ||
                (eno_conn == ConnectionState.NotConnected) ||
                (eno_conn == ConnectionState.ConnectionExistsButNoWire))
            {
                switch (UpdateInfo.ConnectionStateParameterLineOut)
                {
                    case ConnectionState.NoConnection:
                    case ConnectionState.NotConnected:
                    case ConnectionState.ConnectionExistsButNoWire:
                    case ConnectionState.Powerline:
                    case ConnectionState.OnlyWireAndReferenceNoIdent:
                        ret = true;
                        break;

                    case ConnectionState.OnlyOneCoil:
                        //the coil is taken over by the parameter line-out -> remove it
                        ret = true;
                        // The flag is set during the check itself, so it stays in the update info
                        // even when CheckEnEnoDisplayed later decides not to update.
                        UpdateInfo.SetRemoveSingleCoilFlag(EnEnoDisplayUpdateConnectionToProcess.LineOutParameterConnection);
                        break;

                    default:
                        ret = false;
                        break;
                }
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Returns true when either expected attribute differs from the current one, meaning the
        /// part's EN or ENO attribute no longer matches its connections.
        /// </summary>
        private bool CheckPartConnectionAndFlagForEnEno()
        {
            bool changflag = false;

            //--------check the state the instruction part should have based on the connection current situation
            UpdateInfo.EnPolymorphicPartAttributeExpected  = GetExpectedPolymorphicPartAttributeForEnOrEno(UpdateInfo.EnPolymorphicPartAttribute, 
                                                                                                            UpdateInfo.ConnectionStateEn);
            if (UpdateInfo.EnPolymorphicPartAttribute != UpdateInfo.EnPolymorphicPartAttributeExpected)
            {
                changflag = true;
            }
            UpdateInfo.EnoPolymorphicPartAttributeExpected = GetExpectedPolymorphicPartAttributeForEnOrEno(UpdateInfo.EnoPolymorphicPartAttribute, 
                                                                                                            UpdateInfo.ConnectionStateEno);
            if (UpdateInfo.EnoPolymorphicPartAttribute != UpdateInfo.EnoPolymorphicPartAttributeExpected)
            {
                changflag = true;
            }
            UpdateTheUpdateInfoForPartConnectionAndFlagForEnEno();
            return changflag;
        }

        /// <summary>
        /// Get the expected polymorphic part attribute (has a connection on EN in o ENO out) for EN or ENO connections
        /// based on the current and old situation
        /// </summary>
        /// <param name="enOrEnoPartFlag"></param>
        /// <param name="enOrEnoConnectionState"></param>
        /// <returns></returns>
        private static bool GetExpectedPolymorphicPartAttributeForEnOrEno(bool enOrEnoPartFlag, ConnectionState enOrEnoConnectionState)
        {
            // Example: NoConnection gives false even if the current flag was true, and a state
            // that ConnectionStateHelper counts as connected gives true. Any other state keeps the
            // flag passed in.
            bool ret;
            if (enOrEnoConnectionState == ConnectionState.NoConnection)
            {
                ret = false;
            }
            else if (ConnectionStateHelper.IsConnectedToSomething(enOrEnoConnectionState))
            {
                ret = true;
            }
            else
            {
                ret = enOrEnoPartFlag;
            }
            return ret;
        }

        /// <summary>
        /// this is the main function which performs the Update
        /// </summary>
        /// <returns></returns>
        private UpdateParameterReturnState CheckEnEnoDisplayed()
        {
            // Does nothing unless both EN and ENO instruction values are known; otherwise an empty
            // state is returned.
            UpdateParameterReturnState res = new UpdateParameterReturnState();

            if (UpdateInfo.EnInstruction != null)
            {
                if (UpdateInfo.EnoInstruction != null)
                {
                    //check part connection and display attributes for polymorphic blocks
                    bool expectedEnPartAttribute = UpdateInfo.EnPolymorphicPartAttributeExpected;
                    bool expectedEnoPartAttribute = UpdateInfo.EnoPolymorphicPartAttributeExpected;
                    bool enInstruction = UpdateInfo.EnInstruction.Value;
                    bool enoInstruction = UpdateInfo.EnoInstruction.Value;

                    // A difference means the instruction shows the pin differently from what the
                    // connections now call for.
                    bool enDiffers = enInstruction != expectedEnPartAttribute;
                    bool enoDiffers = enoInstruction != expectedEnoPartAttribute;

                    if (enDiffers || enoDiffers)
                    {
                        if (!res.IsErrorOrAbortFlagSet())
                        {
                            // The pin check runs only when at least one pin differs, and its Error
                            // is merged into res.
                            res |= CheckThatTheParametersOfferLineInAndLineOutPin();
                        }
                    }
                                        
                    //check for EN first                    
                    if (UpdateInfo.ConnectionStateEn == ConnectionState.Powerline &&
                        UpdateInfo.ConnectionStateParameterLineIn == ConnectionState.Powerline)
                    {
                        //check for activation of EN
                        if (UpdateInfo.EnInstruction == null || UpdateInfo.EnInstruction.Value)
                        {
                            // When EN and the line-in parameter both sit on the powerline and EN
                            // is on, the activate-EN routine runs here whether or not anything
                            // differs. Its returned state is not merged into res.
                            UpdateTheUpdateInfoForActivateEnInNetwork();
                        }
                    }

                    //both are fine and the value displayed for EN and ENO differs from the new expected value
                    if(enDiffers || enoDiffers)
                    {
                        //still old value here -> thus data has to be processed if the value differs
                        bool enReady = enDiffers && CanBeUpdatedForEn(enInstruction);
                        // A pin that differs but cannot be updated yields false here. A pin that
                        // does not differ yields false without calling the check, so its side
                        // effects, such as the coil flag, do not happen.
                        bool enoReady = enoDiffers && CanBeUpdatedForEno(enoInstruction);
                        if (enReady || enoReady)
                        {
                            // Example: expected EN and ENO are false, the instruction has both
                            // true, and both are ready; isEn and isEno are both true and match the
                            // instruction and each other, so both updates run. If ENO were false
                            // and not different, isEno would be false and unequal to isEn, so
                            // nothing is updated. The test therefore requires each differing pin
                            // to be ready and the EN and ENO instruction values to be equal.
                            bool isEnPartAttribute = enReady ? !expectedEnPartAttribute : expectedEnPartAttribute;
                            bool isEnoPartAttribute = enoReady ? !expectedEnoPartAttribute : expectedEnoPartAttribute;

                            if (!res.IsErrorOrAbortFlagSet() && isEnPartAttribute == enInstruction && isEnoPartAttribute == enoInstruction &&
                                isEnPartAttribute == isEnoPartAttribute)
                            {
                                    // UpdateRequired is set before the pin updates run, and their
                                    // results are merged into res afterwards.
                                    res.UpdateRequired = true;
                                    if (enDiffers && enReady)
                                    {
                                        // now if the value differs there is a change to apply here
                                        res |= UpdateEn(enInstruction);
                                    }
                                    if (enoDiffers && enoReady)
                                    {
                                        // now if the value differs there is a change to apply here
                                        res |= UpdateEno(enoInstruction);
                                    }

                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// General update of EN
        /// </summary>
        /// <param name="targetEn"></param>
        /// <returns></returns>
        private UpdateParameterReturnState UpdateEn(bool targetEn)
        {
            // After a successful activate or deactivate, the actual EN attribute takes the
            // instruction value, which equals targetEn when called from CheckEnEnoDisplayed. On
            // error or abort, or outside new-part mode, it stays unchanged.
            UpdateParameterReturnState res = new UpdateParameterReturnState();

            if (targetEn)
            {
                res |= ActivateEn();
            }
            else
            {
                res |= DeactivateEn();
            }
            if (!res.IsErrorOrAbortFlagSet())
            {
                if (UpdateInfo.CheckRunsOnNewPolymorphicPart)
                {
                    UpdateInfo.EnPolymorphicPartAttribute = UpdateInfo.EnInstruction.Value;
                }
            }
            return res;
        }

        /// <summary>
        /// General update of ENO
        /// </summary>
        /// <param name="targetEno"></param>
        /// <returns></returns>
        private UpdateParameterReturnState UpdateEno(bool targetEno)
        {
            // Mirrors UpdateEn for ENO; the actual ENO attribute changes only without error or
            // abort and only in new-part mode.
            UpdateParameterReturnState res = new UpdateParameterReturnState();

            if (targetEno)
            {
                res |= ActivateEno();
            }
            else
            {
                res |= DeactivateEno();
            }
            if (!res.IsErrorOrAbortFlagSet())
            {
                if (UpdateInfo.CheckRunsOnNewPolymorphicPart)
                {
                    UpdateInfo.EnoPolymorphicPartAttribute = UpdateInfo.EnoInstruction.Value;
                }
            }
            return res;
        }

        /// <summary>
        /// Check whether ENO can be updated
        /// </summary>
        /// <param name="targetEno"></param>
        /// <returns></returns>
        private bool CanBeUpdatedForEno(bool targetEno)
        {
            // Activation and deactivation use different state rules, and the activation check may
            // set the remove-coil flag.
            bool enocanbeupdated;
            if (targetEno)
            {
                enocanbeupdated = CheckWhetherEnoCanBeActivated();                
            }
            else
            {
                enocanbeupdated = CheckWhetherEnoCanBeDeactivated();                
            }
            return enocanbeupdated;
        }

        /// <summary>
        /// Check whether EN can be updated
        /// </summary>
        /// <param name="targetEn"></param>
        /// <returns></returns>
        private bool CanBeUpdatedForEn(bool targetEn)
        {
            // Only deactivation depends on the EN connection state, because the activation check
            // accepts every state.
            bool encanbeupdated = false;
            if (targetEn)
            {
                encanbeupdated = CheckWhetherEnCanBeActivated();               
            }
            else
            {
                encanbeupdated = CheckWhetherEnCanBeDeactivated();                
            }
            return encanbeupdated;
        }


        #endregion

        #region Methods for updating ---------------------------------------------------------------

        /// <summary>
        /// Each wrapper only routes to the matching update-info routine and returns its state
        /// unchanged.
        /// </summary>
        private UpdateParameterReturnState ActivateEn()
        {
            return UpdateTheUpdateInfoForActivateEnInNetwork();
        }

        private UpdateParameterReturnState DeactivateEn()
        {
            return UpdateTheUpdateInfoForDeactivateEnInNetwork();
        }

        private UpdateParameterReturnState ActivateEno()
        {
            return UpdateTheUpdateInfoForActivateEnoInNetwork();
        }

        private UpdateParameterReturnState DeactivateEno()
        {
            return UpdateTheUpdateInfoForDeactivateEnoInNetwork();
        }
        #endregion

        #region Main Methods ---------------------------------------------------------
        #region Check methods
        /// <summary>
        /// Visit an instruction to build the connected structure
        /// </summary>
        public UpdateParameterReturnState CheckForEnEnoDisplayed()
        {
            // Nothing is checked when the EN instruction value is unknown, and an empty state is
            // returned.
            UpdateParameterReturnState res = new UpdateParameterReturnState();            

            if (UpdateInfo.EnInstruction != null)
            {
                //first check the part connection of EN and ENO and set the attribute of the part appropriately
                if (CheckPartConnectionAndFlagForEnEno())
                {
                    // UpdateRequired set from an attribute mismatch survives the merge below
                    // unless an error or abort occurs.
                    res.UpdateRequired = true;
                }                
                res |= CheckEnEnoDisplayed();
                if (res.IsErrorOrAbortFlagSet())
                {
                    // On error or abort the result is rebuilt with only Abort and Error, so
                    // UpdateRequired and any other collected state are dropped.
                    res = new UpdateParameterReturnState() { Abort = res.Abort,
                                                             Error = res.Error
                                                           };                        
                }
            }
            return res;
        }        
        
        #endregion
        #endregion
    }
}
