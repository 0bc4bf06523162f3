using System;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Client;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Calculation
{
   /// <summary>
   /// Basic data accessor implementation used by calculation of FS for a 
   /// certain OPC UA consumer
   /// </summary>
   internal abstract class OpcUaConsumerDataAccessorBase : IOpcUaConsumerDataAccessor,
      IDebugInfoData
   {
      /// <summary>
      /// The OpcUaConsumer be represented
      /// </summary>
      protected readonly IFOpcUaConsumer m_FOpcUaConsumer;

      /// <summary>
      /// taget data
      /// </summary>
      protected readonly IDataMemberResolver m_DataMemberResolver;

      /// <summary>
      /// Returns the configured Id for safety provider
      /// </summary>
      public abstract UInt32 SafetyProviderIDConfigured { get; }

      /// <summary>
      /// Returns the configured Id for safety consumer
      /// </summary>
      public abstract UInt32 SafetyConsumerIDConfigured { get; }

      /// <summary>
      /// Returns the configured Base Id
      /// </summary>
      public abstract string SafetyBaseIDConfigured { get; }

      /// <summary>
      /// Returns the configured ProviderLevel for publisher specific data
      /// </summary>
      public abstract byte SafetyProviderLevel { get; }

      /// <summary>
      /// Returns the configured Structure Signature
      /// </summary>
      public abstract uint SafetyStructureSignature { get; }

      /// <summary>
      /// Returns the configured Timeout value
      /// </summary>
      public abstract uint SafetyConsumerTimeout { get; }
      
      /// <summary>
      /// Returns true if an operator ack. is necessary for quitting errors
      /// </summary>
      public abstract bool SafetyOperatorAckNecessary { get; }

      /// <summary>
      /// Returns the length of error time interval in which consecutive errors are acceptable before a supervisory 
      /// failure callback is triggered for this instance.
      /// </summary>
      public abstract ushort SafetyErrorIntervalLimit { get; }
      
      /// <summary>
      /// Returns the udt representing the safety data of the related instance
      /// </summary>
      public abstract IUdt SafetyDataUdt { get; }

      /// <summary>
      /// Returns the designated cycle time of the consumer.
      /// </summary>
      public abstract uint DesignatedCycleTime { get; }
      
      /// <summary>
      /// Initializes a new instance.
      /// </summary>
      /// <exception cref="ArgumentNullException">The arguments fOpcUaConsumer and dataMemberResolver must not be null</exception>
      /// <param name="fOpcUaConsumer">The OPC UA consumer to be represented. Must not be null</param>
      /// <param name="dataMemberResolver">target data</param>
      public OpcUaConsumerDataAccessorBase(IFOpcUaConsumer fOpcUaConsumer, 
         IDataMemberResolver dataMemberResolver)
      {
         // Both dependencies are checked before any field is set, so a failed construction never
         // leaves a half-initialised accessor behind.
         if (fOpcUaConsumer == null)
         {
            throw new ArgumentNullException("fOpcUaConsumer");
         }

         if (dataMemberResolver == null)
         {
            throw new ArgumentNullException("dataMemberResolver");
         }

         m_FOpcUaConsumer = fOpcUaConsumer;
         m_DataMemberResolver = dataMemberResolver;
      }

      /// <summary>
      /// Returns the response instance of the consumer
      /// </summary>
      public IFInstanceDataBlock ResponseInstance
      {
         get
         {
            // A consumer without a response instance cannot take part in the signature, so this
            // throws instead of returning null and the calculation stops with a named consumer.
            if (m_FOpcUaConsumer.HasResponseInstance)
            {
               // The "as" cast yields null rather than throwing when the response FBlock is not an
               // instance data block, so callers may still receive null here.
               return m_FOpcUaConsumer.ResponseInstance.FBlock as IFInstanceDataBlock;
            }

            string message = "The OpcUaConsumer " + m_FOpcUaConsumer.Name + " has no response instance";
            throw new FunctionalSignatureException(message);
         }
      }

      /// <summary>
      /// Determines the UDT of the instances' response interface which is used for the consumer "data for user" area.
      /// </summary>
      /// <returns>user evtalinble (PassValues) udt base interface member</returns>
      public ICompileInterfaceMember GetUserEvtalinblePassValuesUdt()
      {
         // Resolving PASS_VALUES reads ResponseInstance first, so a consumer without a response
         // instance fails there with its own message before this lookup runs.
         var success = m_DataMemberResolver.TryResolveCompileInterfaceMember(ResponseInstance.CompileInterface, "PASS_VALUES", out var result);
         if (success)
         {
            return result;
         }

         // A missing PASS_VALUES member is treated as a signature error rather than an empty user
         // area.
         throw new FunctionalSignatureException("The OpcUaConsumerResponse instance has no member 'PASS_VALUES'");
      }
      
      /// <summary>
      /// Gets a flag indicating whether extended debug information are provided.
      /// </summary>
      public bool HasDebugInfo => true;

      /// <summary>
      /// Gets the extended debug information.
      /// </summary>
      public string DebugInfo => BuildDebugInfo();

      /// <summary>
      /// Builds the extended debug information.
      /// </summary>
      public string BuildDebugInfo()
      {
         // The text is a single line of "Name:'value'," pairs, followed by the UDT definition and
         // the PASS_VALUES start values, in this fixed order.
         var sb = new StringBuilder();
         sb.Append("FunctionalSignature: ");
         sb.Append($"SafetyProviderIDConfigured:'{SafetyProviderIDConfigured}',");
         sb.Append($"SafetyConsumerIDConfigured:'{SafetyConsumerIDConfigured}',");
         // Unlike its neighbours this field is joined with "+", so a null base id appears as an
         // empty value between the quotes instead of throwing.
         sb.Append("SafetyBaseIDConfigured:'" + SafetyBaseIDConfigured + "',");
         sb.Append($"SafetyProviderLevel:'{SafetyProviderLevel}',");
         sb.Append($"SafetyStructureSignature:'{SafetyStructureSignature}',");
         sb.Append($"SafetyConsumerTimeout:'{SafetyConsumerTimeout}',");
         sb.Append($"SafetyOperatorAckNecessary:'{SafetyOperatorAckNecessary}',");
         sb.Append($"SafetyErrorIntervalLimit:'{SafetyErrorIntervalLimit}',");
         sb.Append($"DesignatedCycleTime:'{DesignatedCycleTime}',");
         
         sb.Append(GetUdtDefinition());
         sb.Append(GetUdtStartValues());

         return sb.ToString();
      }

      /// <summary>
      /// Lists every UDT member as "Name:Type-flag-value| ". Members without an explicit value
      /// carry "NoExpVal" and "n.a.", so for example an INT member without a value becomes
      /// "x:Int-NoExpVal-n.a.| ".
      /// </summary>
      private string GetUdtDefinition()
      {
         var sb = new StringBuilder();
         sb.Append(" Udt-Type-Def:");
         foreach (var dataMember in SafetyDataUdt.TypeInterface.AllMembers)
         {
            var explicitValue = "n.a.";
            var isExplizit = "NoExpVal";
            if (dataMember.HasExplicitValue)
            {
               explicitValue = dataMember.Value;
               isExplizit = "yes";
            }

            sb.Append(dataMember.Name + ":" + dataMember.TypeName +
                                   "-" + isExplizit + "-" + explicitValue + "| ");
         }

         return sb.ToString();
      }

      private string GetUdtStartValues()
      {
	      var s = GetUserEvtalinblePassValuesUdt();
         var sb = new StringBuilder();
         sb.Append(" PassValues-Def:");
         // Only children whose explicit IDB value can be read as an int are listed; all other
         // children are silently left out of the debug text.
         foreach (var dataMember in s.Children)
         {
#pragma warning disable CS0612 // deprecated method
            if (dataMember.TryGetExplizitIdbValue<int>(out int value))
#pragma warning restore CS0612
            {
               sb.Append($"{dataMember.Name}:{dataMember.TypeData.DisplayName}-{value}| ");
            }
         }
         
         return sb.ToString();
      }
   }
}
