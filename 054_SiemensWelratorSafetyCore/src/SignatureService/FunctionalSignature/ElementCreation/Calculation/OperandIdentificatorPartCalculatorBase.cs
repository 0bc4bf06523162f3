/*
 * Base for all operand part calculators. A subclass's OnCalculate appends bytes to a list, the
 * list is run through Crc32.Calc once, and the result and the identifier name are cached. Reading
 * OperandPartSignature or OperandIdentifierName triggers this lazily, so subclasses only supply
 * the byte sequence, the name and a debug list. The Add helpers fix how each value type turns into
 * bytes, so changing one changes every signature built with it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation
{
   [DebuggerDisplay("{ OperandIdentifierName } { OperandPartSignature } { RelatedDebugName }")]
   internal abstract class OperandIdentificatorPartCalculatorBase : IOperandIdentificatorPartCalculator
   {
      /// <summary>
      /// The Add helpers write into this list, so they may only be called from within OnCalculate.
      /// </summary>
      private List<byte> m_SignatureValues;
      private uint m_OperandPartSignature;
      private string m_OperandIdentifierName;

      protected OperandIdentificatorPartCalculatorBase(IIdentificatorCalculationSetup identificatorCalculationSetup)
      {
         IdentificatorCalculationSetup = identificatorCalculationSetup ?? throw new ArgumentNullException(nameof(identificatorCalculationSetup));
      }

      protected IIdentificatorCalculationSetup IdentificatorCalculationSetup { get; }

      public uint OperandPartSignature
      {
         get
         {
            Calculate();
            return m_OperandPartSignature;
         }
      }

      public string OperandIdentifierName
      {
         get
         {
            Calculate();
            return m_OperandIdentifierName;
         }
      }

      /// <summary>
      /// Calls GetIdentifierName directly rather than using the cached name, then reads
      /// OperandPartSignature, which runs Calculate if needed. The result looks like
      /// Name(signature[v1, v2]).
      /// </summary>
      public string RelatedDebugName
      {
         get
         {
            var availableInfo = new StringBuilder();
            availableInfo.Append(GetIdentifierName());
            availableInfo.Append("(");
            availableInfo.Append(OperandPartSignature.ToString(CultureInfo.InvariantCulture));
            availableInfo.Append("[");
            availableInfo.Append(string.Join(", ", GetDebugSignatureValueInformations()));
            availableInfo.Append("]");
            availableInfo.Append(")");
            return availableInfo.ToString();
         }
      }


      public void Calculate()
      {
         // A non-null list marks the part as done. If OnCalculate throws, the list is cleared so
         // that the next read calculates again.
         if (m_SignatureValues == null)
         {
            m_SignatureValues = new List<byte>();
            try
            {
               OnCalculate();
            }
            catch
            {
               m_SignatureValues = null;
               throw;
            }

            m_OperandPartSignature = Crc32.Calc(m_SignatureValues.ToArray());

            // A zero CRC is replaced by 1, so a calculated part signature is never 0.
            if (m_OperandPartSignature == 0)
            {
               m_OperandPartSignature = 1;
            }
            m_OperandIdentifierName = GetIdentifierName();
         }
      }

      protected abstract void OnCalculate();

      protected T GetArgument<T>(string argumendId)
      {
         return IdentificatorCalculationSetup.GetArgument<T>(argumendId);
      }

      protected void AddSignatureValue(byte b)
      {
         m_SignatureValues.Add(b);
      }

      protected void AddSignatureValue(uint ui)
      {
         // Appends four bytes in the platform's byte order via BitConverter.
         m_SignatureValues.AddRange(BitConverter.GetBytes(ui));
      }

      protected void AddSignatureValue(string str)
      {
         // Each char becomes two bytes: "AB" adds 0x41 0x00 0x42 0x00 on a little-endian machine.
         m_SignatureValues.AddRange(str.ToCharArray().SelectMany(BitConverter.GetBytes));
      }

      protected void AddSignatureValueAs1Byte(string str)
      {
         // Keeps only the low byte of each char: "AB" adds 0x41 0x42, and chars above 0xFF lose
         // their high byte.
         m_SignatureValues.AddRange(str.ToCharArray().Select(t => (byte)t));
      }

      protected abstract string GetIdentifierName();

      protected abstract string[] GetDebugSignatureValueInformations();
   }
}
