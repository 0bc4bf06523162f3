/*
 * Wraps an IComponent and answers its members by forwarding each call to the wrapped instance.
 * There are two exceptions. The five geo-address properties read ComponentInfo.GeoAddress instead
 * of the wrapped object's own properties, and IsIEPBLinkMaster returns false without asking it.
 * The wrapper keeps no state beyond the reference given to the constructor and caches nothing, so
 * each forwarded answer comes fresh from the wrapped component. The module, master and container
 * wrappers derive from it and forward their own interface members the same way.
 */
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using System;
using System.Collections.Generic;
using System.Diagnostics;


namespace Siemens.Welrator.RSE.Logic.Adapter.ThreadSave
{
    public class SynchronizedComponent: IComponent
    {
        /// <summary>
        /// Target of every forwarded call; it is set once in the constructor and never replaced. No
        /// null check is made, so a null argument only shows up as a NullReferenceException on
        /// first member access.
        /// </summary>
        private IComponent m_Component;

        public SynchronizedComponent(IComponent component)
        {
            m_Component = component;
        }



        [DebuggerStepThrough]
        public bool LessThan(IComponent component)
        {
            return m_Component.LessThan(component);
        }
        /// <summary>
        /// Virtual so derived wrappers can replace it. It does not call the wrapped component's
        /// SubsystemId but reads ComponentInfo.GeoAddress.SubSystemId, so an override of
        /// SubsystemId in the wrapped type is not seen through this wrapper.
        /// </summary>
        public virtual uint SubsystemId
        {

            [DebuggerStepThrough]
            get
            {
                return m_Component.ComponentInfo.GeoAddress.SubSystemId;
            }

        }
        /// <summary>
        /// Like SubsystemId, this reads the geo address from ComponentInfo rather than the wrapped
        /// component's StationId property.
        /// </summary>
        public virtual uint StationId
        {

            [DebuggerStepThrough]
            get
            {
                return m_Component.ComponentInfo.GeoAddress.StationId;
            }

        }
        /// <summary>
        /// Reads the rack from ComponentInfo.GeoAddress, not from the wrapped component's RackId.
        /// </summary>
        public virtual uint RackId
        {

            [DebuggerStepThrough]
            get
            {
                return m_Component.ComponentInfo.GeoAddress.RackId;
            }


        }
        /// <summary>
        /// Reads the slot from ComponentInfo.GeoAddress, not from the wrapped component's SlotId.
        /// </summary>
        public virtual uint SlotId
        {

            [DebuggerStepThrough]
            get
            {

                return m_Component.ComponentInfo.GeoAddress.SlotId;
            }

        }

        /// <summary>
        /// Reads ComponentInfo.GeoAddress.SubSlotId, so a wrapped type that overrides SubSlotId
        /// (ASiCPMaster returns 0) can answer differently through this wrapper.
        /// </summary>
        public virtual uint SubSlotId
        {

            [DebuggerStepThrough]
            get
            {

                return m_Component.ComponentInfo.GeoAddress.SubSlotId;
            }

        }

        /// <summary>
        /// Returns the wrapped component's node info object itself, the same source the geo-address
        /// properties above read from.
        /// </summary>
        public INodeBaseInfo ComponentInfo
        {

            [DebuggerStepThrough]
            get
            {

                return m_Component.ComponentInfo;
            }

        }

        /// <summary>
        /// Both accessors pass through. A pointer set on the wrapper is stored on the wrapped
        /// component and is visible to any other holder of that component.
        /// </summary>
        public IntPtr AssociatedObjectPtr
        { 
            [DebuggerStepThrough]
            get
            { 
                return m_Component.AssociatedObjectPtr;
            }
            [DebuggerStepThrough]
            set 
            { 
                m_Component.AssociatedObjectPtr = value;
            }
        }

        public int DnnId
        {
            [DebuggerStepThrough]
            get 
            { 
                return m_Component.DnnId;
            }
        }

        public CLinkInfos ClassicLinkInterfaces
        {
            [DebuggerStepThrough]
            get 
            { 
                return m_Component.ClassicLinkInterfaces;
            }
        }

        [DebuggerStepThrough]
        public string GetShortName()
        {
            return m_Component.GetShortName();
        }
        [DebuggerStepThrough]
        public string GetName()
        {
            return m_Component.GetName();
        }
        [DebuggerStepThrough]
        public string GetMlfb()
        {
            return m_Component.GetMlfb();
        }



