using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using ICodedTree = Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional
{
   /// <summary>
   ///  This class calculates the FHW signature per F-module 
   /// </summary>
   internal class ModuleFunctionalHardwareSignatureCalculator :
      IModuleFunctionalHardwareSignatureCalculator
   {
      #region Fields

      #region Constants
      #endregion

      #region Fields

      /// <summary>
      /// Accessor that reads module values from the hardware configuration; used for every
      /// component when the calculation source is neither OnlyIdb nor PriorityOnIdb.
      /// </summary>
      private readonly IHardwareParameterAccessor m_ValueProviderViaHwcn;
      /// <summary>
      /// Accessor that reads module values from the instance data block; used for the unique id and
      /// the first three components when the source is OnlyIdb or PriorityOnIdb, and for all of
      /// them only with OnlyIdb.
      /// </summary>
      private readonly IHardwareParameterAccessor m_ValueProviderViaIdb;
      private readonly bool m_CalculateWithDebugInfo;
      private StringBuilder m_StringBuilder;
      /// <summary>
      /// Created lazily so the trace buffer costs nothing unless debug info is requested or
      /// ToString is called.
      /// </summary>
      private StringBuilder StringBuilder =>
         m_StringBuilder ?? (m_StringBuilder = new StringBuilder());
      private readonly FhwsCalculationSource m_FhwsCalculationSource;

      #endregion

      /// <summary>
      /// Fixed list of accessor and component pairs, built once in the constructor; the CRC chain
      /// depends on this exact order, so reordering entries changes every signature.
      /// </summary>
      private readonly IList<Tuple<IHardwareParameterAccessor, FHSComponents>>
         m_ValueOrder = new List<Tuple<IHardwareParameterAccessor, FHSComponents>>();
      #endregion

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="ModuleFunctionalHardwareSignatureCalculator"/> class.
      /// </summary>
      public ModuleFunctionalHardwareSignatureCalculator(
         IHardwareParameterAccessor valueProviderViaHwcn, 
         IHardwareParameterAccessor valueProviderViaIdb, 
         FhwsCalculationSource calculationSource,
         bool calculateWithDebugInfo = false)
      {
         if (valueProviderViaHwcn == null)
         {
            throw new ArgumentNullException("valueProviderViaHwcn");
         }
         if (valueProviderViaIdb == null)
         {
            throw new ArgumentNullException("valueProviderViaIdb");
         }

         m_ValueProviderViaHwcn = valueProviderViaHwcn;
         m_ValueProviderViaIdb = valueProviderViaIdb;
         m_CalculateWithDebugInfo = calculateWithDebugInfo;
         m_FhwsCalculationSource = calculationSource;
         // Must run after both providers are assigned, because the order list captures the
         // provider references themselves.
         InitializeCalculationOrder(calculationSource);
      }

      #endregion

      #region Methods

      /// <summary>
      /// HC signature calculation starts with ClkCRC according to listing1 of the article.
      /// F-Parameters are not part of the timestamp in FLX CPU. 
      /// FLX: Fixed for 112 bits for all existing firmware version (F-CRC_Length=7 F-Par=7)
      /// Given nomenclature of the article:
      /// - IOCRC = 0
      /// - F-CRC_Length = F-Par = 7
      /// - F-Par = F_iPar_CRC2 (both are same; F_iPar_CRC2 used here) = (ModuleInformation.ModuleCRC + F-ChannelPassivation?) mod 0x7f
      /// - F_iPar_CRC1= ModuleInformation.ModuleCRC
      /// - StartinputAddress =  IoHardwareInterfaceEx.StartInputAddress
      /// - StartOutputReadAddress  = IoHardwareInterfaceEx.StartOutputReadAddress
      /// - StartInputTargetAddress = IoHardwareInterfaceEx.StartInputTargetAddress
      /// - SlotNumber = ModuleInformationEx.SlotNumber
      /// - SubSlotNumber = ModuleInformationEx. SubSlotNumber
      /// Not in use : word= Parallel Redundancy Protocol + Shared device + Submodule information set present
      ///  For F-CPU/F-Devices syncwords is always zero .i.e used initial value of crc =0xFFFFFFFF
      ///  + note as per HCWP-0118
      /// </summary>
      public uint CalculateForAllModules(IFCpu cpu, ICodedTree codedTree, out IDictionary<IFBlock, uint> blockSignatures)
      {
         if (cpu == null)
         {
            throw new ArgumentNullException("cpu");
         }
         if (codedTree == null)
         {
            throw new ArgumentNullException("codedTree");
         }

         if (m_CalculateWithDebugInfo)
         {
            // The trace is cleared once per full run, so it covers all modules of the latest call
            // only; the overload without a coded tree clears it the same way.
            StringBuilder.Clear();
         }

         blockSignatures = new Dictionary<IFBlock, uint>();

         var totalSignature = 0u;
         foreach (var fModule in cpu.FModules)
         {
            var signature = CalculateForModule(fModule, codedTree);
            // Keyed by the module's instance data block, so two modules sharing the same block
            // make Add throw ArgumentException.
            blockSignatures.Add(fModule.Idb, signature);
            // Unsigned addition wraps silently on overflow, e.g. 0xFFFFFFFF + 2 gives 1, which
            // keeps the sum stable and deterministic.
            totalSignature += signature;
         }
         // A zero total, whether from no modules or from a wraparound, is replaced by 1, so
         // callers never receive 0 as a signature.
         if (totalSignature == 0)
         {
            totalSignature = 1; //CWA0037823
         }
         return totalSignature;
      }

      ///  <summary>
      ///  HC signature calculation starts with ClkCRC according to listing1 of the article.
      ///  F-Parameters are not part of the timestamp in FLX CPU. 
      ///  FLX: Fixed for 112 bits for all existing firmware version (F-CRC_Length=7 F-Par=7)
      ///  Given nomenclature of the article:
      ///  - IOCRC = 0
      ///  - F-CRC_Length = F-Par = 7
      ///  - F-Par = F_iPar_CRC2 (both are same; F_iPar_CRC2 used here) = (ModuleInformation.ModuleCRC + F-ChannelPassivation?) mod 0x7f
      ///  - F_iPar_CRC1= ModuleInformation.ModuleCRC
      ///  - StartinputAddress =  IoHardwareInterfaceEx.StartInputAddress
      ///  - StartOutputReadAddress  = IoHardwareInterfaceEx.StartOutputReadAddress
      ///  - StartInputTargetAddress = IoHardwareInterfaceEx.StartInputTargetAddress
      ///  - SlotNumber = ModuleInformationEx.SlotNumber
      ///  - SubSlotNumber = ModuleInformationEx. SubSlotNumber
      ///  Not in use : word= Parallel Redundancy Protocol + Shared device + Submodule information set present
      ///   For F-CPU/F-Devices syncwords is always zero .i.e used initial value of crc =0xFFFFFFFF
      ///   + note as per HCWP-0118
      ///  </summary>
      public uint CalculateForAllModules(IFCpu cpu, out IDictionary<IFBlock, uint> blockSignatures)
      {
         if (cpu == null)
         {
            throw new ArgumentNullException("cpu");
         }

         if (m_CalculateWithDebugInfo)
         {
            StringBuilder.Clear();
         }

         blockSignatures = new Dictionary<IFBlock, uint>();

         var totalSignature = 0u;
         foreach (var fModule in cpu.FModules)
         {
            var signature = CalculateForModule(fModule);
            blockSignatures.Add(fModule.Idb, signature);
            totalSignature += signature;
         }

         // Same rule as the coded tree overload: a zero total is reported as 1.
         if (totalSignature == 0)
         {
            totalSignature = 1; //CWA0037823
         }
         return totalSignature;
       }

      /// <summary>
      /// HC signature calculation starts with ClkCRC according to listing1 of the article.
      /// F-Parameters are not part of the timestamp in FLX CPU. 
      /// FLX: Fixed for 112 bits for all existing firmware version (F-CRC_Length=7 F-Par=7)
      /// Given nomenclature of the article:
      /// - IOCRC = 0
      /// - F-CRC_Length = F-Par = 7
      /// - F-Par = F_iPar_CRC2 (both are same; F_iPar_CRC2 used here) = (ModuleInformation.ModuleCRC + F-ChannelPassivation?) mod 0x7f
      /// - F_iPar_CRC1= ModuleInformation.ModuleCRC
      /// - StartinputAddress =  IoHardwareInterfaceEx.StartInputAddress
      /// - StartOutputReadAddress  = IoHardwareInterfaceEx.StartOutputReadAddress
      /// - StartInputTargetAddress = IoHardwareInterfaceEx.StartInputTargetAddress
      /// - SlotNumber = ModuleInformationEx.SlotNumber
      /// - SubSlotNumber = ModuleInformationEx. SubSlotNumber
      /// Not in use : word= Parallel Redundancy Protocol + Shared device + Submodule information set present
      ///  For F-CPU/F-Devices syncwords is always zero .i.e used initial value of crc =0xFFFFFFFF
      ///  + note as per HCWP-0118
      /// </summary>
      public uint CalculateForModule(IFModule module)
      {
         if (module == null)
         {
            throw new ArgumentNullException("module");
         }

         // The context holds the module and its instance data block, without any block accessor
         // from a coded tree.
         var calculationContext = FhwsCalculationContextDto.Create(module, module.Idb);

         return CalculateForModule(module, calculationContext);
      }

      public uint CalculateForIdb(IFInstanceDataBlock dataBlock)
      {
         if (dataBlock == null)
         {
            throw new ArgumentNullException("dataBlock");
         }
         // Without a module, only the instance data block can supply values, so any other source
         // mode is rejected before any value is read.
         if (m_FhwsCalculationSource != FhwsCalculationSource.OnlyIdb)
         {
            throw new InvalidOperationException(
               "You can only use FHWSCalculationSource.OnlyIDB in case of idb only supply");
         }

         var calculationContext = FhwsCalculationContextDto.Create(null, dataBlock);

         var valueToCalculate = InitializeModuleCalculation(calculationContext);

         foreach (var value in m_ValueOrder)
         {
            valueToCalculate = Calculate(value.Item1.GetData(calculationContext, value.Item2), valueToCalculate, value.Item1.Source);
         }
         // Same sequence as the per-module path: seed, seven CRC steps in list order, then
         // Scramble, so both paths give the same value for the same inputs.
         valueToCalculate = valueToCalculate.Scramble();

         if (m_CalculateWithDebugInfo)
         {
            // Uses Append, not AppendLine, so successive data block results run together on one
            // trace line.
            StringBuilder.Append(string.Format(@"FHWS:{0}", valueToCalculate));
         }

         return valueToCalculate;
      }

      private uint CalculateForModule(
         IFModule module,
         ICodedTree codedTree)
      {
         if (module == null)
         {
            throw new ArgumentNullException("module");
         }

         IBlockEvtalinble blockEvtalinble;
         // The return value is ignored; when no accessor is found, blockEvtalinble stays null and
         // is passed to the context as it is.
         codedTree.TryGetEvtalinble(module.Idb, out blockEvtalinble);

         var calculationContext = FhwsCalculationContextDto.Create(module, module.Idb, blockEvtalinble);

         return CalculateForModule(module, calculationContext);
      }

      private uint CalculateForModule(
         IFModule module, IFhwsCalculationContextIdb calculationContext)
      {
         if (module == null)
         {
            throw new ArgumentNullException("module");
         }

         // The seed comes from the unique id component, and each following component is chained
         // into it by CRC.
         var valueToCalculate = InitializeModuleCalculation(calculationContext);

         //Calculate CRC with FHW Extension value
         foreach (var value in m_ValueOrder)
         {
            valueToCalculate = Calculate(value.Item1.GetData(calculationContext, value.Item2), valueToCalculate, value.Item1.Source);
         }
         valueToCalculate = valueToCalculate.Scramble();

         if (m_CalculateWithDebugInfo)
         {
            StringBuilder.AppendLine(string.Format(@"FHWS:{0}", valueToCalculate));
         }
         return valueToCalculate;
      }

      /// <summary>
      /// Returns the CRC seed for one module. The unique id bytes are read as a little-endian
      /// uint32 from offset 0, so the provider must return at least 4 bytes or BitConverter throws.
      /// </summary>
      private uint InitializeModuleCalculation(IFhwsCalculationContextIdb accessorContext)
      {
         // Same provider choice as the preferred provider in InitializeCalculationOrder.
         var valueProvider = m_FhwsCalculationSource == FhwsCalculationSource.OnlyIdb ||
                             m_FhwsCalculationSource == FhwsCalculationSource.PriorityOnIdb
            ? m_ValueProviderViaIdb : m_ValueProviderViaHwcn;

         //Start always with crc of translation, never use HWID because hwcn updates are possible
         var valueToCalculate = valueProvider.GetData(accessorContext, FHSComponents.UniqueId);

         if (m_CalculateWithDebugInfo)
         {
            StringBuilder.Append(
               string.Format( @" Calcmode: {0} / Module:'{1}' ",
                  m_FhwsCalculationSource,
                  accessorContext.HasFModule
                     ? accessorContext.FModule.Name
                     : accessorContext.DriverInstanceDataBlock.Name));

            BuildDebugInfo(valueToCalculate, valueProvider.Source);
         }

         // The seed bytes are not reversed, unlike the component bytes in Calculate, so the seed
         // keeps host byte order.
         return BitConverter.ToUInt32(valueToCalculate, 0);
      }

      private uint Calculate(byte[] valueTuple, uint startValue, FhwsCalculationProviderSource source)
      {
         // The trace is written before the reversal, so it shows the bytes in host order.
         BuildDebugInfo(valueTuple, source);

         // Reverses the bytes in place to big-endian on little-endian hosts, e.g. ushort 0x0102
         // becomes bytes 01 02. This mutates the array the accessor returned.
         if (BitConverter.IsLittleEndian)
         {
            Array.Reverse(valueTuple);
         }

         //calculate FHWSK over selected value
         return Crc32.Calc(valueTuple, startValue);
      }

      private void BuildDebugInfo(byte[] value, FhwsCalculationProviderSource source)
      {
         if (m_CalculateWithDebugInfo)
         {
            StringBuilder.Append(
               string.Format(@",{0}:{1}", source,
                  BitConverter.ToString(value)));
         }
      }

      private void InitializeCalculationOrder(FhwsCalculationSource fhwsCalculationSource)
      {
         // With OnlyIdb or PriorityOnIdb, passivation kind and both start addresses come from the
         // data block; otherwise they come from the hardware configuration.
         var preferredValueProvider =
            fhwsCalculationSource == FhwsCalculationSource.OnlyIdb ||
            fhwsCalculationSource == FhwsCalculationSource.PriorityOnIdb
               ? m_ValueProviderViaIdb : m_ValueProviderViaHwcn;

         // Slot, subslot and IO structure values come from the data block only with OnlyIdb;
         // PriorityOnIdb still reads them from the hardware configuration.
         var idbOnlyValueProvider =
            fhwsCalculationSource == FhwsCalculationSource.OnlyIdb
               ? m_ValueProviderViaIdb : m_ValueProviderViaHwcn;

         m_ValueOrder.Add(new Tuple<IHardwareParameterAccessor, FHSComponents>(preferredValueProvider, FHSComponents.PassivationKind));
         m_ValueOrder.Add(new Tuple<IHardwareParameterAccessor, FHSComponents>(preferredValueProvider, FHSComponents.StartInputAddress));
         m_ValueOrder.Add(new Tuple<IHardwareParameterAccessor, FHSComponents>(preferredValueProvider, FHSComponents.StartOutputAddress));
         m_ValueOrder.Add(new Tuple<IHardwareParameterAccessor, FHSComponents>(idbOnlyValueProvider, FHSComponents.SlotNumber));
         m_ValueOrder.Add(new Tuple<IHardwareParameterAccessor, FHSComponents>(idbOnlyValueProvider, FHSComponents.SubSlotNumber));
         m_ValueOrder.Add(new Tuple<IHardwareParameterAccessor, FHSComponents>(idbOnlyValueProvider, FHSComponents.IoStructureDescriptionVersion));
         m_ValueOrder.Add(new Tuple<IHardwareParameterAccessor, FHSComponents>(idbOnlyValueProvider, FHSComponents.IoStructureDescriptionCrc7));
      }

      public override string ToString()
      {
         // Without debug info, the trace is not exposed and the default type name is returned.
         if (m_CalculateWithDebugInfo)
         {
            return StringBuilder.ToString();
         }
         return base.ToString();
      }
      #endregion
   }
}
