/*
 * Writes a plain-text listing of the IO wirings in a program tree to a stream as ASCII.
 * Visualize(tree) writes a heading and then asks the tree's IoWirings element to visualize itself
 * with this visitor at level 1. A group prints its name, its order and its signature values in one
 * parenthesised line, then its children sorted by name inside braces, each nesting level indented
 * one tab deeper. Elements of other kinds write nothing here. The end of the tree visit closes the
 * writer, so one instance serves one tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.FPlugin.VisualizationV13
{
   [UsedImplicitly]
   internal class IoWiringsVisualizer : IVisualizer
   {
      #region Construction and Destruction

      /// <summary>
      /// The writer wraps the caller's stream. With ASCII encoding, characters outside ASCII in
      /// names come out as '?'.
      /// </summary>
      public IoWiringsVisualizer(Stream stream)
      {
         m_Writer = new StreamWriter(stream, Encoding.ASCII);
      }

      #endregion

      #region IVisualizer Members

      public void Visualize(IFProgramFETree tree)
      {
         if (tree == null)
         {
            throw new ArgumentNullException("tree");
         }

         m_Writer.WriteLine();
         m_Writer.WriteLine("IoWirings");
         m_Writer.WriteLine("=======================================");

         // At level 1 the first group line starts with a newline and one tab.
         tree.IoWirings.Visualize(this, 1);

         m_Writer.Flush();
         // Close also closes the stream passed to the constructor. Any later write through this
         // instance throws ObjectDisposedException.
         m_Writer.Close();
      }

      /// <summary>
      /// Example: a group 'A' at level 1 whose order prints as X and which holds signatures 5 and 7
      /// gives "\n\tGroup 'A' (X [5] [7])\n\t{", then its children at level 2, then "\n\t}".
      /// </summary>
      public void Visualize(GroupFunctionalElement visObject, int level)
      {
         if (visObject == null)
         {
            throw new ArgumentNullException("visObject");
         }

         WriteStartIndents(level);

         m_Writer.Write("Group '{0}' ({1}", visObject.Name, visObject.Order.ToString());

         m_CurrentGroupIsOrdered = visObject.Order == FSignatureOrderAlgorithm.OrderVariant;
         // Signatures land inside the parentheses on the same line because the signature overload
         // writes no newline.
         visObject.FSignatures.Visualize(this, level);

         m_Writer.Write(")");

         WriteStartIndents(level);
         m_Writer.Write("{");
         // The group is passed as its own sequence of child elements, so its children are written
         // between the braces one tab deeper.
         VisualizeChildren(visObject, level);
         WriteStartIndents(level);
         m_Writer.Write("}");
      }

      public void Visualize(FSignatureContainer visObject, int level)
      {
         if (visObject == null)
         {
            throw new ArgumentNullException("visObject");
         }

         // Print all signatures
         foreach (var signature in visObject)
         {
            signature.Visualize(this, level + 1);
         }
      }

      public void VisualizeChildren(IEnumerable<IFunctionalElement> visObject, int level)
      {
         if (visObject == null)
         {
            throw new ArgumentNullException("visObject");
         }

         // Sorting by name gives output that does not depend on the stored child order. Children
         // with equal names keep their original relative order, because OrderBy is a stable sort.
         foreach (var child in visObject.OrderBy(t => t.Name))
         {
            child.Visualize(this, level + 1);
         }
      }

      public void Visualize(IFSignature visObject, int level)
      {
         if (visObject == null)
         {
            throw new ArgumentNullException("visObject");
         }

         // Prints the value as an unsigned decimal with a leading space, for example " [42]". The
         // level argument is not used.
         m_Writer.Write(" [{0}]", visObject.SignatureValue.GetValue<ulong>());
      }

      public void Visualize(SignatureList visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(IFSignaturePart visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(IGlobalReferenceHandler visObject, int level)
      {
         // No visualization needed.
      }
      public void Visualize(BaseFunctionalElement visObject, int level)
      {
          // No visualization needed.
      }

      public void Visualize(DedicatedReferences visObject)
      {
         // No visualization needed.
      }

      public void Visualize(ImpactList visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(FSignatureProxy visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(FSignaturePartReferenceResolution visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(DBStateImpactFunctionalElement visObject)
      {
         // No visualization needed.
      }

      public void Visualize(ImpactFunctionalElement visObject)
      {
         // No visualization needed.
      }

      public void Visualize(DBReferenceObjectFunctionalElement visObject)
      {
         // No visualization needed.
      }

      public void Visualize(ReferenceObjectFunctionalElement visObject)
      {
         // No visualization needed.
      }

      public void Visualize(LibraryCodeBlockFunctionalElement visObject, int level)
      {
         // No visualization needed.
      }
      public void Visualize(CodeBlockFunctionalElement visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(DataBlockFunctionalElement visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(IFobFunctionalElement visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level)
      {
         // No visualization needed.
      }

      public void VisualizeInterfaceRefs(OrderedKeyDictionary<string, IFunctionalElement> visObject, int level)
      {
         // No visualization needed.
      }

      #endregion

      #region Implementation Details

      /// <summary>
      /// Each call starts a new line using the writer's NewLine and then writes count tabs. A count
      /// of zero or less yields only the line break.
      /// </summary>
      private void WriteStartIndents(int count)
      {
         m_Writer.Write(m_Writer.NewLine);
         for (int i = 0; i < count; i++)
         {
            m_Writer.Write('\t');
         }
      }
      #endregion

      #region Fields

      private readonly StreamWriter m_Writer;
      private bool m_CurrentGroupIsOrdered;

      #endregion
   }
}
