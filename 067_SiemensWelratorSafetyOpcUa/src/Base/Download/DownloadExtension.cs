using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Ce.SDP;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.OpcUa.BusinessLogic.Base;
using Siemens.Welrator.OpcUa.BusinessLogic.DataHandler;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Server;
using Siemens.Welrator.Safety.Tia.LoadService;
using ClientFomExtensions = Siemens.Welrator.Safety.OpcUa.Client.FomExtensions;
using ServerFomExtensions = Siemens.Welrator.Safety.OpcUa.Server.FomExtensions;

namespace Siemens.Welrator.Safety.OpcUa.Base.Download
{
   /// <summary>
   /// Implements the download handling for Sip14 - OPC UA functionality
   /// </summary>
   public class DownloadExtension : AbstractDlc, ISafetyDownloadExtension
   {
      /// <summary>
      /// Parameterless ctor is required for pluggable services
      /// </summary>
      /// <remarks>
      /// Declare it private otherwise it will be taken by the IoC container as a preferred constructor with the given number of parameters
      /// </remarks>
      private DownloadExtension()
      {
         // do nothing
      }

      /// <summary>
      /// Returns the safety telemetry interface.
      /// </summary>
      protected Telemetry.IDownloadTelemetry DownloadTelemetry =>
         Resolve<Telemetry.IDownloadTelemetry>();

      /// <summary>
      /// Resolved on every access rather than cached; it relies on the registration made in
      /// OnPostAttach.
      /// </summary>
      private IOpcUaService OpcUaService =>
         Resolve<IOpcUaService>();

      /// <summary>
      /// Writes telemetry including information about a configured OPC UA TIA Fail-safe communication at a
      /// cpu or a pm500 device.
      /// </summary>
      /// <param name="fCpu">The cpu object instance.</param>
      /// <param name="configBase">ConfigBase of the device.</param>
      /// <returns>Returns true if telemetry is written</returns>
      public bool WriteOpcUaConfigurationTelemetry(IFCpu fCpu, IConfigBase configBase)
      {
         // A missing cpu or device configuration is not an error; no telemetry is written and
         // false is returned.
         if (fCpu == null || configBase == null)
         {
            return false;
         }

         // Telemetry is only sent when the feature is fully valid and OPC UA is actually in use on
         // this cpu.
         if (fCpu.FOpcUaFeatureStatus() != FeatureStatus.Valid || !fCpu.IsOpcUaInUse())
         {
            return false;
         }

         var opcUaPlcInformation = DownloadTelemetryGetter.GetOpcUaPlcInformation(fCpu, configBase);
         var runtimegroupInformation =
            DownloadTelemetryGetter.GetRuntimegroupsInformation(fCpu.FailsafeProgram.Runtimegroups);
         var opcUaProvidersInformation =
            DownloadTelemetryGetter.GetOpcUaProvidersInformation(fCpu.FOpcUaProviders());
         var opcUaConsumersInformation = DownloadTelemetryGetter.GetOpcUaConsumersInformation(
            fCpu.FOpcUaConsumers(), OpcUaService);
         
         var opcUaInformation = new Telemetry.Dto.OpcUaInformation(opcUaPlcInformation, runtimegroupInformation,
            opcUaProvidersInformation, opcUaConsumersInformation);
         DownloadTelemetry.OpcUaConfigurationChangedV2(opcUaInformation);
         return true;
      }

      /// <summary>
      /// Registers services on which this service is dependent on.
      /// </summary>
      protected override void OnPostAttach()
      {
         Register<Telemetry.IDownloadTelemetry>("Siemens.Welrator.Safety.Telemetry.Dlc.SafetyTelemetry");
         Register<IOpcUaService>("Siemens.Welrator.OpcUa.BusinessLogic.Base.OpcUaServiceDlc");
      }
   }

   /// <summary>
   /// Provides helper methods to retrieve information data about the driver, fail-safe Opc UA consumers, providers and
   /// runtime groups.
   /// </summary>
   internal static class DownloadTelemetryGetter
   {
      public static string GetHash(string name)
      {
         using (var md5 = System.Security.Cryptography.MD5.Create())
         {
            var inputBytes = System.Text.Encoding.UTF8.GetBytes(name);
            var hash = md5.ComputeHash(inputBytes);
            // Only the first half of the MD5 digest is kept, so each name becomes 16 hex
            // characters. For example, 16 hash bytes give 8 bytes, which become 16 characters once
            // the dashes are removed.
            return BitConverter.ToString(hash, 0, hash.Length / 2).Replace("-", "");
         }
      }

