/*
 * Runs the RSE generation step of a compile for a device and its CPU. Init keeps the compile
 * parameters only for device objects, and Compile resolves the CPU from the device and builds
 * instance data. TryCompile decides whether a build is needed, and RseCompile sets up feedback
 * logging and progress. CompileInternal then generates or deletes the RSE data depending on the
 * CPU subtype and the EnableRse setting. Compile catches every exception and returns a
 * CompileReturnValue instead.
 */
using System;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Build.DOLExternal;

using Siemens.Welrator.Hwcn;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.GenericBlock;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Rse.Interfaces.Exceptions;

namespace Siemens.Welrator.Rse.Logic.Services
{
    public class CompileLogic : IDlc, ICompileLogic, ICompile
    {
        private IWorkingContext m_WorkingContext;

        private PreDetachResults m_CanUnload = PreDetachResults.OK;

        /// <summary>
        /// Fixed value of one million that CalculateTotalCompileSize reports for every id; it is
        /// never changed.
        /// </summary>
        private int m_TotalCompileTimeRse = 1000 * 1000;

        private ICompileData m_CompileData;

        private ICompileCommonData m_CompileCommonData;

        private IDomainServiceProcessState m_ProcessState;

        private IMessagePathFactory m_MessagePathFactory;

        public IMessagePathFactory MessagePathFactory
        {
            get
            {
                return m_MessagePathFactory;
            }
        }

        /// <summary>
        /// Set by Init; TryCompile reads its AdditionalCompileInfo argument.
        /// </summary>
        private ICommand m_Command;

        public IDomainServiceProcessState CompileProcessState
        {
            get
            {
                return m_ProcessState;
            }
        }

        /// <summary>
        /// Returns the fixed size whatever the id, which is why CanCalculateTotalCompileSize always
        /// answers true.
        /// </summary>
        public long CalculateTotalCompileSize(int id)
        {
            return m_TotalCompileTimeRse;
        }

        public bool CanCalculateTotalCompileSize(int id)
        {
            return true;
        }
      
        /// <summary>
        /// Returns NEEDED_AND_DONE without work when Init stored no compile data, for example
        /// because the compile base was not a device. It does the same when no process state was
        /// given or the business logic cannot be loaded. The business logic is loaded again on each
        /// call rather than in PostAttach.
        /// </summary>
        public CompileReturnValue Compile(int id)
        {
            try
            {
                if (null != m_CompileData && null != m_CompileData.CompileBase && null != CompileProcessState)
                {
                    IRSECoreObject cpuObject = null;
                    IRseBusinessLogic rseBL = 
                        m_WorkingContext.DlcManager.Load("Siemens.Simatic.Rse.Logic.Services.RseBusinessLogic") as IRseBusinessLogic;
                    if (rseBL != null)
                    {
                        IRseInstanceData instanceData =null;
                        CompileReturnValue compileResult;
                        // Failures while resolving the CPU or building instance data go to
                        // RseHelper.Assert and leave instanceData null. The finally block still
                        // calls TryCompile, which then returns NEEDED_AND_DONE.
                        try
                        {
                            cpuObject = GetCpuObjectFromDeviceObject(new RSECoreObject(m_CompileData.CompileBase));
                            instanceData = GetInstanceData(cpuObject, rseBL);
                        }
                        catch (NullReferenceException exceptionNRE)
                        {
                            RseHelper.Assert(false, "Exception during compile" + exceptionNRE.Message);
                            instanceData = null;
                        }
                        catch (RseException exceptionRSE)
                        {
                            RseHelper.Assert(false, "Exception during compile" + exceptionRSE.Message);
                            instanceData = null;
                        }
                        catch (ArgumentException exceptionAE)
                        {
                            RseHelper.Assert(false, "Exception during compile" + exceptionAE.Message);
                            instanceData = null;

                        }
                        catch (Exception exception)
                        {
                            RseHelper.Assert(false, "Exception during compile" + exception.Message);
                            instanceData = null;
                        }
                        finally
                        {
                            compileResult = TryCompile(instanceData, rseBL, cpuObject);
                        }
                        return compileResult;
                    }
                    else
                    {
                        return CompileReturnValue.NEEDED_AND_DONE;
                    }
                }
                else
                {
                    return CompileReturnValue.NEEDED_AND_DONE;
                }
            }
            catch (Exception ex)
            {
                RseHelper.Assert(false, "Exception during compile : " + ex.Message); 
            }
            return CompileReturnValue.NEEDED_AND_DONE;
        }

