/*
 * Base class for calculated-signature descriptors. It turns a descriptor into a byte sequence that
 * identifies it: shared fields in a fixed order separated by ':' and '|', followed by data each
 * subclass appends. It also supplies a default additional integration value of 0, which subclasses
 * may override.
 */
using System.IO;
using System.Text;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors
{
#pragma warning disable S3261
   internal abstract class CalculatedSignatureDescriptorBase : SignatureDescriptorBase, ICalculatedSignatureDescriptor
   {
      /// <summary>
      /// Kept private and used only when writing the identification data.
      /// </summary>
      private string BlockName { get; }

      protected abstract void CollectDataSpecific(BinaryWriter writer);

      /// <summary>
      /// The memory stream is disposed at the end. The writer is flushed so that every byte has
      /// reached the stream before ToArray copies it.
      /// </summary>
      public byte[] GetIdentificationData()
      {
         using var memoryStream = new MemoryStream();
         var binaryWriter = new BinaryWriter(memoryStream, Encoding.UTF8);
         CollectData(binaryWriter);
         binaryWriter.Flush();
         memoryStream.Position = 0;
         return memoryStream.ToArray();
      }

      /// <summary>
      /// The field order and separators define the bytes. Reordering them, or changing what
      /// ToString returns for the array qualifier, changes the data produced for every descriptor.
      /// </summary>
      private void CollectData(BinaryWriter writer)
      {
         writer.Write(EnumToString.Get(FailsafeBSignatureType));
         writer.Write(':');
         writer.Write(BlockName);
         writer.Write('|');
         writer.Write(IdentifierName);
         writer.Write('|');
         writer.Write(ArrayQualifier.ToString());
         writer.Write('|');
         writer.Write(TempIndex);
         writer.Write('|');
         writer.Write(CallNumber);
         writer.Write('|');
         // The subclass part always comes last, after a trailing '|'.
         CollectDataSpecific(writer);
      }

      /// <summary>
      /// Zero means no adjustment; the user array element descriptor overrides this.
      /// </summary>
      public virtual int GetAdditionalIntegrationValue(int signatureValueRaw)
      {
         return 0;
      }

      protected CalculatedSignatureDescriptorBase(string blockName, string identifierName, FailsafeBSignatureType failsafeBSignatureType, int tempIndex, int callNumber, IArrayQualifier arrayQualifier, Siemens.Welrator.Safety.Interface.FailsafeBSignatureRangeType creationRangeType)
         : base(identifierName, failsafeBSignatureType, tempIndex, callNumber, arrayQualifier, creationRangeType)
      {
         BlockName = blockName;
      }
   }
}
