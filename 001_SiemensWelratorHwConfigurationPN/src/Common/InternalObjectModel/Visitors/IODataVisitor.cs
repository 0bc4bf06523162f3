/*
 * Walks a station's typed model tree as a visitor and accumulates PROFINET IO frame statistics in
 * one ParamObjectRefreshSlcInput: gross and net input and output frame lengths, a proxy count and
 * a submodule count. The station visits its modules. Modules that have runtime submodules count as
 * proxies and recurse, while modules without submodules and PN submodules add their own IO data
 * through Utility.AddFrameLengths. PN interfaces and diagnostic-address ports add only their
 * IOCS/IOPS lengths. The accumulator is never reset, so IODataLength reports the totals of every
 * Visit made on the instance.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Modules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Modules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Submodules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Station;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.InternalObjectModel.Visitors
{
    internal class IODataVisitor : ITypedObjectModelVisitor
    {
        /// <summary>
        /// Fallback used by GetIOCSIOPS when the device item's type has no PnIOCSLength or
        /// PnIOPSLength attribute.
        /// </summary>
        private const int s_IOCSIOPSLen = 1;

        /// <summary>
        /// Limit compared in GetIOData with the larger of a submodule's own net input and net
        /// output contribution.
        /// </summary>
        private int m_PNIoMaxDeviceSubmoduleDataLength;
        /// <summary>
        /// Shared accumulator that every Visit method writes into, created once in the constructor.
        /// </summary>
        private ParamObjectRefreshSlcInput m_ParamObjectRefreshSlcInput;
        // Store submodules whose total input or output data length exceeds PN-IO-Specification limit
#region Result from GetIODataLength of BasicFunctions package
        public IODataLength IODataLength
        {
            get
            {
                // Builds a new snapshot on each read, but it carries the visitor's own dictionary,
                // so visits made later also change the reported dictionary.
                return new IODataLength
                {
                    BruttoInput = this.m_ParamObjectRefreshSlcInput.InputGrossFrameLength,
                    NettoInput = m_ParamObjectRefreshSlcInput.InputNetFrameLength,
                    BruttoOutput = m_ParamObjectRefreshSlcInput.OutputGrossFrameLength,
                    NettoOutput = m_ParamObjectRefreshSlcInput.OutputNetFrameLength,
                    ProxyCount = m_ParamObjectRefreshSlcInput.ProxyCount,
                    SubmoduleCount = m_ParamObjectRefreshSlcInput.SubmoduleCount,
                    SubmodulesExceedingMaxSubmoduleDataLength = this.m_SubmodulesExceedingMaxSubmoduleDataLength
                };
            }
        }
        /// <summary>
        /// Keyed by object id, so an item measured twice keeps only its last length.
        /// </summary>
        private IDictionary<ObjectId, long> m_SubmodulesExceedingMaxSubmoduleDataLength = new Dictionary<ObjectId, long>();
#endregion
        public IODataVisitor(int pnIoMaxDeviceSubmoduleDataLength, IHwcnBasicsFacade facade)
        {
            // Whether a compile is currently running is read from the compile service and decides
            // how the accumulator is created.
            bool calculationIsInCompile = (facade.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.CompileService.CompileCommands") as ICompileCommandExtension).CompileIsRunning;
            this.m_ParamObjectRefreshSlcInput = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(calculationIsInCompile, facade);
            this.m_PNIoMaxDeviceSubmoduleDataLength = pnIoMaxDeviceSubmoduleDataLength;
            m_Facade = facade;
        }
        #region [*Interface Functions*]
        public void Visit(ITypedModelObjectStation station)
        {
            if(station == null)
            {
                throw new ArgumentNullException("station");
            }
            //Navigate down the child modules from station.
            foreach (ITypedModelObjectModule module in station.RuntimeModules)
            {
                module.Accept(this);
            }
        }

        public void Visit(ITypedModelObjectInterfaceContainer interfaceContainer)
        {
            if (interfaceContainer == null)
            {
                throw new ArgumentNullException("interfaceContainer");
            }
            // An interface container counts as one proxy however many submodules it holds; its IO
            // comes only from the children.
            m_ParamObjectRefreshSlcInput.ProxyCount++;

            //visit only children
            foreach (var childRuntimeSubModule in interfaceContainer.RuntimeSubmodules)
            {
                childRuntimeSubModule.Accept(this);
            }
        }

        public void Visit(ITypedModelObjectModule module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            // A module with runtime submodules is a proxy whose IO comes from its children. For
            // example, a module with three PN submodules adds 1 to ProxyCount and 3 to
            // SubmoduleCount through the children. A module without submodules is measured and
            // counted as one submodule itself.
            if (module.RuntimeSubmodules.Count() > 0)
            {
                m_ParamObjectRefreshSlcInput.ProxyCount++;
                foreach (var childRuntimeSubModule in module.RuntimeSubmodules)
                {
                    childRuntimeSubModule.Accept(this);
                }
            }
            else
            {
                // The cast to ITypedModelObjectBase gives access to the core id used to look up
                // the core object.
                GetIOData(((ITypedModelObjectBase)module).CoreID);
                m_ParamObjectRefreshSlcInput.SubmoduleCount++;
            }
        }

        public void Visit(ITypedModelObjectPNInterface pnInterface)
        {
            if (pnInterface == null)
            {
                throw new ArgumentNullException("pnInterface");
            }
            // visiting interface and ports only for diag address, there is no IO of the own items
            GetIODataDiagOnly(((ITypedModelObjectBase)pnInterface).CoreID);
            // The interface counts as a submodule even though it adds only IOCS/IOPS lengths, and
            // ports below it are then visited.
            m_ParamObjectRefreshSlcInput.SubmoduleCount++;

            foreach (var childSubmodule in pnInterface.SubSubmodules)
            {
                childSubmodule.Accept(this);
            }
        }

        public void Visit(ITypedModelObjectPNPort port)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }
            // A port contributes IOCS/IOPS only when Utility.IsDiagAddress accepts it, but it is
            // counted as a submodule in every case.
            if (Utility.IsDiagAddress(m_Facade.CurrentConfigCoreContext.CoreContext.LookupInstance(((ITypedModelObjectBase)port).CoreID), m_ParamObjectRefreshSlcInput))
            {
                // visiting interface and ports only for diag address, there is no IO of the own items
                GetIODataDiagOnly(((ITypedModelObjectBase)port).CoreID);
            }
            m_ParamObjectRefreshSlcInput.SubmoduleCount++;
        }

        public void Visit(ITypedModelObjectPNSubmodule submodule)
        {
            if (submodule == null)
            {
                throw new ArgumentNullException("submodule");
            }
            // The submodule is measured before its children, so each nested submodule adds and
            // counts separately.
            GetIOData(((ITypedModelObjectBase)submodule).CoreID);
            m_ParamObjectRefreshSlcInput.SubmoduleCount++;

            //Visit submodule's children, example - controller and rack attached to a rack controller.
            foreach (var childSubmodule in submodule.SubSubmodules)
            {
                childSubmodule.Accept(this);
            }
        }
        #endregion

        /// <summary>
        /// Gets one item's own net contribution by comparing the accumulated net lengths before and
        /// after AddFrameLengths. For example, input net rising from 40 to 72 and output from 0 to
        /// 16 gives 32 and 16, and 32 is then compared with the limit.
        /// </summary>
        private void GetIOData(ObjectId objectID)
        {
            var item = m_Facade.CurrentConfigCoreContext.CoreContext.LookupInstance(objectID);
            var ioCsIoPs = GetIOCSIOPS(item);

            var currentInputNetFrameLength = this.m_ParamObjectRefreshSlcInput.InputNetFrameLength;
            var currentOutputNetFrameLength = this.m_ParamObjectRefreshSlcInput.OutputNetFrameLength;

            Utility.AddFrameLengths(item, this.m_ParamObjectRefreshSlcInput, ioCsIoPs.Item1, ioCsIoPs.Item2);

            var inputNetFrameLength = this.m_ParamObjectRefreshSlcInput.InputNetFrameLength - currentInputNetFrameLength;
            var outputNetFrameLength = this.m_ParamObjectRefreshSlcInput.OutputNetFrameLength - currentOutputNetFrameLength;
            var submoduleDataLength = Math.Max(inputNetFrameLength, outputNetFrameLength);
            if (submoduleDataLength > this.m_PNIoMaxDeviceSubmoduleDataLength)
            {
                this.m_SubmodulesExceedingMaxSubmoduleDataLength[objectID] = submoduleDataLength;
            }
        }

        private void GetIODataDiagOnly(ObjectId objectID)
        {
            var item = m_Facade.CurrentConfigCoreContext.CoreContext.LookupInstance(objectID);
            var ioCsIoPs = GetIOCSIOPS(item);
            // With DiscardIOXS set, diagnostic-only items add nothing to the gross lengths.
            if (!m_ParamObjectRefreshSlcInput.DiscardIOXS)
            {
                // The IOPS length (Item2) is added to the input gross length and the IOCS length
                // (Item1) to the output gross length. Net lengths stay unchanged.
                m_ParamObjectRefreshSlcInput.InputGrossFrameLength += ioCsIoPs.Item2;
                m_ParamObjectRefreshSlcInput.OutputGrossFrameLength += ioCsIoPs.Item1;
            }
        }

        //defaults to 1 IOCS and 1 IOPS
        private Tuple<int, int> GetIOCSIOPS(ICoreObject deviceItem)
        {
            // Item1 holds the IOCS length and Item2 the IOPS length, each read from the item's
            // type attribute or defaulting to s_IOCSIOPSLen.
            return new Tuple<int, int>(AttributeUtilities.GetTypeAttribute<int>(m_ParamObjectRefreshSlcInput.HwcnBasicsFacade.HwcnMetaService, deviceItem, "PnIOCSLength", s_IOCSIOPSLen), 
                AttributeUtilities.GetTypeAttribute<int>(m_ParamObjectRefreshSlcInput.HwcnBasicsFacade.HwcnMetaService, deviceItem, "PnIOPSLength", s_IOCSIOPSLen));
        }

        /// <summary>
        /// Core context access used to look up core objects by id; it is assigned in the
        /// constructor.
        /// </summary>
        IHwcnBasicsFacade m_Facade;
    }
}
