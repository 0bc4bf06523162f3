/*
 * Supplies debug values for classic-target function-diagram networks: for an element it derives
 * code addresses (SAC positions) and data addresses (registers or operands) from the element's
 * look-at points, appends them to a watch job as watch points, and wraps the device values that
 * come back into recalculatable debug values stored under look-at keys.
 * CreateSourceDebugValuesForTarget sends in/out parameters to one path and every other meaning to
 * a per-look-at-point path. Both paths end in CreateDebugValueFromCodeAddressAndDataAddress, which
 * builds a single value for exactly one address pair or a multi-array value for several
 * equal-count pairs. The caller's address lists and value dictionary are shared output, filled in
 * place. Further overrides return SACs, find or create the status value, adjust its data type and
 * format, and expose the class itself as a reverse-lookup service.
 */
using System;

using System.Collections.Generic;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal.Tools.Helpers;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal.Data;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Toolbox.DOLExternal.ServiceFacilities;
using Siemens.Welrator.Lang.Types.DOLExternal.ConstantValues;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.Services;

using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
    /// <summary>
    /// Classic-target specialisation of the function-diagram supplier: it only works with element
    /// debug information of type DebugInformationFLDClassicV12_0, and the lookups in this class
    /// return nothing or Success without effect when the element is of any other type.
    /// </summary>
    class DebugUnitSupplierFldClassicV12_0 :
        DebugUnitSupplierFldV12_0,
        IDebugUnitSupplierForReverseLookupClassicTargetV12_0
    {
        /// <summary>
        /// Keys that are only valid for classic status determination
        /// </summary>
        static List<DebugInformationFLDClassicV12_0.LookAtKeyEnum> m_KeyEnumsValidForClassicStatus;

        #region methods

        /// <summary>
        /// Create Instance of DebugUnitSupplierFldClassicV12_0
        /// </summary>
        /// <param name="debugInformationFactory">Initialize debug information</param>
        public DebugUnitSupplierFldClassicV12_0(IDebugInformationFactory debugInformationFactory)
            : base(debugInformationFactory)
        {
        }

        /// <summary>
        /// Fills the static key list once per type, before first use. CreateDebugValueForPart only
        /// turns look-at points with these three keys (Age, Status, Jump) into values, so points
        /// stored under other keys, such as the InParameter and OutParameter keys, are never
        /// handled on that path.
        /// </summary>
        static DebugUnitSupplierFldClassicV12_0()
        {
            m_KeyEnumsValidForClassicStatus = new List<DebugInformationFLDClassicV12_0.LookAtKeyEnum>();
            m_KeyEnumsValidForClassicStatus.Add(DebugInformationFLDClassicV12_0.LookAtKeyEnum.Age);
            m_KeyEnumsValidForClassicStatus.Add(DebugInformationFLDClassicV12_0.LookAtKeyEnum.Status);
            m_KeyEnumsValidForClassicStatus.Add(DebugInformationFLDClassicV12_0.LookAtKeyEnum.Jump);
        }


        /// <summary>
        /// Recalculates DebugValues of the Calc net
        /// </summary>
        /// <param name="net">Networkinfo</param>
        protected override DebugInformationNetV12_0 CreateNewRecalculcationNetInstance(IFLDNet net)
        {
            // The new classic net wrapper shares this supplier's DIElements collection, its block
            // ident cache and its debug information factory rather than getting its own.
            return DebugInformationNetClassicV12_0.NewInstance(net, this.DIElements, this.IdentCacheFacade.GetDebugBlockIdentCache(), this.DebugInformationFactory);
        }

        /// <summary>
        /// Is the debug information key valid for classic status?
        /// </summary>
        /// <param name="key">Key to check</param>
        private bool IsKeyValidForClassicStatus(DebugInformationFLDClassicV12_0.LookAtKeyBase key)
        {
            // The check is on the key's enum value, not on the key object, so any key instance
            // carrying Age, Status or Jump passes.
            if (m_KeyEnumsValidForClassicStatus.Contains(key.Key))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the element's debug information
        /// </summary>
        /// <param name="uid">UID of the element</param>
        /// <returns>Debug information port</returns>
        public override IDebugInformationCollectionKeyProvider GetElementDI(int uid)
        {
            // Returns null both when DIElements has not been set and when no entry exists. The
            // dictionary key pairs the uid with the classic DI type, so an entry for the same uid
            // stored under another DI type is not found here.
            IDebugInformationCollectionKeyProvider diPort = (this.DIElements == null) ? null :
                (this.DIElements.TryGetValue(new DIInfoPair(uid, typeof(DebugInformationFLDClassicV12_0)), out diPort) ?
                diPort : null);

            return diPort;
        }

        /// <summary>
        /// Create the debug values for CallParameter when UIdMeaning is InParameter or OutParameter. Do not use this method with other meanings.
        /// </summary>
        /// <param name="job">Debug job</param>
        /// <param name="recalculationNet">Calc net recalculation net wrapper</param>
        /// <param name="diElement">Debug information element</param>
        /// <param name="meaning">Meaning of the element. Only values InParameter or OutParameter are allowed, all other values will cause an exception</param>
        /// <param name="position">Position of the call parameter. The first parameter is at position 0.</param>
        /// <param name="debugCodeAddress">Debug code addresses to recalculate the element</param>
        /// <param name="debugDataAddress">Debug data addresses to recalculate the element</param>
        /// <param name="debugDebugValue">Debug value of the element, which is set by this method</param>
        protected AppendJobResult CreateDebugValueForInParameterOrOutParameter(IDebugJob job,
            DebugInformationNetV12_0 recalculationNet,
            IDebugInformationCollectionKeyProvider diElement,
            UIdMeaning meaning,
            int position,
            List<IDebugCodeAddress> debugCodeAddress,
            List<IDebugDataAddress> debugDataAddress,
            Dictionary<IDebugInformationFLDDebugValueKey, IDebugValueRecalculateableV12_0> debugDebugValue)
        {
            // Only call with InParameter or with OutParameter is allowed.
            if (meaning != UIdMeaning.InParameter && meaning != UIdMeaning.OutParameter)
            {
                // Thrown before any address or value is created, so the caller's lists and
                // dictionary are left unchanged.
                throw new DebugInformationException("This method may only be called for UIdMeaning InParameter or UIdMeaning OutParameter.");
            }

            if (!(job is IDebugWatchJob))
            {
                // Checked after the meaning, so a bad meaning is reported first even when the job
                // type is also wrong.
                throw new ArgumentException("the job parameter is not of type IDebugWatchJob", "job");
            }

            AppendJobResult ajr = AppendJobResult.Success;
            IDebugDevice debugDevice = job.Device;

            // An element that is not classic yields Success with no addresses and no value added;
            // callers cannot tell this from a real success by the result alone.
            DebugInformationFLDClassicV12_0 diElementClassic = diElement as DebugInformationFLDClassicV12_0;
            if (diElementClassic == null)
            {
                return ajr;
            }

            DebugInformationFLDClassicV12_0.LookAtPoint lookAtStatus = null;
            lookAtStatus = diElementClassic.GetLookAtPointStatus();

            // Without a status look-at point there is nothing to read parameter data from, so
            // Success is returned with nothing added.
            if (lookAtStatus == null)
            {
                return ajr;
            }

            DebugInformationCallParameterClassicV12_0 diCallParameterClassic = null;
            // Always true at this point, because a null element already returned above.
            if (diElementClassic != null)
            {
                int paramNumber = position + 1;
                // Positions are zero-based, but GetParamDI counts parameters from 1, so the
                // position is shifted by one and any position below 1 reads parameter 1. For
                // example, positions 0 and -1 both read parameter 1, while position 3 reads
                // parameter 4.
                if (position < 1)
                {
                    // CallPath uses a fake position of zero.
                    // The parameter position starts at 1.
                    paramNumber = 1;
                }

                // The parameter debug information may be null here; it is passed on unchanged to
                // the address builder.
                diCallParameterClassic = lookAtStatus.GetParamDI((uint)paramNumber);
            }

            // Writes straight into the caller's lists, not into local copies, so the count checks
            // in the next call also see any addresses the caller had already put in those lists.
            // For example, one address pair added here to empty lists gives a single debug value,
            // while one pair added to lists that already held one pair gives a multi-array value.
            CreateCodeAndDataAddressForClassicCallParameter(debugDevice, meaning, diCallParameterClassic, debugCodeAddress, debugDataAddress);
            IDebugValueRecalculateableV12_0 debugValueFld;
            // The result of this call is returned as is, including a failure; on a failure the out
            // value stays null and nothing is stored in the dictionary.
            ajr = this.CreateDebugValueFromCodeAddressAndDataAddress(diElementClassic, 
                lookAtStatus, (IDebugWatchJob) job, recalculationNet, meaning, position, 
                debugCodeAddress, debugDataAddress, out debugValueFld);

            // The value stays null when the address counts fit neither case of the helper, for
            // example no addresses at all, or two code addresses with one data address.
            if (debugValueFld != null)
            {
                // Check, whether an element with this key already exists
                DebugInformationFLDClassicV12_0.LookAtKeyBase lookAtKey = null;

                // The key depends on the meaning, so input and output parameters of the same
                // element are stored side by side under different keys.
                switch (meaning)
                {
                    case UIdMeaning.InParameter:
                        lookAtKey = diElementClassic.GetLookAtKeyInParameter();
                        break;

                    case UIdMeaning.OutParameter:
                        lookAtKey = diElementClassic.GetLookAtKeyOutParameter();
                        break;

                    default:
                        throw new NotImplementedException("This should be prevented at the beginning of this method.");
                }

                // Dictionary.Add throws ArgumentException if the key is already present, so the
                // same element and meaning can be added only once to a given dictionary.
                debugDebugValue.Add(lookAtKey, debugValueFld);
            }

            return ajr;
        }

        /// <summary>
        /// Create the debug values for GND, VKE, OS, FC etc.
        /// </summary>
        /// <param name="job">Debug job</param>
        /// <param name="recalculationNet">Calc net recalculation net wrapper</param>
        /// <param name="diElement">Debug information element</param>
        /// <param name="meaning">Meaning of the element</param>
        /// <param name="debugCodeAddress">Debug code addresses to recalculate the element</param>
        /// <param name="debugDataAddress">Debug data addresses to recalculate the element</param>
        /// <param name="debugDebugValue">Debug value of the element, which is set by this method</param>
        protected AppendJobResult CreateDebugValueForPart(IDebugJob job,
            DebugInformationNetV12_0 recalculationNet,
            IDebugInformationCollectionKeyProvider diElement,
            UIdMeaning meaning,
            int position,
            List<IDebugCodeAddress> debugCodeAddress,
            List<IDebugDataAddress> debugDataAddress,
            Dictionary<IDebugInformationFLDDebugValueKey, IDebugValueRecalculateableV12_0> debugDebugValue)
        {
            // Stays Success when no look-at point has a classic status key, and then nothing is
            // added.
            AppendJobResult ajr = AppendJobResult.Success;

            IDebugDevice debugDevice = job.Device;

            DebugInformationFLDClassicV12_0 diElementClassic = diElement as DebugInformationFLDClassicV12_0;
            if (diElementClassic == null)
            {
                return ajr;
            }

            // Each look-at point with a valid key is handled on its own and gets its own debug
            // value under its own key.
            foreach (KeyValuePair<DebugInformationFLDClassicV12_0.LookAtKeyBase, DebugInformationFLDClassicV12_0.LookAtPoint> current
                in diElementClassic.LookAtPoints)
            {
                // Only add classic status debug values
                if (IsKeyValidForClassicStatus(current.Key))
                {
                    // Generate a new debug value for every element of the cross reference information.
                    List<IDebugCodeAddress> localCodeAddress = new List<IDebugCodeAddress>();
                    // Fresh lists per point keep the count rule of the helper per point: one code
                    // and one data address for this point give a single value, independent of what
                    // other points added.
                    List<IDebugDataAddress> localDataAddress = new List<IDebugDataAddress>();

                    DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = null;
                    // The point is fetched again through its key from the same collection.
                    lookAtPoint = diElementClassic.LookAtPoints.Get(current.Key);

                    if (lookAtPoint != null)
                    {
                        // A non-negative SAC means the point has a code position in the block; a
                        // negative SAC sends the point to the call-path branch below.
                        if (lookAtPoint.SAC >= 0)
                        {
                            IDebugCodeAddress codeAddress = null;
                            IDebugDataAddress datAddress = null;

                            // If there is no statement at the CodePosition, an exception is thrown.
                            ClassicDebugBlockInformation blockDI = (ClassicDebugBlockInformation)((ICodeBlock)CompileUnit.Parent).DebugBlockInformation;

                            // Receives the statement length from GetStatementPlusLength, together
                            // with the statement found at the SAC.
                            int length = 0;

                            long sac = lookAtPoint.SAC;

                            // The statement at the SAC gives both the length for the code address
                            // and, for operand targets, the operand range, width, byte and bit
                            // used to find the data address.
                            IExpandedStatement statement = blockDI.GetStatementPlusLength(sac, out length);

                            // A point without a statement or with a negative length is skipped
                            // entirely: no address and no value for it.
                            if (statement == null || length < 0)
                            {
                                continue;
                            }

                            // The code address covers the statement at the SAC in this block, with
                            // the statement's length.
                            codeAddress = debugDevice.CreateCodeAddress(this.GetBlockType(), this.GetBlockNumber(), sac, length);

                            // no NOT creation in KOP case
                            if (recalculationNet.ProgrammingLanguage == ProgrammingLanguage.LAD && ((lookAtPoint.StatusFlags & DebugInformationFLDClassicV12_0StatusFlag.DIInvalidForKop) != 0))
                            {
                                // The code address has already been built but is dropped with the
                                // point, so a LAD network with this flag gets no value for the
                                // point.
                                continue;
                            }

                            // May return null, for example for targets with no register or when no
                            // operand can be found; then only the code address is kept, the counts
                            // become one and zero, and the helper returns Success with no value
                            // for the point.
                            datAddress = this.SetOperandAndRegisterFLD(debugDevice, lookAtPoint, statement);

                            if (codeAddress != null)
                            {
                                localCodeAddress.Add(codeAddress);
                            }

                            if (datAddress != null)
                            {
                                localDataAddress.Add(datAddress);
                            }
                        }
                        else if (lookAtPoint.OperandParamInfo != null)
                        {
                            // CallPath
                            UIdMeaning? callPathMeaning = null;
                            // Only the first copy address decides the meaning: a non-negative
                            // CopyInSAC gives InParameter, otherwise a non-negative CopyOutSAC
                            // gives OutParameter. With no copy addresses, or both SACs negative,
                            // no addresses are built and the point gets no value.
                            DebugInformationCallParameterClassicV12_0 operand = lookAtPoint.OperandParamInfo;
                            if (operand.CopyAddress != null && operand.CopyAddress.Length > 0)
                            {
                                if (operand.CopyAddress[0].CopyInSAC >= 0)
                                {
                                    callPathMeaning = UIdMeaning.InParameter;
                                }
                                else if (operand.CopyAddress[0].CopyOutSAC >= 0)
                                {
                                    callPathMeaning = UIdMeaning.OutParameter;
                                }
                            }
                            if (callPathMeaning.HasValue)
                            {
                                CreateCodeAndDataAddressForClassicCallParameter(debugDevice, callPathMeaning.Value, lookAtPoint.OperandParamInfo, localCodeAddress, localDataAddress);
                            }
                        }

                        // The point's addresses are also copied into the caller's lists, so the
                        // caller sees every address of all handled points together.
                        if (localCodeAddress.Count > 0)
                        {
                            debugCodeAddress.AddRange(localCodeAddress);
                        }

                        if (localDataAddress.Count > 0)
                        {
                            debugDataAddress.AddRange(localDataAddress);
                        }

                        IDebugValueRecalculateableV12_0 debugValueFld;
                        // Called with the local lists only, so whether a single or a multi-array
                        // value is built depends on this point's addresses alone.
                        ajr = this.CreateDebugValueFromCodeAddressAndDataAddress(
                            diElementClassic, lookAtPoint,
                            (IDebugWatchJob)job, recalculationNet,
                            meaning, position,
                            localCodeAddress, localDataAddress,
                            out debugValueFld);

                        // The first failure stops the loop; values already stored for earlier
                        // points stay in the dictionary and their addresses stay in the caller's
                        // lists and in the job.
                        if (ajr != AppendJobResult.Success)
                        {
                            return ajr;
                        }

                        if (debugValueFld != null)
                        {
                            // Stored under the look-at key, so a second point with the same key in
                            // one dictionary would make Add throw.
                            debugDebugValue.Add(current.Key, debugValueFld);
                        }
                    }
                }
            }

            return ajr;
        }

        /// <summary>
        /// Recalculates DebugValues of the target
        /// </summary>
        /// <param name="watchJob">Debug information port where data of recalculation are read</param>
        /// <param name="recalculationNet">net which contains the element</param>
        /// <param name="diElement">debug information of element that has to be calculated </param>
        /// <param name="meaning">meaning of element</param>
        /// <param name="position">position in case of in/outparam</param>
        protected override AppendJobResult CreateSourceDebugValuesForTarget(IDebugWatchJob watchJob,
            DebugInformationNetV12_0 recalculationNet,
            IDebugInformationCollectionKeyProvider diElement,
            UIdMeaning meaning,
            int position,
            List<IDebugCodeAddress> debugCodeAddress,
            List<IDebugDataAddress> debugDataAddress,
            Dictionary<IDebugInformationFLDDebugValueKey, IDebugValueRecalculateableV12_0> debugDebugValue)
        {
            // Stays Success when the element is not classic, and then nothing is added.
            AppendJobResult ajr = AppendJobResult.Success;

            DebugInformationFLDClassicV12_0 diElementClassic = diElement as DebugInformationFLDClassicV12_0;
            IDebugDevice debugDevice = watchJob.Device;

            if (diElementClassic != null)
            {
                // Only InParameter and OutParameter go to the parameter path, which also uses
                // position; every other meaning goes to the per-look-at-point path.
                if (meaning == UIdMeaning.InParameter || meaning == UIdMeaning.OutParameter) // in/outparam
                {
                    ajr = CreateDebugValueForInParameterOrOutParameter(watchJob, recalculationNet, diElement, meaning, position, debugCodeAddress, debugDataAddress, debugDebugValue);
                }
                else
                {
                    ajr = CreateDebugValueForPart(watchJob, recalculationNet, diElement, meaning, position, debugCodeAddress, debugDataAddress, debugDebugValue);
                }

            }

            return ajr;
        }

        /// <summary>
        /// Construct initialized a debug value recalulateable object with information from src and watchjob.
        /// </summary>
        /// <param name="diElementClassic"></param>
        /// <param name="lookAtPoint"></param>
        /// <param name="watchJob"></param>
        /// <param name="recalculationNet"></param>
        /// <param name="meaning"></param>
        /// <param name="position"></param>
        /// <param name="debugCodeAddress"></param>
        /// <param name="debugDataAddress"></param>
        /// <param name="debugValueFld"></param>
        /// <returns></returns>
        private AppendJobResult CreateDebugValueFromCodeAddressAndDataAddress(
            DebugInformationFLDClassicV12_0 diElementClassic,
            DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint,
            IDebugWatchJob watchJob,            
            DebugInformationNetV12_0 recalculationNet,
            UIdMeaning meaning,
            int position,
            List<IDebugCodeAddress> debugCodeAddress,
            List<IDebugDataAddress> debugDataAddress,
            out IDebugValueRecalculateableV12_0 debugValueFld)
        {
            // Set first so every early return and every count case that builds nothing leaves the
            // out value null.
            debugValueFld = null;
            
            // Exactly one code address and one data address give one watch point with one data
            // value wrapped into a single recalculatable value.
            if (debugCodeAddress.Count == 1 && debugDataAddress.Count == 1)
            {
                // Only one unique valid address

                IDebugCodeAddress codeAddress = debugCodeAddress[0];
                IDebugDataAddress dataAddress = debugDataAddress[0];

                IDebugWatchPoint debugWatchPoint;
                // Each append failure is mapped the same way: TemporaryFailure stays
                // TemporaryFailure, and any other result, including Success with a null out value,
                // becomes PermanentFailure.
                AppendJobResult ajr = watchJob.AppendWatchPoint(codeAddress, out debugWatchPoint);
                if (ajr != AppendJobResult.Success || debugWatchPoint == null)
                {
                    if (ajr == AppendJobResult.TemporaryFailure)
                    {
                        return AppendJobResult.TemporaryFailure;
                    }
                    else
                    {
                        return AppendJobResult.PermanentFailure;
                    }
                }

                IDebugValue debugValue;
                // The data address is read at the watch point just appended, so the value is
                // sampled at the code position of that address.
                ajr = debugWatchPoint.AppendDataAddress(dataAddress, out debugValue);
                if (ajr != AppendJobResult.Success || debugValue == null)
                {
                    if (ajr == AppendJobResult.TemporaryFailure)
                    {
                        return AppendJobResult.TemporaryFailure;
                    }
                    else
                    {
                        return AppendJobResult.PermanentFailure;
                    }
                }


                // This check comes after the watch point and data address have already been
                // appended to the job; they stay there when PermanentFailure is returned.
                if (lookAtPoint == null)
                {
                    return AppendJobResult.PermanentFailure;
                }

                TypeClass typeClass = TypeClass.Undef;
                // The type class is only looked up when the status target has the OperandStatus
                // bit; in all other cases Undef is passed on.
                if ((lookAtPoint.StatusTarget & DebugInformationSTLClassicV12_0StatusTarget.OperandStatus) == DebugInformationSTLClassicV12_0StatusTarget.OperandStatus)
                {
                    IOperand op = this.IdentCacheFacade.GetDebugIdentFromRefId(lookAtPoint.RefId) as IOperand;
                    if (op != null)
                    {
                        typeClass = op.Type.TypeClass;
                    }
                }

                // The device value is initialised before it is wrapped, so the wrapper sees an
                // initialised aggregated value.
                this.InitDebugValueFromDebugDevice(debugValue, watchJob);
                // The ValidIfNoOR flag and status target of the point shape the new value; when
                // that gives a DebugValueFldValidIfNoOR, the next call adds an RB register read to
                // the same watch point.
                debugValueFld = this.GetNewDebugValue(diElementClassic.UId, watchJob, lookAtPoint.ValidIfNoOR, lookAtPoint.StatusTarget, typeClass);
                debugValueFld.NegatedResult = lookAtPoint.NegatedResult;
                debugValueFld.AggregatedDebugValue = debugValue;

                ajr = this.InitORDebugValueOfDebugValueValidIfNoOR(watchJob, debugValueFld, debugWatchPoint);
                if (ajr != AppendJobResult.Success)
                {
                    if (ajr == AppendJobResult.TemporaryFailure)
                    {
                        return AppendJobResult.TemporaryFailure;
                    }
                    else
                    {
                        return AppendJobResult.PermanentFailure;
                    }
                }

                // Pointer parameters get hex format and Any parameters Any format on both the
                // value and its data address; other operand types keep their formats.
                if (lookAtPoint.OperandParamInfo != null)
                {
                    switch (lookAtPoint.OperandParamInfo.Type)
                    {
                        case DebugInformationOperandTypeV12_0.Pointer:
                            debugValueFld.DefaultFormat = Format.Hex;
                            debugValueFld.DataAddress.DefaultFormat = Format.Hex;
                            break;

                        case DebugInformationOperandTypeV12_0.Any:
                            debugValueFld.DefaultFormat = Format.Any;
                            debugValueFld.DataAddress.DefaultFormat = Format.Any;
                            break;
                    }
                }
            }
            else if (debugCodeAddress.Count > 1 && debugDataAddress.Count == debugCodeAddress.Count) 
            {
                // More than one valid address. Create a debug value collecting them all.

                DebugValueMultipleByteArrays debugValue = new DebugValueMultipleByteArrays(this.GetDebugValueDependencyResolver(watchJob));
                // Several address pairs are merged into one multi-array value carrying the
                // element's UId instead of one value per pair.
                debugValue.UId = diElementClassic.UId;

                List<IDebugValue> debugValueList = new List<IDebugValue>();
                // Code and data addresses are paired by index, each pair on its own watch point. A
                // failure partway returns with the earlier watch points already in the job and the
                // out value still null.
                for (int index=0; index<debugCodeAddress.Count; index++)
                {
                    IDebugWatchPoint debugWatchPoint;
                    AppendJobResult ajr = watchJob.AppendWatchPoint(debugCodeAddress[index], out debugWatchPoint);
                    if (ajr != AppendJobResult.Success || debugWatchPoint == null)
                    {
                        if (ajr == AppendJobResult.TemporaryFailure)
                        {
                            return AppendJobResult.TemporaryFailure;
                        }
                        else
                        {
                            return AppendJobResult.PermanentFailure;
                        }
                    }

                    IDebugValue debugValueXX;
                    ajr = debugWatchPoint.AppendDataAddress(debugDataAddress[index], out debugValueXX);
                    if (ajr != AppendJobResult.Success || debugValueXX == null)
                    {
                        if (ajr == AppendJobResult.TemporaryFailure)
                        {
                            return AppendJobResult.TemporaryFailure;
                        }
                        else
                        {
                            return AppendJobResult.PermanentFailure;
                        }
                    }

                    this.InitDebugValueFromDebugDevice(debugValueXX, watchJob);

                    debugValueList.Add(debugValueXX);
                }

                // The array keeps the address order, so entry i holds the value read at code
                // address i.
                debugValue.DebugValueData = debugValueList.ToArray();

                debugValueFld = debugValue;

                // Only in/out parameters get a format here. Unlike
                // CreateDebugValueForInParameterOrOutParameter, position is not clamped: position
                // 0 asks for parameter 1 and position 3 for parameter 4.
                if (meaning == UIdMeaning.InParameter || meaning == UIdMeaning.OutParameter)
                {
                    // Set the format of in/out parameters from inidividual parameter configuration
                    if (lookAtPoint != null)
                    {
                        // A null lookAtPoint, a missing parameter or an Undef parameter type
                        // leaves the format unchanged, and Success is still returned.
                        DebugInformationCallParameterClassicV12_0 paramDI = lookAtPoint.GetParamDI((uint)(position + 1));
                        if (paramDI != null)
                        {
                            if (paramDI.Type != DebugInformationOperandTypeV12_0.Undef)
                            {
                                switch (paramDI.Type)
                                {
                                    case DebugInformationOperandTypeV12_0.Pointer:
                                        {
                                            debugValue.SetFormat(Format.Hex, Format.Hex);
                                        }
                                        break;

                                    case DebugInformationOperandTypeV12_0.Any:
                                        {
                                            debugValue.SetFormat(Format.Any, Format.Any);
                                        }
                                        break;

                                    default:
                                        {
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }

            }

            // It's Ok, return Success
            return AppendJobResult.Success;
        }

        /// <summary>
        /// Only DebugValueFldValidIfNoOR values get extra data; every other value type returns
        /// Success without change.
        /// </summary>
        private AppendJobResult InitORDebugValueOfDebugValueValidIfNoOR(IDebugWatchJob watchJob, IDebugValueRecalculateableV12_0 debugValueFld, IDebugWatchPoint watchPoint)
        {
            if (debugValueFld is DebugValueFldValidIfNoOR)
            {
                // The RB register is read as a byte at the same watch point as the main value, so
                // both are sampled at the same code position.
                IDebugDataAddress dbguDataAddressRb = watchJob.Device.CreateDataAddress(
                    this.IdentCacheFacade.CreateNativeRegister(
                    RegisterName.LDB_RB, TypeClass.Byte));
                
                IDebugValue debugValueRb;
                
                AppendJobResult ajr;
                ajr = watchPoint.AppendDataAddress(dbguDataAddressRb, out debugValueRb);
                if (ajr != AppendJobResult.Success || debugValueRb == null)
                {
                    if (ajr == AppendJobResult.TemporaryFailure)
                    {
                        return AppendJobResult.TemporaryFailure;
                    }
                    else
                    {
                        return AppendJobResult.PermanentFailure;
                    }
                }

                DebugValueFldValidIfNoOR debugValueORFld = (DebugValueFldValidIfNoOR)debugValueFld;
                // The RB value is kept on the wrapper as its OR-flag companion of the aggregated
                // value.
                debugValueORFld.AggregatedOrFlagDebugValue = debugValueRb;
            }

            return AppendJobResult.Success;
        }

        /// <summary>
        /// Maps the point's status target to a data address: accumulators are read as words, RLO,
        /// STA, BR and OV as bytes, and operand targets through an operand lookup. None,
        /// ReadCycleController, ENEnable, Sequence and any target not listed give null.
        /// </summary>
        private IDebugDataAddress SetOperandAndRegisterFLD(IDebugDevice debugDevice,
            DebugInformationFLDClassicV12_0.LookAtPoint lookAtStatusFld,
            IExpandedStatement statement)
        {
            IDebugDataAddress dataAddress = null;
            IOperand operand;

            // Set corresponding DRAddress
            switch (lookAtStatusFld.StatusTarget)
            {
                case DebugInformationSTLClassicV12_0StatusTarget.None:
                case DebugInformationSTLClassicV12_0StatusTarget.ReadCycleController:
                case DebugInformationSTLClassicV12_0StatusTarget.ENEnable:
                case DebugInformationSTLClassicV12_0StatusTarget.Sequence:
                    break;


                case DebugInformationSTLClassicV12_0StatusTarget.AKKU1:
                    dataAddress = debugDevice.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(RegisterName.AKKU1, TypeClass.Word));
                    break;


                case DebugInformationSTLClassicV12_0StatusTarget.AKKU2:
                    dataAddress = debugDevice.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(RegisterName.AKKU2, TypeClass.Word));
                    break;


                case DebugInformationSTLClassicV12_0StatusTarget.RLO:
                    dataAddress = debugDevice.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(RegisterName.RLO, TypeClass.Byte));
                    break;


                case DebugInformationSTLClassicV12_0StatusTarget.STA:
                    dataAddress = debugDevice.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(RegisterName.STA, TypeClass.Byte));
                    break;


                case DebugInformationSTLClassicV12_0StatusTarget.BR:
                    dataAddress = debugDevice.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(RegisterName.BR, TypeClass.Byte));
                    break;


                case DebugInformationSTLClassicV12_0StatusTarget.OverflowFlag:
                    dataAddress = debugDevice.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(RegisterName.OV, TypeClass.Byte));
                    break;


                case DebugInformationSTLClassicV12_0StatusTarget.OperandStatus:
                case DebugInformationSTLClassicV12_0StatusTarget.OperandValue:
                    // RefId != 0 means, the operand was found by TAG-information in the MC7+ to DebugIdent converter
                    // lsUserStatusFld.OperandParamInfo != null means, it is a parameter operand
                    // (statement.OpdRange == Siemens.Simatic.Lang.IdentManager.DOLExternal.Ident.OperandRange.Undef) means, the operand was not determined.
                    operand = null;
                    // Parameter operands try the RefId first and then the parameter's reference
                    // address; plain operands try the RefId first and then the statement's operand
                    // range, width, byte and bit.
                    if (lookAtStatusFld.OperandParamInfo != null)
                    {
                        // A RefId of zero means no ident was recorded, so the lookup goes straight
                        // to the address fallback.
                        if (lookAtStatusFld.RefId != 0)
                        {
                            operand = this.GetDebugIdentFromRefId(lookAtStatusFld.RefId) as IOperand;
                        }

                        if (operand == null)
                        {
                            // An undefined range means the operand cannot be located, so no data
                            // address is built.
                            if (lookAtStatusFld.OperandParamInfo.ParamRefAddress.Range == OperandRange.Undef)
                            {
                                dataAddress = null;
                                break;
                            }

                            // The operand type comes from the parameter information, unlike the
                            // statement fallback below, which passes Undef.
                            operand = this.FindOperand(
                                lookAtStatusFld.OperandParamInfo.ParamRefAddress.Range,
                                lookAtStatusFld.OperandParamInfo.ParamRefAddress.Width,
                                lookAtStatusFld.OperandParamInfo.GetOperandType(),
                                lookAtStatusFld.OperandParamInfo.ParamRefAddress.Byte,
                                lookAtStatusFld.OperandParamInfo.ParamRefAddress.Bit);
                        }
                    }
                    else
                    {
                        if (lookAtStatusFld.RefId != 0)
                        {
                            operand = this.GetDebugIdentFromRefId(lookAtStatusFld.RefId) as IOperand;
                        }

                        if (operand == null)
                        {
                            if (statement.OpdRange == OperandRange.Undef)
                            {
                                dataAddress = null;
                                break;
                            }

                            // The statement carries no type, so Undef is passed; byte and bit
                            // numbers are narrowed to ushort.
                            operand = this.FindOperand(
                                statement.OpdRange,
                                statement.OpdWidth,
                                TypeClass.Undef,
                                (ushort)statement.ByteNumber,
                                (ushort)statement.BitNumber);
                        }
                    }

                    // FindOperand may find nothing, and then the result is null.
                    if (operand == null)
                    {
                        break;
                    }

                    dataAddress = debugDevice.CreateDataAddress(operand);
                    break;

            }

            return dataAddress;
        }

        #endregion

        /// <summary>
        /// Returns the SAC for a specific element
        /// </summary>
        /// <param name="diElement">debug information collection element provider</param>
        /// <returns>SAC or -1 if valid SAC does not exist</returns> 
        protected override long GetSAC(IDebugInformationCollectionKeyProvider diElement)
        {
            // -1 is returned for a null or non-classic element, a missing status point, or a
            // negative SAC; otherwise the status point's SAC.
            long sac = -1;
            if (diElement != null && diElement is DebugInformationFLDClassicV12_0)
            {
                DebugInformationFLDClassicV12_0.LookAtPoint lookAtStatus = null;
                lookAtStatus = (diElement as DebugInformationFLDClassicV12_0).GetLookAtPointStatus();

                if (lookAtStatus != null && lookAtStatus.SAC >= 0)
                {
                    sac = lookAtStatus.SAC;
                }
            }
            return sac;
        }

        /// <summary>
        /// Returns the SAC for a specific element in case of a CallPathTrigger
        /// </summary>
        /// <param name="diElement">debug information collection element provider</param>
        /// <returns>SAC or -1 if valid SAC does not exist</returns> 
        protected override long GetSACForCallPathTrigger(IDebugInformationCollectionKeyProvider diElement)
        {
            // Same rules as GetSAC, but read from the call-path trigger look-at point instead of
            // the status point.
            long sac = -1;
            if (diElement != null && diElement is DebugInformationFLDClassicV12_0)
            {
                DebugInformationFLDClassicV12_0.LookAtPoint lookAtCallPathTriggerFld = null;
                lookAtCallPathTriggerFld = (diElement as DebugInformationFLDClassicV12_0).GetLookAtPointCallPathTrigger();

                if (lookAtCallPathTriggerFld != null && lookAtCallPathTriggerFld.SAC >= 0)
                {
                    sac = lookAtCallPathTriggerFld.SAC;
                }
            }
            return sac;
        }


        protected override AppendJobResult AppendJobForUIdMeaningConversion(IDebugWatchJob watchJob,
            DebugInformationNetV12_0 recalculationNet,
            List<IDebugValueRecalculateableV12_0> debugValueList,
            UIdMeaning meaning,
            int uid,
            int position,
            ref IDebugValueRecalculateableV12_0 statusValue)
        {
            // The classic target offers no meaning conversion, so every request fails permanently
            // and statusValue is left unchanged.
            return AppendJobResult.PermanentFailure;
        }

        protected override IDebugValueRecalculateableV12_0 GetOrCreateDebugValueStatus(IDebugJob job,
            DebugInformationNetV12_0 recalculationNet,
            UIdMeaning meaning,
            int uid,
            Dictionary<IDebugInformationFLDDebugValueKey, IDebugValueRecalculateableV12_0> debugDebugValueList)
        {
            // Lookup order: the Status key first; if missing, the InParameter or OutParameter key
            // for those meanings; otherwise a new value is created. For example, a dictionary
            // holding only an InParameter value returns that value for InParameter without adding
            // anything, while meaning OutParameter on the same dictionary adds a new OutParameter
            // value.
            IDebugValueRecalculateableV12_0 statusValue = null;

            // An empty dictionary skips the lookup and goes straight to creation; the dictionary
            // must not be null, because the new value is added to it.
            if (debugDebugValueList == null
                || debugDebugValueList.Count <= 0
                || !debugDebugValueList.TryGetValue(DebugInformationFLDClassicV12_0.GetLookAtKey(DebugInformationFLDClassicV12_0.LookAtKeyEnum.Status), out statusValue))
            {
                if (meaning == UIdMeaning.InParameter)
                {
                    if (debugDebugValueList == null
                        || debugDebugValueList.Count <= 0
                        || !debugDebugValueList.TryGetValue(DebugInformationFLDClassicV12_0.GetLookAtKey(DebugInformationFLDClassicV12_0.LookAtKeyEnum.InParameter), out statusValue))
                    {
                        // New fallback values have no status target, ValidIfNoOR false and an
                        // Undef type, and get a fresh device value; storing them lets the next
                        // call find them.
                        statusValue = this.GetNewDebugValue(uid, job, false, DebugInformationSTLClassicV12_0StatusTarget.None, TypeClass.Undef);
                        statusValue.AggregatedDebugValue = job.Device.CreateDebugValue();

                        debugDebugValueList.Add(DebugInformationFLDClassicV12_0.GetLookAtKey(DebugInformationFLDClassicV12_0.LookAtKeyEnum.InParameter), statusValue );
                    }
                }
                else if (meaning == UIdMeaning.OutParameter)
                {
                    if (debugDebugValueList == null
                        || debugDebugValueList.Count <= 0
                        || !debugDebugValueList.TryGetValue(DebugInformationFLDClassicV12_0.GetLookAtKey(DebugInformationFLDClassicV12_0.LookAtKeyEnum.OutParameter), out statusValue))
                    {
                        statusValue = this.GetNewDebugValue(uid, job, false, DebugInformationSTLClassicV12_0StatusTarget.None, TypeClass.Undef); 
                        statusValue.AggregatedDebugValue = job.Device.CreateDebugValue();

                        debugDebugValueList.Add(DebugInformationFLDClassicV12_0.GetLookAtKey(DebugInformationFLDClassicV12_0.LookAtKeyEnum.OutParameter), statusValue);
                    }
                }
                else
                {
                    // Any meaning other than in/out parameter falls back to a new value under the
                    // Status key, so a later call finds it in the first lookup.
                    statusValue = this.GetNewDebugValue(uid, job, false, DebugInformationSTLClassicV12_0StatusTarget.None, TypeClass.Undef);
                    statusValue.AggregatedDebugValue = job.Device.CreateDebugValue();

                    debugDebugValueList.Add(DebugInformationFLDClassicV12_0.GetLookAtKey(DebugInformationFLDClassicV12_0.LookAtKeyEnum.Status), statusValue);
                }
            }

            return statusValue;
        }

        /// <summary>
        /// Adjust the type of the status debug value, if one has been set.
        /// </summary>
        /// <param name="recalcReference">Debug reference</param>
        /// <param name="debugValueStatus">Status debug value</param>
        protected override void AdjustTypeOfStatusDebugValue(DebugInformationReferenceV12_0 recalcReference, IDebugValueRecalculateableV12_0 debugValueStatus)
        {
            // SWPRC-5058 (iCoDe-Fix) MEMRW STW-NR: 1814095
            // It was not possible to write a value to memory via Watch table as instruction MOVE has format VAR_INOUT (any<nombit>). If you enter "A" in the displayed string field of the signal module, then default string length 4 is set as format imprint for MW 100 - 106 and produces length error.
            // I.e. Apply pointer type instead of any to enable applying user entered decimal values

            TypeClass tc = TypeClass.Undef;
            // The type class comes first from the status point's operand type, through
            // OperandSoftwareTypeV12_0.
            if (recalcReference.FldDIElementClassic != null)
            {
                DebugInformationFLDClassicV12_0.LookAtPoint lookAtPointStatusClassic = recalcReference.FldDIElementClassic.GetLookAtPointStatus();
                if (lookAtPointStatusClassic != null)
                {
                    if (lookAtPointStatusClassic.OperandType != DebugInformationOperandTypeV12_0.Undef)
                    {
                        DebugInformationOperandTypeV12_0 temp = lookAtPointStatusClassic.OperandType;
                        OperandSoftwareTypeV12_0 softwareType;
                        softwareType = new OperandSoftwareTypeV12_0();
                        softwareType.Type = temp;
                        tc = softwareType.GetOperandSoftwareType().TypeClass;
                    }

                }
            }

            // Without a typed status point, the reference's operand type is used unless it is
            // Undef or TcNull; otherwise the recalculation wire's type; if neither is there, Undef
            // remains.
            if (tc == TypeClass.Undef)
            {
                TypeClass tmpTypeClass = TypeClass.Undef;
                if (recalcReference.Operand != null && recalcReference.Operand.Type.TypeClass != TypeClass.Undef && recalcReference.Operand.Type.TypeClass != TypeClass.TcNull)
                {
                    // Bool, word, dword
                    tmpTypeClass = recalcReference.Operand.Type.TypeClass;
                }
                else
                {
                    if (recalcReference.RecalculationWire != null)
                    {
                        tmpTypeClass = GetTypeForWire(recalcReference.RecalculationWire);
                    }
                }
                tc = tmpTypeClass;
            }

            // Multi-array values only take a format from the status point's parameter type and
            // return here; their data types are never changed.
            if (debugValueStatus is DebugValueMultipleByteArrays)
            {
                if (recalcReference.FldDIElementClassic != null)
                {
                    DebugInformationFLDClassicV12_0.LookAtPoint lookAtPointStatusClassic = recalcReference.FldDIElementClassic.GetLookAtPointStatus();
                    if (lookAtPointStatusClassic != null && lookAtPointStatusClassic.OperandParamInfo != null)
                    {
                        switch (lookAtPointStatusClassic.OperandParamInfo.Type)
                        {
                            case DebugInformationOperandTypeV12_0.Pointer:
                                {
                                    (debugValueStatus as DebugValueForRecalculation).SetFormat(Format.Hex, Format.Hex);
                                }
                                break;

                            case DebugInformationOperandTypeV12_0.Any:
                                {
                                    (debugValueStatus as DebugValueForRecalculation).SetFormat(Format.Any, Format.Any);
                                }
                                break;

                            default:
                                {
                                }
                                break;
                        }

                    }
                }
                return;
            }

            // If there is an OperandSoftwareTypeV12_0, this is the CPU version, which
            // supports the real data type for RTOs. If there is no OperandSoftwareTypeV12_0,
            // we have an old RTO without a type reference and we cast it to an INT.
            // But, this should be done in the case of an undefined data type as well.
            IDebugDataAddress dataAddress = null;
            // Reached only for values that are not multi-array; a null value stops here before any
            // data address is touched.
            if (debugValueStatus == null)
            {
                return;
            }

            // The aggregated device value's data address is preferred over the value's own one
            // when an aggregated value exists.
            if (debugValueStatus.AggregatedDebugValue != null)
            {
                dataAddress = debugValueStatus.AggregatedDebugValue.DataAddress;
            }
            else
            {
                dataAddress = debugValueStatus.DataAddress;
            }

            // Timer and counter classes keep the existing data type and format; any other class,
            // Undef included, overwrites the data type and resets the format to Undef. For
            // example, tc Word sets the data address and aggregated value to Word with format
            // Undef.
            if (tc != TypeClass.TimerDword && tc != TypeClass.CounterWord)
            {
                dataAddress.DataType = tc;
                dataAddress.DefaultFormat = Format.Undef;
                if (debugValueStatus != null && debugValueStatus.AggregatedDebugValue != null)
                {
                    debugValueStatus.AggregatedDebugValue.DataType = tc;
                }
            }

            // The status value takes the data address's format after the possible reset, so both
            // report the same default format.
            debugValueStatus.DefaultFormat = dataAddress.DefaultFormat;

            // A storage operand then overrides the aggregated value's data type, with TimerDword
            // mapped to Timer and CounterWord to Counter; this runs after the step above, so for
            // such operands the aggregated type follows the operand rather than tc.
            ISimaticStorage local = recalcReference.Operand as ISimaticStorage;
            if (local != null && debugValueStatus.AggregatedDebugValue != null)
            {
                TypeClass localTypeClass = local.Type.TypeClass;
                if (localTypeClass == TypeClass.TimerDword)
                {
                    localTypeClass = TypeClass.Timer;
                }
                else if (localTypeClass == TypeClass.CounterWord)
                {
                    localTypeClass = TypeClass.Counter;
                }

                debugValueStatus.AggregatedDebugValue.DataType = localTypeClass;
            }
        }

        /// <summary>
        /// Get access to a debug unit supplier service.
        /// </summary>
        /// <param name="serviceType">Type of service</param>
        /// <returns>Instance of service or null</returns>
        public override object GetService(Type serviceType)
        {
            // The base services take priority; this instance is only returned for the
            // reverse-lookup interface when the base has no service for it.
            object serviceImpl = base.GetService(serviceType);

            if (serviceImpl == null && serviceType == typeof(IDebugUnitSupplierForReverseLookupClassicTargetV12_0))
            {
                serviceImpl = this;
            }

            return serviceImpl;
        }
    }
}
