namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
   /// <summary>
   /// Length and ident numbers of the input or output data of a subslot.
   /// </summary>
   internal class SubSlotIOInfo 
   {
      /// <summary>
      /// Length of the subslot's input or output data, paired with the ident numbers that identify
      /// it.
      /// </summary>
      public ushort Length { get; }
      public uint ModuleIdentNumber { get; }
      public uint SubModuleIdentNumber { get; }

      public SubSlotIOInfo(ushort length, uint moduleIdentNumber, uint subModuleIdentNumber)
      {
         Length = length;
         ModuleIdentNumber = moduleIdentNumber;
         SubModuleIdentNumber = subModuleIdentNumber;
      }
      
   }
}
