/*
 * Common base for the And, Or and Not completion filters. It fixes the filter type to Operator and
 * defines equality, hashing and XML output in terms of the operator kind and the operand sequence
 * that subclasses supply.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   
   internal abstract class OperatorFilter : AutoCompletionFilter, IEquatable<OperatorFilter>
   {
      protected OperatorFilter()
      { }
      public abstract OperatorFilterType OperatorType { get; }
      public sealed override AutoCompletionFilterType Type
      { get { return AutoCompletionFilterType.Operator; } }
      public abstract IEnumerable<AutoCompletionFilter> Operands { get; }
      public override int GetHashCode()
      {
         int baseHash = base.GetHashCode();
         int operatorHash = OperatorType.GetHashCode();
         IEnumerable<int> operandsHashes = Operands.Select(operand => operand.GetHashCode());
         // XOR combines operand hashes regardless of order, so reordered operands hash alike while
         // Equals still tells them apart through SequenceEqual.
         int operandsHash = operandsHashes.Aggregate((accu, code) => accu ^ code);

         return baseHash ^ operatorHash ^ operandsHash;
      }
      [ExcludeFromCodeCoverage]
      public override void ToXml(XmlWriter writer)
      {
         writer.WriteStartElement(OperatorType.ToString());
         // Each operand's XML is nested inside the operator element, recursing through child
         // operators.
         foreach (AutoCompletionFilter operand in Operands)
         { operand.ToXml(writer); }
         writer.WriteEndElement();
      }
      public override bool Equals(AutoCompletionFilter other)
      {
         // Base equality must hold first; the typed check then requires the same operator and
         // operands that are equal pairwise in the same order.
         if (!base.Equals(other))
         { return false; }

         return Equals(other as OperatorFilter);
      }

      public virtual bool Equals(OperatorFilter other)
      {
         if (other == null)
         { return false; }

         if (OperatorType != other.OperatorType)
         { return false; }

         return Operands.SequenceEqual(other.Operands);
      }
   }

}