        /// <summary>
        /// Forwarded unchanged; the wrapper keeps no copy of the block number or offset.
        /// </summary>
        [DebuggerStepThrough]
        public void SetTmsDataBlockOffset(long BlockNr, long BlockOffset)
        {
            m_Component.SetTmsDataBlockOffset(BlockNr, BlockOffset);
        }
        [DebuggerStepThrough]
        public ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            return m_Component.GetAddressInfo();
        }
        [DebuggerStepThrough]
        public int GetProfibusAddress()
        {
            return m_Component.GetProfibusAddress();
        }

        [DebuggerStepThrough]
        public int GetNormalTextListId()
        {
            return m_Component.GetNormalTextListId();
        }
        [DebuggerStepThrough]
        public int GetAdditonalTextListId()
        {
            return m_Component.GetAdditonalTextListId();
        }
        [DebuggerStepThrough]
        public string GetAdditonalTextListName()
        {
            return m_Component.GetAdditonalTextListName();
        }
        [DebuggerStepThrough]
        public bool ASiMasterSupportDS1()
        {
            return m_Component.ASiMasterSupportDS1();
        }

        [DebuggerStepThrough]
        public bool ASiMasterSupportTunnelDiag()
        {
            return m_Component.ASiMasterSupportTunnelDiag();
        }

        [DebuggerStepThrough]
        public HierarchyLevel GetHierarchy()
        {
            return m_Component.GetHierarchy();
        }

        [DebuggerStepThrough]
        public Peripherie GetPeripherie()
        {
            return m_Component.GetPeripherie();
        }

        [DebuggerStepThrough]
        public int GetBgtId()
        {
            return m_Component.GetBgtId();
        }

        /// <summary>
        /// The redundant flag is passed straight through and not interpreted here;
        /// GetConnectedIoSystemId below does the same.
        /// </summary>
        [DebuggerStepThrough]
        public int GetSystemId(bool redundant)
        {
            return m_Component.GetSystemId(redundant);
        }

        [DebuggerStepThrough]
        public int GetConnectedIoSystemId(bool redundant)
        {
            return m_Component.GetConnectedIoSystemId(redundant);
        }

        [DebuggerStepThrough]
        public bool SupportsDiagnostic()
        {
            return m_Component.SupportsDiagnostic();
        }

        [DebuggerStepThrough]
        public bool SupportsDiagnostic(DiagnosticAttributesClassics diagnosticAttributesClassics)
        {
            return m_Component.SupportsDiagnostic(diagnosticAttributesClassics);
        }

        [DebuggerStepThrough]
        public bool SupportsDiagnosticsInCurrentConfiguration()
        {
            return m_Component.SupportsDiagnosticsInCurrentConfiguration();
        }

        /// <summary>
        /// Returns the wrapped component's list as it is. The sub-components in it are not wrapped,
        /// unlike the modules that SynchronizedModuleContainer wraps.
        /// </summary>
        [DebuggerStepThrough]
        public IList<IComponent> GetSubComponents()
        {
            return m_Component.GetSubComponents();
        }

        [DebuggerStepThrough]
        public bool IsValidSubComponent(INodeBaseInfo componentInfo)
        {
            return m_Component.IsValidSubComponent(componentInfo);
        }

        /// <summary>
        /// The alarm object is created by the wrapped component; the wrapper keeps no record of
        /// registered alarms.
        /// </summary>
        [DebuggerStepThrough]
        public IStlCodeGenAlarm RegisterAlarm(MessageBandType messageBandType)
        {
            return m_Component.RegisterAlarm(messageBandType);
        }

        [DebuggerStepThrough]
        public bool IsGSDML()
        {
            return m_Component.IsGSDML();
        }

        /// <summary>
        /// Does not forward, unlike the other members: it returns false whatever the wrapped
        /// component would say. It is virtual so a derived wrapper can answer otherwise.
        /// </summary>
        [DebuggerStepThrough]
        public virtual bool IsIEPBLinkMaster()
        {
            return false;
        }

        /// <summary>
        /// Virtual so a derived wrapper may replace it; by default it forwards.
        /// </summary>
        [DebuggerStepThrough]
        public virtual bool IsSDiagPNIOChannelErrorsFlat()
        {
            return m_Component.IsSDiagPNIOChannelErrorsFlat();
        }

        [DebuggerStepThrough]
        public bool IsPNIOModulHeraGsdmlWith1WBaseValueOnly()
        {
            return m_Component.IsPNIOModulHeraGsdmlWith1WBaseValueOnly();
        }

        [DebuggerStepThrough]
        public string GetLineData()
        {
            return m_Component.GetLineData();
        }
    }
}
