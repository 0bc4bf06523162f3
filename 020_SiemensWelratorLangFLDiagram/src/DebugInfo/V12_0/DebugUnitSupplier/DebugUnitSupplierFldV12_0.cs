#region Imports

using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.Block.V12_0;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.ExecutionStackElementsV12_0;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.STL.DebugInfo.V12_0.Operands;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
	/// <summary>
	///Implementation for the recalculation provider
	///</summary>
	internal abstract class DebugUnitSupplierFldV12_0 : DebugUnitSupplierSTLAndFldBaseV12_0, IDebugValueSupplierFLD
	{
		/// <summary>
		/// Creates the recalculation net for the given net.
		/// </summary>
		/// <param name="net">The net.</param>
		protected abstract DebugInformationNetV12_0 CreateNewRecalculcationNetInstance(IFLDNet net);

		/// <summary>
		/// Gets the status address counter for the given debug information element.
		/// </summary>
		/// <param name="diElement">The debug information element.</param>
		protected abstract long GetSAC(IDebugInformationCollectionKeyProvider diElement);

		/// <summary>
		/// Gets the SAC for the callpath trigger of the given debug information element.
		/// </summary>
		/// <param name="diElement">The debug information element.</param>
		protected abstract long GetSACForCallPathTrigger(IDebugInformationCollectionKeyProvider diElement);

		/// <summary>
		/// Appends a job for a conversion request.
		/// </summary>
		protected abstract AppendJobResult AppendJobForUIdMeaningConversion(IDebugWatchJob watchJob, DebugInformationNetV12_0 recalculationNet, List<IDebugValueRecalculateableV12_0> debugValueList, UIdMeaning meaning, int uid, int position, ref IDebugValueRecalculateableV12_0 IDebugValueRecalculateableV12_0);

		/// <summary>
		/// Adjusts the type of the status debug value to the given reference.
		/// </summary>
		protected abstract void AdjustTypeOfStatusDebugValue(DebugInformationReferenceV12_0 recalcReference, IDebugValueRecalculateableV12_0 debugValueStatus);

		/// <summary>
		/// Gets or creates the status debug value.
		/// </summary>
		protected abstract IDebugValueRecalculateableV12_0 GetOrCreateDebugValueStatus(IDebugJob job, DebugInformationNetV12_0 recalculationNet, UIdMeaning meaning, int uid, Dictionary<IDebugInformationFLDDebugValueKey, IDebugValueRecalculateableV12_0> debugDebugValueList);

		/// <summary>
		/// Creates the source debug values for the target.
		/// </summary>
		protected abstract AppendJobResult CreateSourceDebugValuesForTarget(IDebugWatchJob watchJob, DebugInformationNetV12_0 recalculationNet, IDebugInformationCollectionKeyProvider diElement, UIdMeaning meaning, int position, List<IDebugCodeAddress> debugCodeAddress, List<IDebugDataAddress> debugDataAddress, Dictionary<IDebugInformationFLDDebugValueKey, IDebugValueRecalculateableV12_0> debugDebugValue);

		/// <summary>
		/// Per-job state. AppendJob fills these three maps and CleanUp and DetachCompileUnit clear
		/// them. A job that has a recalculation net also has a facade, because both are added
		/// together only after the XML was read successfully.
		/// </summary>
		private Dictionary<IDebugJob, DebugInformationNetV12_0> m_RecalculationNetList = new Dictionary<IDebugJob, DebugInformationNetV12_0>();
		private Dictionary<IDebugJob, List<IDebugValueRecalculateableV12_0>> m_DebugValueList = new Dictionary<IDebugJob, List<IDebugValueRecalculateableV12_0>>();
		private Dictionary<IDebugJob, DebugStatusRecalculatorFacade> m_DebugStatusRecalculatorFacade = new Dictionary<IDebugJob, DebugStatusRecalculatorFacade>();

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="debugInformationFactory">The debug information factory.</param>
		public DebugUnitSupplierFldV12_0(IDebugInformationFactory debugInformationFactory)
			: base(debugInformationFactory)
		{
		}

		/// <summary>
		/// Appends a new job.
		/// </summary>
		/// <param name="job">The job.</param>
		/// <param name="meaning">The u id meaning.</param>
		/// <param name="uid">The element uid.</param>
		/// <param name="position">The position beginning from 0.</param>
		/// <param name="statusValue">The status debug value.</param>
		public virtual AppendJobResult AppendJob(IDebugJob job, UIdMeaning meaning, int uid, int position, out IDebugValue statusValue)
		{
          // Entry point for editor watch requests. The supplier must be attached to a compile
          // unit. The first request of a job builds the recalculation net for that job, and later
          // requests of the same job reuse it.
          if (job == null)
          {
             throw new ArgumentNullException("job");
          }

          // Supplier is not attached to a code block
          if (!IsAttachedToCompileUnit)
          {
             // When the supplier is not attached, no net is built and no per-job state is created,
             // so a later call for the same job starts from scratch.
             statusValue = null;
             return AppendJobResult.Error;
          }
          else if (CompileUnit == null)
          {
             statusValue = null;
             return AppendJobResult.Error;
          }

          DebugInformationNetV12_0 recalculationNet = null;
          List<IDebugValueRecalculateableV12_0> debugValueList = null;
          IDebugValueRecalculateableV12_0 debugDebugValue;

          // A failed XML read leaves no entry for the job, so the next AppendJob for the same job
          // tries to build the net again.
          if (!m_RecalculationNetList.ContainsKey(job))
          {
             var fldNet = new Net(CompileUnit, ProgrammingLanguage.FunctionBlockDiagram);
             // get network in one pass to avoid self references to network
             DOL.Serialization.Feedback.Interface.ISerializationResult xmlReadingErrors = fldNet.Serialization.TryReadXmlFromCompileUnit();

             if (xmlReadingErrors.Success)
             {
                // The debug information elements must exist before the recalculation net is
                // created from the diagram.
                CheckDIElementsExist();
                recalculationNet = CreateNewRecalculcationNetInstance(fldNet);

                // The net and its recalculator facade are registered together so that Recalculate
                // finds a facade for every job that has a net.
                m_RecalculationNetList.Add(job, recalculationNet);
                m_DebugStatusRecalculatorFacade.Add(job, new DebugStatusRecalculatorFacade(CompileUnit, recalculationNet));
             }
             else
             {
                statusValue = null;
                return AppendJobResult.Error;
             }
          }
          else
          {
             recalculationNet = m_RecalculationNetList[job];
          }

          // The value list is kept separately from the net. A job whose net already exists always
          // reaches this point and gets a list, either new or reused.
          if (!m_DebugValueList.ContainsKey(job))
          {
             debugValueList = new List<IDebugValueRecalculateableV12_0>();
             m_DebugValueList.Add(job, debugValueList);
          }
          else
          {
             debugValueList = m_DebugValueList[job];
          }

          // The private overload needs a watch job. Any other job type gets Error here, even
          // though a net and a list were already stored for it above.
          AppendJobResult appendJobResult = AppendJob(job, recalculationNet, debugValueList, meaning, uid, position, out debugDebugValue);

          statusValue = (IDebugValue)debugDebugValue;
          return appendJobResult;
		}

		/// <summary>
		/// Appends a new job.
		/// </summary>
		/// <param name="job">The job.</param>
		/// <param name="meaning">The u id meaning.</param>
		/// <param name="uid">The element uid.</param>
		/// <param name="position">The position beginning from 0.</param>
		/// <param name="statusValue">The status debug value.</param>
		public virtual AppendJobResult AppendJob(IDebugJob job, UIdMeaning meaning, int uid, int position, out IDebugValueFLD statusValue)
		{
			IDebugValue debugValueFromIdebugValue;

			// The cast yields null when the found value is not an IDebugValueFLD. The result code
			// is passed on unchanged in that case.
			AppendJobResult appendJobResult = AppendJob(job, meaning, uid, position, out debugValueFromIdebugValue);

			statusValue = debugValueFromIdebugValue as IDebugValueFLD;
			return appendJobResult;
		}

		/// <summary>
		/// Detaches a compile unit.
		/// </summary>
		public override void DetachCompileUnit()
		{
			// The per-job maps hold nets built from the compile unit that was detached, so they
			// are emptied together with it.
			base.DetachCompileUnit();

			foreach (DebugInformationNetV12_0 recalculationNet in m_RecalculationNetList.Values)
			{
				if (recalculationNet != null)
				{
					((IDisposable)recalculationNet).Dispose();
				}
			}
			m_RecalculationNetList.Clear();
			m_DebugValueList.Clear();
			m_DebugStatusRecalculatorFacade.Clear();
		}

		/// <summary>
		/// Gets the u id of the net for a SAC.
		/// </summary>
		/// <param name="SAC">The given SAC.</param>
		/// <returns>The u id of the net</returns>
		public override int GetNetUId(long SAC)
		{
          //// Supplier is not attached to a code block
          if (!IsAttachedToCompileUnit)
             return 0;

          // Maps a status address counter to one element uid. A reference wins at once; otherwise
          // the last matching part is taken, then the last matching wire. 0 means none was found.
          CheckDIElementsExist();

          // get the element id's
          List<int> elementIDs = GetElementIds(SAC);
          // No element ids for this SAC means there is nothing to look up, so the diagram is not
          // read at all.
          if (elementIDs.Count == 0)
             return 0;

          // To avoid recalculation errors, we must set the progress information to "getting"
          using (CodeBlock.IdentManager.Register(IdentManagerRegisterMode.Get))
          {
             // create new net out of the compile unit
             Net fldNet = new Net(CompileUnit, ProgrammingLanguage.FunctionBlockDiagram);

             // get network in one pass to avoid self references to network
             if (fldNet.Serialization.TryReadXmlFromCompileUnit().Error)
                return 0;

             // 0 marks "not found", so an element whose uid is 0 can never be chosen as a part or
             // a wire.
             int uidPart = 0;
             int uidWire = 0;

             // A reference returns as soon as it is seen. For parts and wires a later id
             // overwrites an earlier one, so with ids {5 part, 9 part} the result is 9.
             foreach (int elementUId in elementIDs)
             {
                if (fldNet.References.ContainsKey(elementUId))
                   return elementUId;
                if (fldNet.Parts.ContainsKey(elementUId))
                   uidPart = elementUId;
                else if (fldNet.Wires.ContainsKey(elementUId))
                   uidWire = elementUId;
             }

             if (uidPart != 0)
                return uidPart;
             if (uidWire != 0)
                return uidWire;

	        return 0;
          }
		}

		/// <summary>
		/// Starts the recalculation
		/// </summary>
		/// <param name="identDebugValueRecalculationContainer">The debug value relation container that contains all debug values.</param>
		public override void Recalculate(IIdentDebugValueRecalculationContainer identDebugValueRecalculationContainer)
		{
			// Recalculates all status values of one job. A job that has no net or no facade is
			// still passed to the logging call below, with null lists.
			if (identDebugValueRecalculationContainer == null)
			{
				throw new ArgumentNullException("identDebugValueRecalculationContainer");
			}

			if (identDebugValueRecalculationContainer.DebugJob == null)
			{
				throw new ArgumentException("identDebugValueRecalculationContainer.debugJob is null", "identDebugValueRecalculationContainer");
			}

			ICompileUnit newUnit = CompileUnit;
			// The returned index is not used. This line throws when CompileUnit or its Parent is
			// null.
			newUnit.Parent.CompileUnits.IndexOf(newUnit);

			IDebugJob debugJob = identDebugValueRecalculationContainer.DebugJob;

			List<IDebugValueRecalculateableV12_0> debugValueList;
			m_DebugValueList.TryGetValue(debugJob, out debugValueList);

			DebugInformationNetV12_0 recalculationNet;

			m_RecalculationNetList.TryGetValue(debugJob, out recalculationNet);

			// The list of editor values is built lazily on the first recalculation of a net and
			// then kept. Values appended after that point are only seen if another step refreshes
			// the list.
			if (recalculationNet != null && recalculationNet.ListOfAllEditorDebugValues == null)
			{
				recalculationNet.ListOfAllEditorDebugValues = recalculationNet.GetListOfAllEditorDebugValues();
			}

			if (m_DebugStatusRecalculatorFacade.ContainsKey(debugJob))
			{
				// this method will fill the status debug values
				m_DebugStatusRecalculatorFacade[debugJob].RecalculateNet();
			}

			// Logging gets null lists when the job has no recalculation net.
			SendEditorDebugValuesForLoggingIfRequired(CompileUnit, debugJob, recalculationNet == null ? null : recalculationNet.ListOfAllEditorDebugValues, recalculationNet == null ? null : recalculationNet.ListOfAllFLDRequests);
		}

		
		/// <summary>
		/// Cleans up the specified debug job.
		/// </summary>
		/// <param name="debugJob">The debug job.</param>
		public override void CleanUp(IDebugJob debugJob)
		{
			// The net is disposed before its entry is removed. The facade built on it is dropped
			// afterwards and is not disposed here.
			if (m_RecalculationNetList.ContainsKey(debugJob))
			{
				DebugInformationNetV12_0 recalculationNet = m_RecalculationNetList[debugJob];
				if (recalculationNet != null)
				{
					((IDisposable)recalculationNet).Dispose();
				}
				m_RecalculationNetList.Remove(debugJob);
			}

			if (m_DebugValueList.ContainsKey(debugJob))
			{
				m_DebugValueList.Remove(debugJob);
			}

			if (m_DebugStatusRecalculatorFacade.ContainsKey(debugJob))
			{
				m_DebugStatusRecalculatorFacade.Remove(debugJob);
			}

			// The base cleanup runs last, after this class has released its per-job state.
			base.CleanUp(debugJob);
		}

		/// <summary>
		/// Gets the status address counter for the given uid.
		/// </summary>
		/// <param name="netUId">The u id of the net.</param>
		/// <returns>
		/// Status address counter.
		/// </returns>
		public override long GetSAC(int netUId)
		{
			// -1 means no debug information element exists for this uid. The subclass computes the
			// value only for elements that were found.
			long statusAddressCounter = -1L;

			CheckDIElementsExist();

			IDebugInformationCollectionKeyProvider diElement = GetElementDI(netUId);
			if (diElement != null)
			{
				statusAddressCounter = GetSAC(diElement);
			}

			return statusAddressCounter;
		}

		/// <summary>
		/// Gets the SAC for the callpath trigger.
		/// </summary>
		/// <param name="netUId">The u id of the net work.</param>
		/// <returns>
		/// The SAC
		/// </returns>
		public override long GetSACForCallPathTrigger(int netUId)
		{
			// -1 means no debug information element exists for this uid.
			long ret = -1L;

			CheckDIElementsExist();

			IDebugInformationCollectionKeyProvider diElement = GetElementDI(netUId);
			if (diElement != null)
			{
				ret = GetSACForCallPathTrigger(diElement);
			}

			return ret;
		}

		/// <summary>
		/// Appends a new job for the given recalculation net.
		/// </summary>
		/// <param name="job">The job.</param>
		/// <param name="recalculationNet">The recalculation net.</param>
		/// <param name="debugValueList">The debug value list of the job.</param>
		/// <param name="meaning">The u id meaning.</param>
		/// <param name="uid">The element uid.</param>
		/// <param name="position">The position beginning from 0.</param>
		/// <param name="editorDebugValue">The editor debug value.</param>
		private AppendJobResult AppendJob(IDebugJob job, DebugInformationNetV12_0 recalculationNet, List<IDebugValueRecalculateableV12_0> debugValueList, UIdMeaning meaning, int uid, int position, out IDebugValueRecalculateableV12_0 editorDebugValue)
		{
			// Elements that the recalculation net does not know give Success with a null value, so
			// the editor simply shows no status for them.
			editorDebugValue = null;

			IDebugWatchJob watchJob = job as IDebugWatchJob;
			if (watchJob == null)
			{
				return AppendJobResult.Error;
			}
			if (recalculationNet == null)
			{
				return AppendJobResult.Error;
			}
			if (debugValueList == null)
			{
				return AppendJobResult.Error;
			}

			IRecalculationElementV12_0 netElement = GetRecalculationNetElement(recalculationNet, uid);
			if (netElement == null)
			{
				editorDebugValue = null;
				return AppendJobResult.Success;
			}

			// Every request is recorded in the net's request list, including duplicates, before
			// the duplicate check below. The list is used for logging.
			FLDRequestV12_0 request = new FLDRequestV12_0(meaning, uid, position);
			if (recalculationNet.ListOfAllFLDRequests == null)
			{
				recalculationNet.ListOfAllFLDRequests = new List<FLDRequestV12_0>();
			}
			recalculationNet.ListOfAllFLDRequests.Add(request);

			// the request was already handled for this element
			if (netElement.DebugRequestsValuesEditor.ContainsKey(request))
			{
				editorDebugValue = netElement.DebugRequestsValuesEditor[request];
				return AppendJobResult.Success;
			}

			try
			{
				if (meaning == UIdMeaning.Conversion)
				{
					// Conversion requests are handed to the subclass completely. They still run
					// through the finally block, which caches whatever value it returns.
					return AppendJobForUIdMeaningConversion(watchJob, recalculationNet, debugValueList, meaning, uid, position, ref editorDebugValue);
				}

				List<IDebugCodeAddress> debugCodeAddresses = new List<IDebugCodeAddress>();
				List<IDebugDataAddress> debugDataAddresses = new List<IDebugDataAddress>();
				Dictionary<IDebugInformationFLDDebugValueKey, IDebugValueRecalculateableV12_0> sourceDebugValues = new Dictionary<IDebugInformationFLDDebugValueKey, IDebugValueRecalculateableV12_0>();

				CheckDIElementsExist();
				IDebugInformationCollectionKeyProvider diElement = GetElementDI(uid);

				// Supplier is not attached to a code block
				if (!IsAttachedToCompileUnit)
				{
					return AppendJobResult.Error;
				}

				// When there is no debug information element, no source values are created. The
				// code then still goes on to get or create the status value.
				if (diElement != null && CreateSourceDebugValuesForTarget(watchJob, recalculationNet, diElement, meaning, position, debugCodeAddresses, debugDataAddresses, sourceDebugValues) == AppendJobResult.NotSupported)
				{
					// netElement is cleared so that the finally block does not cache a
					// NotSupported request. It is therefore evaluated again on the next call.
					netElement = null;
					return AppendJobResult.NotSupported;
				}

				IDebugValueRecalculateableV12_0 statusDebugValue = GetOrCreateDebugValueStatus(job, recalculationNet, meaning, uid, sourceDebugValues);
				if (statusDebugValue != null)
				{
					// A status value without a data address, but with an aggregated value, is
					// given a Bool address on the RLO register. The cast expects the aggregated
					// value to be an IDebugValueForSTL.
					if (!(statusDebugValue is DebugValueMultipleByteArrays) && statusDebugValue.DataAddress == null && statusDebugValue.AggregatedDebugValue != null)
					{
						INativeRegister register = IdentCacheFacade.CreateNativeRegister(RegisterMask.RLO, TypeClass.Bool);
						IDebugDataAddress dataAddress = job.Device.CreateDataAddress(register);
						((IDebugValueForSTL)statusDebugValue.AggregatedDebugValue).DataAddress = dataAddress;
					}
				}

				if (sourceDebugValues.Count > 0)
				{
					debugValueList.AddRange(sourceDebugValues.Values);
				}

				if (meaning == UIdMeaning.Element)
				{
					foreach (KeyValuePair<IDebugInformationFLDDebugValueKey, IDebugValueRecalculateableV12_0> sourceDebugValue in sourceDebugValues)
					{
						// Dictionary.Add throws when the element already holds one of these keys.
						netElement.DebugValueList.Add(sourceDebugValue.Key, sourceDebugValue.Value);
					}

					DebugInformationPartV12_0 recalcPart;
					recalculationNet.TryGetRecalculationPart(uid, out recalcPart);

					DebugInformationWireV12_0 recalcWire;
					if (recalculationNet.TryGetRecalculationWire(uid, out recalcWire))
					{
						TypeClass wireType = GetTypeForWire(recalcWire);
						IDebugDataAddressForSTL dataAddressForStl = (IDebugDataAddressForSTL)statusDebugValue.DataAddress;
						if (dataAddressForStl != null)
						{
							// When a wire type is unknown but the value reads the RLO, it is
							// treated as Bool.
							if (wireType == TypeClass.Unknown && dataAddressForStl.Register == RegisterMask.RLO)
							{
								wireType = TypeClass.Bool;
							}

							// Counter and timer wires keep the type and format of their address,
							// because those are shown by a special debug value.
							if (wireType != TypeClass.Counter && wireType != TypeClass.Timer)
							{
								dataAddressForStl.DataType = wireType;
								dataAddressForStl.DefaultFormat = Format.Default;
							}

							statusDebugValue.DefaultFormat = dataAddressForStl.DefaultFormat;
						}
					}

					DebugInformationReferenceV12_0 recalcReference;
					if (recalculationNet.TryGetRecalculationReference(uid, out recalcReference))
					{
						AdjustTypeOfStatusDebugValue(recalcReference, statusDebugValue);
					}

					DebugInformationReferenceV12_0 recalcLabel;
					recalculationNet.TryGetRecalculationLabel(uid, out recalcLabel);

					editorDebugValue = GetEditorDebugValueFromStatusDebugValue(job, netElement, statusDebugValue);

					// An element that none of the lookups know gives Error, but only when the net
					// has parts, wires or references. In an empty net it counts as Success.
					if (recalcPart == null && recalcWire == null && recalcReference == null && recalcLabel == null
						&& (recalculationNet.DebugInformationParts.Count > 0 || recalculationNet.DebugInformationWires.Count > 0 || recalculationNet.DebugInformationReferences.Count > 0))
					{
						return AppendJobResult.Error;
					}
				}
				else if (meaning == UIdMeaning.InParameter || meaning == UIdMeaning.OutParameter)
				{
					foreach (KeyValuePair<IDebugInformationFLDDebugValueKey, IDebugValueRecalculateableV12_0> sourceDebugValue in sourceDebugValues)
					{
						netElement.DebugValueList[sourceDebugValue.Key] = sourceDebugValue.Value;
					}

					IDebugInformationFLDDebugValueKey[] childKeys = null;
					if (meaning == UIdMeaning.InParameter)
					{
						// The editor value of a parameter is the source value under the matching
						// child key. If that key is missing, the value stays null.
						childKeys = new IDebugInformationFLDDebugValueKey[] { DebugInformationFLDClassicV12_0.GetChildKey(DebugInformationFLDClassicV12_0.ChildKeyEnum.InParameter) };
					}
					else if (meaning == UIdMeaning.OutParameter)
					{
						childKeys = new IDebugInformationFLDDebugValueKey[] { DebugInformationFLDClassicV12_0.GetChildKey(DebugInformationFLDClassicV12_0.ChildKeyEnum.OutParameter) };
					}

					if (childKeys != null)
					{
						IDebugValueRecalculateableV12_0 childDebugValue;
						foreach (IDebugInformationFLDDebugValueKey childKey in childKeys)
						{
							if (sourceDebugValues.TryGetValue(childKey, out childDebugValue))
							{
								editorDebugValue = childDebugValue;
								break;
							}
						}
					}

					DebugInformationFLDClassicV12_0 diClassic = diElement as DebugInformationFLDClassicV12_0;
					if (diClassic != null)
					{
						DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = diClassic.GetLookAtPointStatus();
						if (lookAtPoint != null)
						{
							// Parameter debug information is numbered from 1 and the position from
							// 0, so position 0 looks up parameter 1.
							DebugInformationCallParameterClassicV12_0 paramDI = lookAtPoint.GetParamDI((uint)(position + 1));
							// pointer parameters are shown in hexadecimal format
							if (paramDI != null && paramDI.ParamRefAddress != null && paramDI.Type == DebugInformationOperandTypeV12_0.Pointer)
							{
								statusDebugValue.DefaultFormat = Format.Hex;
								if (statusDebugValue.DataAddress != null)
								{
									statusDebugValue.DataAddress.DefaultFormat = Format.Hex;
								}
							}
						}
					}
				}

				// the network labels are always requested too
				int[] networkLabelUIds = recalculationNet.GetNetworkLabelUIds();
				// Network labels are appended alongside any other element. Skipping this when the
				// request is for a label, and the duplicate-request cache above, prevent
				// recursion.
				if (networkLabelUIds.Length != 0 && Array.IndexOf(networkLabelUIds, uid) < 0)
				{
					foreach (int labelUId in networkLabelUIds)
					{
						IDebugValueFLD labelDebugValue;
						AppendJob(job, UIdMeaning.Element, labelUId, -1, out labelDebugValue);
					}
				}

				return AppendJobResult.Success;
			}
			finally
			{
				if (netElement != null)
				{
					// Each handled request is cached, including ones that failed or returned null,
					// so the next identical request gets the same value without rebuilding it.
					FLDRequestV12_0 handledRequest = new FLDRequestV12_0(meaning, uid, position);
					if (!netElement.DebugRequestsValuesEditor.ContainsKey(handledRequest))
					{
						netElement.DebugRequestsValuesEditor.Add(handledRequest, editorDebugValue);
					}
				}
			}
		}

		/// <summary>
		/// Gets the element of the recalculation net with the given uid.
		/// </summary>
		/// <param name="recalculationNet">The recalculation net.</param>
		/// <param name="uid">The element uid.</param>
		private static IRecalculationElementV12_0 GetRecalculationNetElement(DebugInformationNetV12_0 recalculationNet, int uid)
		{
			// Lookup order is part, wire, reference, label. A uid found in more than one
			// collection resolves to the first of these.
			IRecalculationElementV12_0 netElement = null;

			if (recalculationNet.DebugInformationParts.ContainsKey(uid))
			{
				netElement = recalculationNet.GetRecalculationPart(uid);
			}
			else if (recalculationNet.DebugInformationWires.ContainsKey(uid))
			{
				netElement = recalculationNet.GetRecalculationWire(uid);
			}
			else if (recalculationNet.DebugInformationReferences.ContainsKey(uid))
			{
				netElement = recalculationNet.GetRecalculationReference(uid);
			}
			else if (recalculationNet.DebugInformationLabels.ContainsKey(uid))
			{
				netElement = recalculationNet.GetRecalculationLabel(uid);
			}

			return netElement;
		}

		/// <summary>
		/// Gets the editor debug value for the status debug value.
		/// </summary>
		/// <param name="job">The job.</param>
		/// <param name="recalculationNetElement">The element of the recalculation net.</param>
		/// <param name="debugValueStatus">The status debug value.</param>
		protected virtual IDebugValueRecalculateableV12_0 GetEditorDebugValueFromStatusDebugValue(IDebugJob job, IRecalculationElementV12_0 recalculationNetElement, IDebugValueRecalculateableV12_0 debugValueStatus)
		{
			// By default the editor shows the status value itself. Subclasses may return a
			// different value for the same element.
			return debugValueStatus;
		}

		/// <summary>
		/// Gets the type of the given wire.
		/// </summary>
		/// <param name="recalcWire">The wire.</param>
		protected TypeClass GetTypeForWire(DebugInformationWireV12_0 recalcWire)
		{
			if (recalcWire == null)
			{
				throw new ArgumentNullException("recalcWire");
			}

			// The operand type of the connected reference is preferred. Otherwise the second
			// connection's operand type is used, provided the wire has at least two connections.
			var recalcReference = recalcWire.GetRecalculationReferenceFromWire();
			if (recalcReference != null && recalcReference.Operand != null
				&& recalcReference.Operand.Type.TypeClass != TypeClass.Unknown && recalcReference.Operand.Type.TypeClass != 0)
			{
				return recalcReference.Operand.Type.TypeClass;
			}

			if (recalcWire.DebugInformationConnections != null && recalcWire.DebugInformationConnections.Length > 1)
			{
				DebugInformationConnectionV12_0 connection = recalcWire.DebugInformationConnections[1] as DebugInformationConnectionV12_0;
				if (connection != null)
				{
					return connection.OperandType;
				}
			}

			return TypeClass.Unknown;
		}

		/// <summary>
		/// Creates a new debug value.
		/// </summary>
		/// <param name="UId">The element uid.</param>
		/// <param name="debugJob">The debug job.</param>
		/// <param name="isValidIfNoOr">Whether the debug value is valid if no OR is present.</param>
		/// <param name="statusTarget">The status target.</param>
		/// <param name="operandType">The type of the operand.</param>
		public IDebugValueRecalculateableV12_0 GetNewDebugValue(int UId, IDebugJob debugJob, bool isValidIfNoOr = false, DebugInformationSTLClassicV12_0StatusTarget statusTarget = DebugInformationSTLClassicV12_0StatusTarget.None, TypeClass operandType = TypeClass.Unknown)
		{
			return GetNewDebugValue(UId, BlockLogicExtractionInterface.CurrentMNemonic, debugJob, CodeBlock, isValidIfNoOr, statusTarget, operandType);
		}

		/// <summary>
		/// Creates a new debug value.
		/// </summary>
		/// <param name="UId">The element uid.</param>
		/// <param name="mnemonic">The mnemonic.</param>
		/// <param name="debugJob">The debug job.</param>
		/// <param name="codeBlock">The code block.</param>
		/// <param name="isValidIfNoOr">Whether the debug value is valid if no OR is present.</param>
		/// <param name="statusTarget">The status target.</param>
		/// <param name="operandType">The type of the operand.</param>
		public static IDebugValueRecalculateableV12_0 GetNewDebugValue(int UId, Mnemonic mnemonic, IDebugJob debugJob, ICodeBlock codeBlock, bool isValidIfNoOr = false, DebugInformationSTLClassicV12_0StatusTarget statusTarget = DebugInformationSTLClassicV12_0StatusTarget.None, TypeClass operandType = TypeClass.Unknown)
		{
			IDebugValueRecalculateableV12_0 debugValue = null;
			// The kind of value is chosen in this order: valid-if-no-OR first, then timer/counter
			// state for operand status, then a plain recalculation value.
			IDebugValueDependencyResolver dependencyResolver = new DebugValueDependencyResolver(debugJob, mnemonic, codeBlock, null);

			if (isValidIfNoOr)
			{
				debugValue = new DebugValueFldValidIfNoOR(dependencyResolver);
			}
			else if ((statusTarget & DebugInformationSTLClassicV12_0StatusTarget.OperandStatus) == DebugInformationSTLClassicV12_0StatusTarget.OperandStatus
				&& (operandType == TypeClass.Counter || operandType == TypeClass.Timer))
			{
				debugValue = new DebugValueForTimerCounterState(dependencyResolver, null, UId,
					operandType == TypeClass.Timer ? DebugValueForTimerCounterType.Timer : DebugValueForTimerCounterType.Counter);
			}
			else
			{
				debugValue = new DebugValueForRecalculation(dependencyResolver);
			}

			// A uid of 0 is not assigned, so the value keeps its own default uid.
			if (UId != 0 && debugValue != null)
			{
				debugValue.UId = UId;
			}

			return debugValue;
		}
	}
}
