/*
 * Applies a library-specific call update to an FLD network when a library instruction is replaced
 * by a new version. AddLibSpecificCallUpdateInfo asks the library for parallel arrays of affected
 * parameter names and new actual values. It validates them and stores on the UpdateLREFVersionData
 * a map from each named parameter of the new instruction to its AffectedParameterInfo.
 * DoUpdateConnectionForLibSpecificCallUpdate takes one unconnected parameter connection with such
 * an entry. It builds a contact, coil or wire-and-reference for the connection and parses the new
 * value into the resulting reference's ident through the wrapped net.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
    using System.Linq;

    internal class LREFLibSpecificCallUpdate
    {
        private NetWrapper.Interface.IFLDNetUpdateNet m_Net;

        /// <summary>
        /// Rejects a null net up front so the Net property can be used without further checks.
        /// </summary>
        internal LREFLibSpecificCallUpdate(NetWrapper.Interface.IFLDNetUpdateNet net)
        {
            if (net == null)
            {
                throw new System.ArgumentNullException("net");
            }

            m_Net = net;
        }

        private NetWrapper.Interface.IFLDNetUpdateNet Net
        {
            get
            {
                return m_Net;
            }
        }

        /// <summary>
        /// Produces one AffectedParameterInfo per index, pairing affectedParameter[i] with
        /// newActualValues[i] and keeping i as its position. A null array from the library is
        /// treated as empty, so two null arrays yield an empty list rather than an error.
        /// </summary>
        private static System.Collections.Generic.IList<AffectedParameterInfo> GetAffectedParameters(IdentManager.DOLExternal.Ident.IInstruction oldInstruction, IdentManager.DOLExternal.Ident.IInstruction newInstruction)
        {
            System.String[] affectedParameter;
            System.String[] newActualValues;

            PlcLanguages.PLInterface.LibElement.LibSpecificCallUpdate.ProvideNewActualValues(oldInstruction, newInstruction, out affectedParameter, out newActualValues);
            if (affectedParameter == null)
            {
                affectedParameter = new System.String[0];
            }
            if (newActualValues == null)
            {
                newActualValues = new System.String[0];
            }

            // Names and values are matched purely by position, so unequal lengths cannot be paired
            // and abort the update. For example, 3 names and 2 values throw with counts '3' and
            // '2' in the message.
            if (affectedParameter.Length != newActualValues.Length)
            {
                System.String libraryObjectIdText = newInstruction.LibraryObjectId.ToString();
                // This specific id text is shown as the text of Guid.Empty in the message; the
                // comparison relies on the default lowercase hyphenated Guid.ToString format.
                if (libraryObjectIdText == "00000000-0000-0000-0000-000000000099")
                {
                    System.Guid tmpGuid = System.Guid.Empty;
                    libraryObjectIdText = tmpGuid.ToString();
                }

                throw new NetUpdateException(System.String.Format("The count of elements in the affectedparameter array (Count: '{0}') and the newactualvalues array (Count: '{1}') don't match." +
                    "Instruction name: '{2}', type GUID: '{3}', old version GUID: '{4}', new version GUID: '{5}'",
                    affectedParameter.Length.ToString(), newActualValues.Length.ToString(), ((IdentManager.DOLExternal.Ident.IIdent)newInstruction).Display() ?? string.Empty, libraryObjectIdText, oldInstruction.VersionId.ToString(), newInstruction.VersionId.ToString()));
            }

            System.Collections.Generic.IList<AffectedParameterInfo> result = new System.Collections.Generic.List<AffectedParameterInfo>(affectedParameter.Length);
            if (affectedParameter.Length > 0)
            {
                for (System.Int32 i = 0; i < affectedParameter.Length; i++)
                {
                    AffectedParameterInfo info = new AffectedParameterInfo(i, affectedParameter[i], newActualValues[i]);

                    // A blank name or blank value at any index rejects the whole list instead of
                    // skipping that entry.
                    if (System.String.IsNullOrWhiteSpace(info.Parameter))
                    {
                        throw new NetUpdateException(System.String.Format("There is no parameter name supplied at affected parameter list index {0}.", i.ToString()));
                    }

                    if (System.String.IsNullOrWhiteSpace(info.Value))
                    {
                        throw new NetUpdateException(System.String.Format("There is no parameter value supplied at affected parameter list index {0}.", i.ToString()));
                    }

                    result.Add(info);
                }
            }

            return result;
        }

        /// <summary>
        /// The location comes from the new location the reference itself reports.
        /// </summary>
        private CrossReference.DOLExternal.CrossRefLocation GetNewXRefLocation(NetWrapper.Interface.IFLDNetUpdateReference parameterReference, PlcLanguages.PLInterface.ILibraryParameterInfo libraryParameterInfo)
        {
            System.Nullable<CrossReference.DOLExternal.CrossRefLocation> location = parameterReference.TryGetNewLocation();
            return location.Value;
        }

        /// <summary>
        /// An Undetermined type class is turned into null, so ParseIdent gets no formal type
        /// instead of an undetermined one; any determined class or an existing null passes through
        /// unchanged.
        /// </summary>
        private static System.Nullable<Types.DOLExternal.TypeSystem.TypeClass> GetFormalType(NetWrapper.Interface.IFLDNetUpdatePartConnection parameterCon)
        {
            System.Nullable<Types.DOLExternal.TypeSystem.TypeClass> typeClass = parameterCon.Type.TypeClass;
            if (typeClass.HasValue && (typeClass == Types.DOLExternal.TypeSystem.TypeClass.Undetermined))
            {
                typeClass = null;
            }
            return typeClass;
        }

        /// <summary>
        /// Resolves each affected parameter name to a parameter info of the new instruction and
        /// builds the lookup map. It returns true whenever it does not throw, because every failure
        /// is raised as a NetUpdateException.
        /// </summary>
        private bool DoAddLibSpecificCallUpdateInfo(UpdateLREFVersionData updateLREFVersionData)
        {
            bool doUpdate = true;

            IdentManager.DOLExternal.Ident.IInstruction oldInstruction = updateLREFVersionData.OldInstruction;
            IdentManager.DOLExternal.Ident.IInstruction newInstruction = updateLREFVersionData.NewInstruction;
            System.Collections.Generic.IList<AffectedParameterInfo> affectedParameters = GetAffectedParameters(oldInstruction, newInstruction);

            System.Collections.Generic.IDictionary<PlcLanguages.PLInterface.ILibraryParameterInfo, AffectedParameterInfo> newLibraryParameterInfoToLibSpecificCallUpdateInfo = new System.Collections.Generic.Dictionary<PlcLanguages.PLInterface.ILibraryParameterInfo, AffectedParameterInfo>();
            if (affectedParameters != null && affectedParameters.Count > 0)
            {
                // map affected parameters to new parameter infos to have a mapping table available
                foreach (AffectedParameterInfo af in affectedParameters)
                {
                    if (System.String.IsNullOrWhiteSpace(af.Parameter))
                    {
                        throw new NetUpdateException(System.String.Format("Affected pin names can not be null, empty or white space. The handed over affectedParameter name is '{0}'.", af.Parameter));
                    }

                    PlcLanguages.PLInterface.ILibraryParameterInfo newLibraryParameterInfo = updateLREFVersionData.GetNewLibraryParameterInfoByName(af.Parameter, true);
                    if (newLibraryParameterInfo == null)
                    {
                        // Collects all existing parameter names of the new instruction into a
                        // comma-separated list, e.g. "EN, IN1, OUT", so the error shows what the
                        // name could have matched.
                        System.Text.StringBuilder pinNames = new System.Text.StringBuilder();
                        foreach (PlcLanguages.PLInterface.ILibraryParameterInfo i in updateLREFVersionData.NewLibraryParameterInfos)
                        {
                            if (pinNames.Length > 0)
                            {
                                pinNames.Append(", ");
                            }
                            pinNames.Append(i.Name);
                        }
                        throw new NetUpdateException(System.String.Format("No new parameter information by that name exists in the IInstruction to update. Affected parameter name: {0}, Existing parameter pins: {1}", af.Parameter, pinNames.ToString()));
                    }
                    // Dictionary.Add throws ArgumentException if two affected names resolve to the
                    // same parameter info, so each new parameter can receive at most one new
                    // value.
                    newLibraryParameterInfoToLibSpecificCallUpdateInfo.Add(newLibraryParameterInfo, af);
                }
                // The map is assigned only when at least one parameter is affected; with none, the
                // property keeps whatever value it already had.
                updateLREFVersionData.NewLibraryParameterInfoToLibSpecificCallUpdateInfo = newLibraryParameterInfoToLibSpecificCallUpdateInfo;
            }

            return doUpdate;
        }

        /// <summary>
        /// Builds new graphics for an unconnected parameter, then finds the reference that the
        /// chosen construction produced. It parses the new actual value into that reference and
        /// marks the reference and its wire as layer code. The builder used depends on whether the
        /// parameter is a line-in, line-out or ordinary one.
        /// </summary>
        private void DoUpdateConnection(NetWrapper.Interface.IFLDNetUpdatePartConnection parameterCon, AffectedParameterInfo libSpecificCallUpdateInfo, PlcLanguages.PLInterface.ILibraryParameterInfo libraryParameterInfo, bool isLineInParameter, bool isLineOutParameter)
        {
            // Only a parameter without a wire can receive new graphics; an already wired one is
            // rejected.
            if (parameterCon.Wire != null)
            {
                throw new NetUpdateException("only unconnected connections are expected");
            }


            NetWrapper.Interface.IFLDNetUpdateReference reference;

            if (isLineInParameter)
            {
                // A line-in parameter gets a single contact spliced into the powerline wire if
                // there is one; otherwise it gets its own reference and wire.
                NetWrapper.Interface.IFLDNetUpdateWire powerlineWire = this.Net.AccessHelper.GetPowerlineWire();
                if (powerlineWire != null)
                {
                    // Finds the first part connection on the powerline whose part comes after this
                    // part's predecessor. For example, part index 5 gives insertIndex 4; with
                    // powerline parts 2, 3, 7 the loop stops at wire position 2. Non-part
                    // connections are skipped, and the position stays 0 when nothing matches.
                    int insertIndex = parameterCon.Part.PartIndexInNetPartsList - 1; // we support only insert behind
                    int insertIndexInWire = 0;

                    for (int i = 0; i < powerlineWire.AccessHelper.ConnectionCount; i++)
                    {
                        System.Object con = powerlineWire.AccessHelper.GetConnection(i);
                        if (con is NetWrapper.Interface.IFLDNetUpdatePartConnection && insertIndex < ((NetWrapper.Interface.IFLDNetUpdatePartConnection)con).Part.PartIndexInNetPartsList)
                        {
                            insertIndexInWire = i;
                            break;
                        }
                    }
                    
                    parameterCon.InsertSingleContactToParameter(insertIndexInWire);
                }
                else
                {
                    parameterCon.ConnectionBuilder.AddReferenceAndWireToConnection(DOL.BuilderHelper.WireDirection.InformationFlowFromReferenceToWireToConnection, PlcLanguages.FLGraphicEditor.ElementLayer.Layer0);
                }
            }
            else if (isLineOutParameter)
            {
                parameterCon.InsertSingleCoilToParameter();
            }
            else
            {
                parameterCon.CreateNewWireAndReferenceForUnconnectedParameterConnection();
            }


            // get reference
            CREFAndLREFUpdate.ConnectionState conState = parameterCon.GetConnectionState();

            // A short wire with a reference yields the wire's first reference. A contact with
            // operand or a single coil yields the first reference on the ENO wire of the part at
            // the wire's end. First throws InvalidOperationException if that wire has no
            // reference.
            if (CREFAndLREFUpdate.ConnectionStateHelper.IsConnectedToShortWireAndReference(conState))
            {
                reference = parameterCon.Wire.AccessHelper.GetReferences().First<NetWrapper.Interface.IFLDNetUpdateReference>();
            }
            else if (CREFAndLREFUpdate.ConnectionStateHelper.IsConnectedToShortWireAndContactAndOperandOnly(conState) ||
                (conState == CREFAndLREFUpdate.ConnectionState.OnlyOneCoil))
            {
                reference = ((NetWrapper.Interface.IFLDNetUpdatePartConnection)parameterCon.GetEndOfWire()).Part.AccessHelper.GetConnection(PlcLanguages.BlockLogic.FLDiagram.PinNames.ENO).Wire.AccessHelper.GetReferences().First<NetWrapper.Interface.IFLDNetUpdateReference>();
            }
            else
            {
                // Any other connection state after building means no reference can be located, so
                // the update stops here.
                throw new System.NotImplementedException("unknown connection wireing of 'lib specific call update pin, can't get the reference");
            }

            CrossReference.DOLExternal.CrossRefLocation location = GetNewXRefLocation(reference, libraryParameterInfo);

            System.Nullable<Types.DOLExternal.TypeSystem.TypeClass> formalType = GetFormalType(parameterCon);

            // The text of the new actual value is parsed at the new location, with the formal type
            // as a hint when one is known. A null ident means the text could not be parsed and
            // aborts the update.
            reference.Ident = this.Net.ParseIdent(libSpecificCallUpdateInfo.Value, location, formalType);
            if (reference.Ident == null)
            {
                throw new NetUpdateException(System.String.Format("It was not possible to create an ident for the newactualvalue '{0}'", libSpecificCallUpdateInfo.Value));
            }
            // Both the reference's layer and its wire's layer are flagged as layer code in one
            // chained assignment.
            reference.Layer.IsLayerCode = reference.Wire.Layer.IsLayerCode = true;
        }

        /// <summary>
        /// Checks that the data and both instructions are present before any library call. It then
        /// builds the parameter map and reports whether the update may proceed.
        /// </summary>
        public bool AddLibSpecificCallUpdateInfo(UpdateLREFVersionData updateLREFVersionData)
        {
            if (updateLREFVersionData == null)
            {
                throw new System.ArgumentNullException("updateLREFVersionData");
            }
            if (updateLREFVersionData.OldInstruction == null)
            {
                throw new System.ArgumentException("updateLREFVersionData.OldInstruction is null", "updateLREFVersionData");
            }
            if (updateLREFVersionData.NewInstruction == null)
            {
                throw new System.ArgumentException("updateLREFVersionData.NewInstruction is null", "updateLREFVersionData");
            }

            bool success = DoAddLibSpecificCallUpdateInfo(updateLREFVersionData);
            // If the configuration does not allow adding actual values, any non-empty map turns
            // the result into false; a null map counts as zero entries.
            if (success && !updateLREFVersionData.Configuration.AddActualValues)
            {
                if ((updateLREFVersionData.NewLibraryParameterInfoToLibSpecificCallUpdateInfo?.Count ?? 0) > 0)
                {
                    success = false;
                }
            }

            return success;
        }

        public void DoUpdateConnectionForLibSpecificCallUpdate(NetWrapper.Interface.IFLDNetUpdatePartConnection parameterCon, AffectedParameterInfo libSpecificCallUpdateInfo, PlcLanguages.PLInterface.ILibraryParameterInfo libraryParameterInfo,
            bool isLineInParameter, bool isLineOutParameter)
        {
            // A null connection or null update entry makes this a no-op rather than an error,
            // while libraryParameterInfo is passed on even when null.
            if (parameterCon != null && libSpecificCallUpdateInfo != null)
            {
                DoUpdateConnection(parameterCon, libSpecificCallUpdateInfo, libraryParameterInfo, isLineInParameter, isLineOutParameter);
            }
        }
    }
}
