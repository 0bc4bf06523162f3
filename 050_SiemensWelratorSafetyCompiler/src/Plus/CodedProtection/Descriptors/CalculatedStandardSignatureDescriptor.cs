/*
 * Descriptor for ordinary calculated signatures. Temp index and call number come from the caller,
 * and the identification data ends with the literal "Standard". There is no Equals override, so
 * equality rests on the base class.
 */
using System.IO;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors
{
   internal class CalculatedStandardSignatureDescriptor : CalculatedSignatureDescriptorBase
   {
      public CalculatedStandardSignatureDescriptor(string blockName, string identifierName, FailsafeBSignatureType failsafeBSignatureType, int tempIndex, int callNumber, IArrayQualifier arrayQualifier, Siemens.Welrator.Safety.Interface.FailsafeBSignatureRangeType creationRangeType)
         : base(blockName, identifierName, failsafeBSignatureType, tempIndex, callNumber, arrayQualifier, creationRangeType)
      { }

      protected override void CollectDataSpecific(BinaryWriter writer)
      {
         writer.Write("Standard");
      }
   }
}