      public static IEnumerable<Telemetry.Dto.OpcUaConsumerInformation>
         GetOpcUaConsumersInformation(IEnumerable<IFOpcUaConsumer> fOpcUaConsumers, IOpcUaService opcUaService)
      {
         var opcUaConsumersInformation = new List<Telemetry.Dto.OpcUaConsumerInformation>();
         foreach (var fOpcUaConsumer in fOpcUaConsumers)
         {
            var nameHash = GetHash(fOpcUaConsumer.Name);
            // The consumer behind the request instance is cast directly, so anything that is not
            // IConsumerData throws InvalidCastException here.
            var requestInstance = (IConsumerData)fOpcUaConsumer.RequestInstance.Consumer;
            var consumerTimeout = (int)requestInstance.ConsumerTimeout;
            var safetyStructSignature = 0;
            // The presence check is made on the response instance, but the byte length is read
            // from the request instance's UDT.
            if (fOpcUaConsumer.ResponseInstance.HasSafetyDataUdt)
            {
               // This value is the UDT byte length, not a signature value, despite the variable
               // name.
               safetyStructSignature = (int)ProfisafeConstants.GetUdtByteLength(fOpcUaConsumer
                  .RequestInstance.SafetyDataUdt.TypeInterface);
            }

            // The value 1 is kept whenever no client configuration data handler is found for the
            // client interface.
            var securityPolicy = 1;
            var associatedClientInterface = requestInstance.ClientInterface;
            if (opcUaService.GetDataHandler(associatedClientInterface.Id.ToString()) is
                IClientConfigurationDataHandler clientConfigurationDataHandler)
            {
               securityPolicy = (int)clientConfigurationDataHandler.GetClientInterfaceProperties().SecurityPolicy;
            }

            var opcUaConsumerInformation = new Telemetry.Dto.OpcUaConsumerInformation(nameHash, consumerTimeout,
               safetyStructSignature, securityPolicy);
            opcUaConsumersInformation.Add(opcUaConsumerInformation);
         }

         return opcUaConsumersInformation;
      }

      public static Telemetry.Dto.OpcUaPlcInformation GetOpcUaPlcInformation(IFCpu fCpu, IConfigBase configBase)
      {
         var nameHash = GetHash(fCpu.Name);
         var hardwareTypeName =
            configBase.AttributeAccess.GetAnyAttribute<string>("TypeName", new AttributeAccessCode(), string.Empty);
         var opcUaPlcInformation = new Telemetry.Dto.OpcUaPlcInformation(nameHash, fCpu.TargetFamily,
            hardwareTypeName, fCpu.TypeInformation.FirmwareVersion.ToString());
         return opcUaPlcInformation;
      }

      public static IEnumerable<Telemetry.Dto.OpcUaProviderInformation>
         GetOpcUaProvidersInformation(IEnumerable<IFOpcUaProvider> fOpcUaProviders)
      {
         var opcUaProvidersInformation = new List<Telemetry.Dto.OpcUaProviderInformation>();
         foreach (var fOpcUaProvider in fOpcUaProviders)
         {
            var nameHash = GetHash(fOpcUaProvider.Name);
            var connectionType = (short)GetOpcUaProviderConnectionType(fOpcUaProvider.BaseId, fOpcUaProvider.ProviderId);
            var opcUaProviderInformation = new Telemetry.Dto.OpcUaProviderInformation(nameHash, connectionType);
            opcUaProvidersInformation.Add(opcUaProviderInformation);
         }

         return opcUaProvidersInformation;
      }

      public static IEnumerable<Telemetry.Dto.RuntimegroupInformation> GetRuntimegroupsInformation(
         IEnumerable<IFRuntimegroup> fRuntimegroups)
      {
         var runtimegroupsInformation = new List<Telemetry.Dto.RuntimegroupInformation>();
         foreach (var fRuntimegroup in fRuntimegroups)
         {
            var nameHash = GetHash(fRuntimegroup.Name);
            var cycleTime = ((IFOrganisationBlock)fRuntimegroup.MainBlocks.SafetyMainCaller).CycleTime;
            var runtimegroupInformation = new Telemetry.Dto.RuntimegroupInformation(nameHash, cycleTime);
            runtimegroupsInformation.Add(runtimegroupInformation);
         }

         return runtimegroupsInformation;
      }

      private static ConnectionType GetOpcUaProviderConnectionType(Guid baseId, uint providerId)
      {
         // A provider with either an empty base id or a zero provider id counts as static; it is
         // dynamic only when both are set.
         if (baseId == Guid.Empty || providerId == 0)
         {
            return ConnectionType.Static;
         }

         return ConnectionType.Dynamic;
      }
   }

