using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp.Aspect;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp
{
    /// <summary>
    /// The openness property adapters of an MRP instance (one ring of an interface with multiple MRP): its name and
    /// number (read-only), and its media redundancy role and diagnostic interrupts under the names the interface's own
    /// MRP properties have (<see cref="PNInterface.PnMrp.MrpIFEomPropertyAdapterFactory"/>). Their values come from the
    /// instance's business logic aspects. As at the interface, role and diagnostic interrupts are not offered while the
    /// ring runs alternative redundancy, and diagnostic interrupts only where the instance has a role and a ring port
    /// that can diagnose its link state.
    /// </summary>
    internal class MrpInstanceEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
    {
        private const string s_Name = "Name";
        private const string s_Number = "Number";
        private const string s_MediaRedundancyRole = "MediaRedundancyRole";
        private const string s_MrpDiagnosticInterrupts = "MrpDiagnosticInterrupts";

        private const int s_PriorityName = 999;
        private const int s_PriorityNumber = 999;
        private const int s_PriorityMediaRedundancyRole = 3000;
        private const int s_PriorityMrpDiagnosticInterrupts = 3100;

        private readonly ICoreObject m_MrpInstance;

        private IMrpInstanceBLAspectContainer m_AspectContainer;

        public MrpInstanceEomPropertyAdapterFactory(ICoreObject mrpInstance)
        {
            m_MrpInstance = mrpInstance ?? throw new ArgumentNullException(nameof(mrpInstance));
        }

        private IMrpInstanceBLAspectContainer AspectContainer
        {
            get { return m_AspectContainer ?? (m_AspectContainer = new MrpInstanceBLAspectContainer(m_MrpInstance)); }
        }

        private IConfigBase MrpInstance => m_MrpInstance.GetConfigObject();

        public override IList<string> GetAllPropertyAdapterNames()
        {
            var names = new List<string> { s_Name, s_Number };
            if (!AspectContainer.AlternativeRedundancy())
            {
                names.Add(s_MediaRedundancyRole);
                if (AspectContainer.DiagnosticInterruptsAvailable())
                {
                    names.Add(s_MrpDiagnosticInterrupts);
                }
            }
            return names;
        }

        /// <summary>All four names, whatever the instance's current configuration.</summary>
        public override IList<string> GetAllPropertyAdapterNamesForPriority()
        {
            return new List<string> { s_Name, s_Number, s_MediaRedundancyRole, s_MrpDiagnosticInterrupts };
        }

        /// <summary>The property adapter of the name; null for a name the factory does not know.</summary>
        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            switch (name)
            {
                case s_Name:
                    return CreatePropertyAdapter(this, MrpInstance, name, typeof(string),
                        AspectContainer.MrpInstanceNameBLAspect.GetHandler, (SetPropertyCallback)null, true, s_PriorityName);
                case s_Number:
                    return CreatePropertyAdapter(this, MrpInstance, name, typeof(int),
                        AspectContainer.MrpInstanceNumberBLAspect.GetHandler, (SetPropertyCallback)null, true, s_PriorityNumber);
                case s_MediaRedundancyRole:
                    return CreateEnumPropertyAdapter(this, MrpInstance, name, typeof(int), "Siemens.Engineering.HW.MediaRedundancyRole",
                        AspectContainer.MrpInstanceRoleBLAspect.GetHandler, AspectContainer.MrpInstanceRoleBLAspect.SetHandler, false,
                        s_PriorityMediaRedundancyRole);
                case s_MrpDiagnosticInterrupts:
                    return CreatePropertyAdapter(this, MrpInstance, name, typeof(bool),
                        AspectContainer.MrpInstanceDiagnosticInterruptsBLAspect.GetHandler, AspectContainer.MrpInstanceDiagnosticInterruptsBLAspect.SetHandler,
                        false, s_PriorityMrpDiagnosticInterrupts);
                default:
                    return null;
            }
        }
    }
}