        private CompileReturnValue TryCompile(IRseInstanceData instanceData, IRseBusinessLogic rseBL, IRSECoreObject cpuObject)
        {
            // Null instance data, from a missing CPU or an earlier failure, counts as nothing to
            // do.
            if (instanceData == null)
            {
                return CompileReturnValue.NEEDED_AND_DONE;
            }


            // Only the exact string REBUILD_ALL skips the business logic's need-compile check. Any
            // other value, or one that is not a string, falls back to that check. For example,
            // with REBUILD_ALL the check is bypassed and RseCompile always runs.
            if ((this.m_Command.Arguments["AdditionalCompileInfo"] as string != "REBUILD_ALL") && !rseBL.CheckForNeedCompile((ICoreObject)cpuObject.TheObject, instanceData))
            {
                instanceData.Dispose();
                return CompileReturnValue.NEEDED_AND_DONE;
            }
            CompileReturnValue
                rseCompile = RseCompile(instanceData, rseBL);
            instanceData.Dispose();
            return rseCompile;
            
            
        }

        /// <summary>
        /// Returns NEEDED_AND_DONE when the compile base, the process state or the business logic
        /// is missing, and NEEDED_AND_FAILED for null instance data. Otherwise it creates a
        /// feedback log for the CPU and a progress wrapper reporting through this object, then runs
        /// CompileInternal. Any exception becomes a MsgRseGenerationFailed log entry, ended
        /// progress feedback and NEEDED_AND_FAILED.
        /// </summary>
        private CompileReturnValue RseCompile(IRseInstanceData instanceData, IRseBusinessLogic rseBL)
        {
            try
            {
                if (null != m_CompileData.CompileBase && null != m_ProcessState)
                {
                    if (rseBL != null)
                    {
                        if (instanceData == null)
                        {
                            return CompileReturnValue.NEEDED_AND_FAILED;
                        }

                        IFeedbackLog compileOutputLog = new Siemens.Welrator.RSE.Logic.BusinessLogic.FeedbackLog.RseFeedbackLog(
                            instanceData.CpuCoreObject,
                            this.MessagePathFactory);
                        IProgressWrapper progressWrapper = new ProgressWrapper(compileOutputLog, this);
                        CompileReturnValue returnValue;
                        try
                        {
                            returnValue = CompileInternal(instanceData.CpuCoreObject, instanceData, rseBL, progressWrapper, compileOutputLog);
                        }
                        catch (NullReferenceException exceptionNRE)
                        {
                            compileOutputLog.LogGoto("MsgRseGenerationFailed", RseSection.None, "");
                            progressWrapper.EndProgressFeedback(false,false);
                            RseHelper.Assert(false, "Exception during compile" + exceptionNRE.Message);
                            returnValue = CompileReturnValue.NEEDED_AND_FAILED;
                        }
                        catch (RseException exceptionRSE)
                        {
                            compileOutputLog.LogGoto("MsgRseGenerationFailed", RseSection.None, "");
                            progressWrapper.EndProgressFeedback(false,false);
                            RseHelper.Assert(false, "Exception during compile" + exceptionRSE.Message);
                            returnValue = CompileReturnValue.NEEDED_AND_FAILED;
                        }
                        catch (ArgumentException exceptionAE)
                        {
                            compileOutputLog.LogGoto("MsgRseGenerationFailed", RseSection.None, "");
                            progressWrapper.EndProgressFeedback(false,false);
                            RseHelper.Assert(false, "Exception during compile" + exceptionAE.Message);
                            returnValue = CompileReturnValue.NEEDED_AND_FAILED;

                        }
                        catch (Exception exception)
                        {
                            compileOutputLog.LogGoto("MsgRseGenerationFailed", RseSection.None, "");
                            progressWrapper.EndProgressFeedback(false,false);
                            RseHelper.Assert(false, "Exception during compile" + exception.Message);
                            returnValue = CompileReturnValue.NEEDED_AND_FAILED;
                        }
                        finally
                        {
                            // The empty using block disposes the feedback log if it implements
                            // IDisposable, on both the success and the failure paths.
                            using (IDisposable compileOutputLogDisp = compileOutputLog as IDisposable)
                            {
                            }
                            compileOutputLog = null;
                        }
                        instanceData.Dispose();
                        return returnValue;
                    }
                }
                else
                {
                    return CompileReturnValue.NEEDED_AND_DONE;
                }
                return CompileReturnValue.NEEDED_AND_DONE;
            }
            catch (Exception ex)
            {
                RseHelper.Assert(false, "Exception during compile : " + ex.Message);
            }
            return CompileReturnValue.NEEDED_AND_DONE;
        }