   /// <summary>
   /// Checks if the safety run time licenses are available for downloading hardware configuration.
   /// </summary>
   [DlcServiceId("Siemens.Welrator.Safety.PreDownloadCheckExtension")]
   internal class PreDownloadCheckExtension : IPreDownloadCheckExtension
   {
      private const string HeadlineId = "OpcUaSafetyLoadNotAllowedHeadlineId";
      private const string CategoryId = "OpcUaSafetyLoadNotAllowedCategory";
      private const string ConsistentUploadMessageId = "OpcUaSafetyStationUploadIncompatibleMessage";
      private const string ServiceId = "Siemens.Welrator.Safety.OpcUa.MessageLoadCondition";

      /// <summary>
      /// Ctor
      /// </summary>
      public PreDownloadCheckExtension()
      {
         /* do nothing */
      }

      /// <summary>
      /// Does nothing
      /// </summary>
      public void Dispose()
      {
         /* do nothing */
      }

      /// <summary>
      /// Checks by using the premium license functionality if safety runtimegroups exist for downloading.
      /// </summary>
      /// <param name="loadServiceData">Contains the offline target of the currently loaded configuration.</param>
      /// <param name="failsafeObjectFactory">Used for wrapping ICoreObject to fail-safe object.</param>
      public void PreDownloadCheck(ILoadServiceData loadServiceData, IFailsafeObjectFactory failsafeObjectFactory)
      {
         // No fail-safe cpu can be created from the offline target, so there is nothing to check
         // and the download stays unblocked.
         if (!TryGetOfflineTarget(loadServiceData, failsafeObjectFactory, out var fCpu))
         {
            return;
         }

         var preventingMessages = GetPreventingMessages(fCpu);
         // The category line is only created when at least one message exists, so a clean
         // configuration adds no empty headline.
         if (!System.Linq.Enumerable.Any(preventingMessages))
         {
            return;
         }

         var category = AddCategoryLine(loadServiceData);
         foreach (var messageId in preventingMessages)
         {
            AddMessage(category, loadServiceData, messageId);
         }
      }

      private bool TryGetOfflineTarget(ILoadServiceData loadServiceData, IFailsafeObjectFactory failsafeObjectFactory,
         out IFCpu fCpu)
      {
         fCpu = null;
         // The "?." guards only loadServiceData itself; a null LoadConnection still throws. A null
         // target is handed to TryCreate as it is.
         ICoreObject offlineTarget = loadServiceData?.LoadConnection.OfflineTarget;
         failsafeObjectFactory.TryCreate(offlineTarget, out fCpu);
         return fCpu != null;
      }

      private IEnumerable<string> GetPreventingMessages(IFCpu fCpu)
      {
         // OPC UA in use together with consistent upload enabled is the only combination reported
         // here.
         if (fCpu.IsOpcUaInUse() && fCpu.FProgramSettings.ConsistentUploadEnabled)
         {
            yield return ConsistentUploadMessageId;
         }
      }

      /// <summary>
      /// Adds a message
      /// </summary>
      /// <param name="category">Used for grouping similar warnings</param>
      /// <param name="loadServiceData">Contains the offline target of the currently loaded configuration.</param>
      /// <param name="messageId">The message which is displayed in the download feedback.</param>
      private void AddMessage(ILoadMessageCategoryLine category, ILoadServiceData loadServiceData, string messageId)
      {
         var onlineTarget = loadServiceData.LoadConnection.OnlineTarget;
         // A message that is already present for this online target is not added a second time, so
         // repeated checks do not duplicate entries.
         var msg = category.LookForMessage(onlineTarget, ServiceId, messageId);
         if (msg != null)
         {
            return;
         }

         category.AddMessage(onlineTarget, ServiceId, messageId);
      }

      /// <summary>
      /// Gets the category line of the load messages or adds it if it does not exist yet.
      /// </summary>
      /// <param name="loadServiceData">Contains the load message headline.</param>
      /// <returns>The collapsed category line</returns>
      private ILoadMessageCategoryLine AddCategoryLine(ILoadServiceData loadServiceData)
      {
         // The existing category line under HeadlineId is reused, and a new one is added only when
         // none exists yet.
         var myColumn = loadServiceData?.LoadMessageHeadline[HeadlineId];
         if (myColumn == null)
         {
            myColumn = loadServiceData?.LoadMessageHeadline.AddCategoryLine(HeadlineId, ServiceId, CategoryId);
         }
         // The line is always shown collapsed, including when it was reused from an earlier check.
         myColumn.Expanded = false;
         return myColumn;
      }
   }
}
