/*
 * Turns a descriptor and a pending integer calculation into an IBSignature. Name, type, temp index
 * and array qualifier come straight from the descriptor, and the value comes from the task.
 * Reading BSignatureValue or BSignature blocks on Task.Result until the calculation finishes, and
 * rethrows any failure wrapped in an AggregateException.
 */
using System.Globalization;
using System.Threading.Tasks;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
   internal class CalculatedBSignature : IBSignature
   {
      private readonly ICalculatedSignatureDescriptor m_CalculatedSignatureDescriptor;
      private readonly Task<int> m_SignatureValue;

      public CalculatedBSignature(ICalculatedSignatureDescriptor calculatedSignatureDescriptor, Task<int> bsignatureValue)
      {
         m_CalculatedSignatureDescriptor = calculatedSignatureDescriptor;
         m_SignatureValue = bsignatureValue;
      }

      #region IBSignature implementation

      public string SignatureName => m_CalculatedSignatureDescriptor.IdentifierName;
      public FailsafeBSignatureType SignatureType => m_CalculatedSignatureDescriptor.FailsafeBSignatureType;

      public int TempIndex => m_CalculatedSignatureDescriptor.TempIndex;
      public IArrayQualifier ArrayQualifier => m_CalculatedSignatureDescriptor.ArrayQualifier;
      /// <summary>
      /// Doubles the raw value for Constant and Fixed types: a raw 1234 gives 2468 for Fixed and
      /// stays 1234 otherwise.
      /// </summary>
      public int BSignatureValue => m_SignatureValue.Result * BSignatureValueFactor;
      /// <summary>
      /// The invariant culture keeps the text free of locale-specific formatting.
      /// </summary>
      public string BSignature => BSignatureValue.ToString(CultureInfo.InvariantCulture);

      #endregion

      private int BSignatureValueFactor
      {
         get
         {
            return SignatureType == FailsafeBSignatureType.Constant || SignatureType == FailsafeBSignatureType.Fixed
               ? 2
               : 1;
         }
      }
   }
}