        public void Dispose(int id)
        {
        }

        /// <summary>
        /// Throws for a missing process state, command, compile data or compile base. It stores the
        /// parameters only when the compile base is a device object; for any other object the
        /// fields keep their previous values, which on a fresh instance leaves them null so Compile
        /// does nothing.
        /// </summary>
        public void Init(int id, ICommand command, IMessagePathFactory messagePathFactory, IDomainServiceProcessState domainServiceProcessState,
            ICompileData compileData, ICompileCommonData compileCommonData)
        {
            if (null == domainServiceProcessState)
            {
                throw new ArgumentNullException("domainServiceProcessState");
            }
            if (null == command)
            {
                throw new ArgumentNullException("command");
            }
            if (null == compileData)
            {
                throw new ArgumentNullException("compileData");
            }
            if (null == compileData.CompileBase)
            {
                throw new ArgumentException("compileData.CompileBase is null!", "compileData");
            }

            if (compileData.CompileBase.IsTypeOf(typeof(Siemens.Automation.DomainModel.DeviceData)))
            {
                m_ProcessState = domainServiceProcessState;
                m_CompileData = compileData;
                m_CompileCommonData = compileCommonData;
                m_MessagePathFactory = messagePathFactory;
                m_Command = command;
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison of the subtype with a single string; throws for a null
        /// object.
        /// </summary>
        public static bool IsS71200G2CPU(IRSECoreObject plcCoreObject)
        {
            if (null == plcCoreObject)
            {
                throw new ArgumentNullException("plcCoreObject");
            }
            bool isS71200G2CPU = false;
            if (plcCoreObject.Subtype == "S71200G2.CPU")
            {
                isS71200G2CPU = true;
            }
            return isS71200G2CPU;

        }
        /// <summary>
        /// True for either of two exact subtype strings; any other subtype, including one differing
        /// only in case, gives false.
        /// </summary>
        public static bool IsS71500CPU(IRSECoreObject plcCoreObject)
        {
            if (null == plcCoreObject)
            {
                throw new ArgumentNullException("plcCoreObject");
            }
            bool isS71500CPU = false;
            string cpuSubType = plcCoreObject.Subtype;
            if (cpuSubType == "S71500.CPU" ||
                cpuSubType == "PC.CPU.WinAC1500")
            {
                isS71500CPU = true;
            }
            return isS71500CPU;
        }

        /// <summary>
        /// CPUs matched by IsS71500CPU are always generated, whatever the EnableRse setting, and
        /// get no load-type registration. Other CPUs are generated, with load types registered on
        /// success, when EnableRse is on, and have their RSE data deleted when it is off.
        /// </summary>
        private CompileReturnValue CompileInternal(IRSECoreObject plcCoreObject,
            IRseInstanceData instanceData,
            IRseBusinessLogic rseBL,
            IProgressWrapper progressWrapper,
            IFeedbackLog compileOutputLog)
        {
            CompileReturnValue ret = CompileReturnValue.NEEDED_AND_FAILED;
            if (instanceData != null)
            {
                bool generationResult = false;

                if (IsS71500CPU(plcCoreObject))
                {
                    generationResult = rseBL.Generate(
                        plcCoreObject,
                        instanceData,
                        progressWrapper,
                        compileOutputLog, out ret);
                }
                else if (instanceData.SettingsProxy.EnableRse)
                {
                    generationResult = rseBL.Generate(
                        plcCoreObject,
                        instanceData,
                        progressWrapper,
                        compileOutputLog, out ret);
                    if (generationResult)
                    {
                        this.RegisterLoadTypes(plcCoreObject);
                    }
                }
                else
                {
                    generationResult = rseBL.Delete(
                        plcCoreObject,
                        instanceData,
                        progressWrapper,
                        compileOutputLog);
                }

                // On success the result is forced to NEEDED_AND_DONE, whatever Generate wrote to
                // ret, and the current UTC time is stored as the last generation time. On failure
                // ret keeps the value from Generate, or NEEDED_AND_FAILED after Delete.
                if (generationResult)
                {
                    ret = CompileReturnValue.NEEDED_AND_DONE;
                    instanceData.SettingsProxy.TimeStampOfLastGeneration = DateTime.UtcNow;
                }
                instanceData.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// Loads the compile load type service by name with the extra true argument and lets the
        /// CPU object register its load types with it.
        /// </summary>
        internal void RegisterLoadTypes(IRSECoreObject plcCoreObject)
        {
            ICompileLoadTypeService compileLoadTypes =
                m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.CompileLoadTypeService", true) as ICompileLoadTypeService;
            plcCoreObject.RegisterLoadTypes(compileLoadTypes);
        }

        /// <summary>
        /// Returns null for a null CPU, which TryCompile treats as nothing to compile.
        /// </summary>
        private IRseInstanceData GetInstanceData(IRSECoreObject cpuObject, IServiceProvider rseBl)
        {
            if (cpuObject != null)
            {
                return new RseInstanceData(GetRseIecplFacade(rseBl),
                    cpuObject, new ObjectFrameAccessorService(), rseBl, true);
            }
            return null;
        }


        /// <summary>
        /// Same rule as in the load service: a facade exists only when the provider is the concrete
        /// RseBusinessLogic class, otherwise null.
        /// </summary>
        internal static IRSEIecplFacade GetRseIecplFacade(IServiceProvider serviceProvider)
        {
            IRSEIecplFacade rseIecplFacade = null;
            RseBusinessLogic rseBL = serviceProvider as RseBusinessLogic;
            if (rseBL != null)
            {
                rseIecplFacade = new Siemens.Welrator.RSE.Logic.BusinessLogic.RseIecplFacade(rseBL.WorkingContext);
            }
            return rseIecplFacade;
        }


        /// <summary>
        /// A null device gives a null CPU instead of an exception.
        /// </summary>
        private IRSECoreObject GetCpuObjectFromDeviceObject(IRSECoreObject device)
        {
            IRSECoreObject cpuObject = null;
            if (device != null)
            {
                cpuObject = device.GetCpuObjectFromDeviceObject();
            }
            return cpuObject;
        }


        #region IDlc Members

        public IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        public string ClassName
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Only stores the context; PostAttach does nothing because Compile loads the business
        /// logic on each call.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;

            /// Nothing to do here.
            return true;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        /// <summary>
        /// The clone carries only the working context and must go through Init before Compile does
        /// anything.
        /// </summary>
        public IDlc Clone(IWorkingContext workingContext)
        {
            CompileLogic clone = new CompileLogic();
            clone.Attach(workingContext);
            return clone;
        }

        public PreDetachResults CanUnload
        {
            get
            {
                return m_CanUnload;
            }
        }

        public void Detach()
        {
        }
        #endregion

    }
}
