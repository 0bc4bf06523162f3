/*
 * A DLC that creates OPC UA safety providers and manages the provider's links to its related
 * objects. On attach it registers IBaseModel, and every link method goes through BaseModel.
 * CreateProvider makes a SafetyOverOpcUaProvider core beside the CPU's failsafe info core and
 * wraps it via the failsafe object factory. Each relation has its own link name on
 * SafetyOverOpcUaProvider, and the check, set and remove methods for one relation all pass that
 * same name.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    class ServerModel : AbstractDlc, IServerModel
    {
        /// <summary>
        /// Private, so the class cannot be created with new from outside itself.
        /// </summary>
        private ServerModel()
        {
        }

        protected override void OnPostAttach()
        {
            // The type is registered by name in OnPostAttach. BaseModel resolves this interface
            // again on every access.
            Register<IBaseModel>("Siemens.Welrator.Safety.OpcUa.Base.BaseModel");
        }

        public IBaseModel BaseModel => Resolve<IBaseModel>();

        public IFOpcUaProvider CreateProvider(IFCpu fCpu)
        {
            // fCpu must not be null, and neither may its CpuModel; no check is made here.
            ICoreObject providerDataBlock = fCpu.CpuModel.FailsafeInfoCore;

            // The new core is created in the failsafe info core's context, and that core is also
            // passed as the second argument.
            ICoreObject providerCore = SafetyOverOpcUaProvider.CreateInstance(providerDataBlock.Context, providerDataBlock);

            // The caller gets the new core wrapped as IFOpcUaProvider, not the raw core.
            return FailsafeObjectFactory.Create<IFOpcUaProvider>(providerCore);
        }

        public bool IsProviderLinkedToSchema(IFOpcUaProvider provider, IFOpcUaProviderSchema providerSchema)
        {
            return BaseModel.IsLinked(provider, providerSchema, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToCoverFunctionBlock);
        }

        public void SetLinkProviderToSchema(IFOpcUaProvider provider, IFOpcUaProviderSchema providerSchema)
        {
            BaseModel.SetLink(provider, providerSchema, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToCoverFunctionBlock);
        }

        public void RemoveLinkProviderToSchema(IFOpcUaProvider provider)
        {
            // There is no schema argument, so removal is by provider and link name alone.
            BaseModel.RemoveLinks(provider, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToCoverFunctionBlock);
        }

        public bool IsProviderLinkedToDiagnosticSchema(IFOpcUaProvider provider, IFOpcUaDiagnosticProviderSchema diagnosticSchema)
        {
            return BaseModel.IsLinked(provider, diagnosticSchema, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToDiagnosticFunctionBlock);
        }

        public void SetLinkProviderToDiagnosticSchema(IFOpcUaProvider provider, IFOpcUaDiagnosticProviderSchema diagnosticSchema)
        {
            BaseModel.SetLink(provider, diagnosticSchema, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToDiagnosticFunctionBlock);
        }

        public void RemoveLinkProviderToDiagnosticSchema(IFOpcUaProvider provider)
        {
            BaseModel.RemoveLinks(provider, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToDiagnosticFunctionBlock);
        }

        public bool IsProviderLinkedToInstance(IFOpcUaProvider provider, IFOpcUaProviderInstance providerInstance)
        {
            return BaseModel.IsLinked(provider, providerInstance, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToCoverInstanceDataBlock);
        }

        public void SetLinkProviderToInstance(IFOpcUaProvider provider, IFOpcUaProviderInstance providerInstance)
        {
            BaseModel.SetLink(provider, providerInstance, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToCoverInstanceDataBlock);
        }

        /// <summary>
        /// The safety UDT link can be set and removed here but has no IsLinked check.
        /// </summary>
        public void SetLinkProviderToSafetyUdt(IFOpcUaProvider provider, IUdt udt)
        {
            BaseModel.SetLink(provider, udt, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToUserTypeData);
        }

        public void RemoveLinkProviderToInstance(IFOpcUaProvider provider)
        {
            BaseModel.RemoveLinks(provider, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToCoverInstanceDataBlock);
        }
        public void RemoveLinkProviderToSafetyUdt(IFOpcUaProvider provider)
        {
            BaseModel.RemoveLinks(provider, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToUserTypeData);
        }

        /// <summary>
        /// The non-safety UDT, output signals, input signals and server interface relations have
        /// only removal methods in this class.
        /// </summary>
        public void RemoveLinkProviderToNonSafetyDataUdt(IFOpcUaProvider provider)
        {
            BaseModel.RemoveLinks(provider, SafetyOverOpcUaProvider.SafetyOverOpcUaProviderToNonSafetyUserTypeData);
        }

        public void RemoveLinkProviderToOutputSignalsUdt(IFOpcUaProvider provider)
        {
            BaseModel.RemoveLinks(provider, SafetyOverOpcUaProvider.ProviderToOutputSignalsUdt);
        }

        public void RemoveLinkProviderToInputSignals(IFOpcUaProvider provider)
        {
            BaseModel.RemoveLinks(provider, SafetyOverOpcUaProvider.ProviderToInputSignalsUdt);
        }

        public void RemoveLinkProviderToServerInterface(IFOpcUaProvider provider)
        {
            BaseModel.RemoveLinks(provider, SafetyOverOpcUaProvider.ProviderToServerInterface);
        }
    }
}
