/*
 * Writes a text report of the functional signatures of a program tree's blocks to a stream as
 * ASCII. Visualize(tree) prints the root's name, type and signatures, then visits each child as a
 * runtime group. Each runtime group visits its F-objects one level deeper, and each F-object
 * visits its children. Code, data and library blocks print their name and type, with their
 * signatures one level deeper; code blocks also print a propagation system signature. Signature
 * containers print a header followed by each signature or proxy. The writer is closed once the
 * tree is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.FPlugin.VisualizationV13
{
   [UsedImplicitly]
   internal class TextVisualizer : IVisualizer
   {
      #region Construction and Destruction

      /// <summary>
      /// Characters outside ASCII in names or identifiers are written as '?'. The caller's stream
      /// is closed at the end of Visualize(tree).
      /// </summary>
      public TextVisualizer(Stream stream)
      {
         m_Writer = new StreamWriter(stream, Encoding.ASCII);
      }

      #endregion

      #region IVisualizer Members

      public void Visualize(IFProgramFETree tree)
      {
         m_Writer.WriteLine();
         m_Writer.WriteLine("Overview of block functional signatures");
         m_Writer.WriteLine("=======================================");

         // There is no null check. A null tree survives the cast but throws NullReferenceException
         // when Name is read.
         var rootElement = (IContainerFunctionalElement)tree;
         // The root line has no leading newline. Its signature header follows at level 0, on a new
         // line with no tabs.
         m_Writer.Write("{0} Type: {1}", rootElement.Name, rootElement.FEType);
         rootElement.FSignatures.Visualize(this, 0);

         // Every child is cast to a runtime group, so a child of any other kind throws
         // InvalidCastException.
         foreach (var child in rootElement.Children)
         {
            ((IRuntimegroupFETree)child).Visualize(this, 1);
         }

         m_Writer.Flush();
         // Closing the writer closes the underlying stream, so the instance cannot write a second
         // report.
         m_Writer.Close();
      }

      public void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level)
      {
         if (runtimegroupFeTree == null)
         {
            throw new ArgumentNullException("runtimegroupFeTree");
         }

         WriteStartIndents(level);
         // WriteLine ends the element line, and the signature header then opens with another
         // newline. The result is a blank line between them, for example "\n\t- RG Type: T\n\n\t
         // Calculated FSignatures:".
         m_Writer.WriteLine("- {0} Type: {1}", runtimegroupFeTree.Name, runtimegroupFeTree.FEType);
         ((IFunctionalElement)runtimegroupFeTree).FSignatures.Visualize(this, level);

         // The signature header stays at the element's own level, while the F-objects are indented
         // one tab deeper.
         level++;
         foreach (var fob in runtimegroupFeTree)
         {
            fob.Visualize(this, level);
         }
      }

      public void Visualize(IFobFunctionalElement visObject, int level)
      {
         if (visObject == null)
         {
            throw new ArgumentNullException("visObject");
         }

         WriteStartIndents(level);
         // As with runtime groups, WriteLine followed by the header's newline leaves a blank line
         // before the signatures.
         m_Writer.WriteLine("- {0} Type: {1}", visObject.Name, visObject.FEType);
         visObject.FSignatures.Visualize(this, level);

         level++;
         foreach (var child in visObject)
         {
            child.Visualize(this, level);
         }
      }

      /// <summary>
      /// Unlike runtime groups and F-objects, blocks use Write, so no blank line appears. They also
      /// raise the level before the signatures, so the header sits one tab deeper than the block
      /// line.
      /// </summary>
      public void Visualize(CodeBlockFunctionalElement visObject, int level)
      {
         if (visObject == null)
         {
            throw new ArgumentNullException("visObject");
         }

         WriteStartIndents(level);
         m_Writer.Write("- {0} Type: {1}", visObject.Name, visObject.FEType);

         level++;
         visObject.FSignatures.Visualize(this, level);

         // The additional properties use the same raised level as the signature header.
         VisualizeAdditionalProperties(visObject, level);
      }

      public void Visualize(DataBlockFunctionalElement visObject, int level)
      {
         if (visObject == null)
         {
            throw new ArgumentNullException("visObject");
         }

         WriteStartIndents(level);
         m_Writer.Write("- {0} Type: {1}", visObject.Name, visObject.FEType);

         level++;
         visObject.FSignatures.Visualize(this, level);
      }

      public void Visualize(LibraryCodeBlockFunctionalElement visObject, int level)
      {
         if (visObject == null)
         {
            throw new ArgumentNullException("visObject");
         }

         WriteStartIndents(level);
         m_Writer.Write("- {0} Type: {1}", visObject.Name, visObject.FEType);

         level++;
         visObject.FSignatures.Visualize(this, level);
      }

      public void Visualize(DBStateImpactFunctionalElement visObject)
      {
         // No visualization needed.
      }

      public void Visualize(ImpactFunctionalElement visObject)
      {
         // No visualization needed.
      }

      public void Visualize(ReferenceObjectFunctionalElement visObject)
      {
         // No visualization needed.
      }

      public void Visualize(DBReferenceObjectFunctionalElement visObject)
      {
         // No visualization needed.
      }

      public void Visualize(BaseFunctionalElement visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(GroupFunctionalElement visObject, int level)
      {
         // No visualization needed.
      }

      /// <summary>
      /// The header is written at the given level and each entry at level + 1. At level 2, for
      /// example, the header has two tabs and each signature has three tabs followed by "   - ".
      /// </summary>
      public void Visualize(FSignatureContainer visObject, int level)
      {
         if (visObject == null)
         {
            throw new ArgumentNullException("visObject");
         }

         WriteStartIndents(level);
         m_Writer.Write("  Calculated FSignatures:");

         // Print all signatures
         foreach (var signature in visObject)
         {
            signature.Visualize(this, level + 1);
         }
      }

      public void Visualize(SignatureList visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(ImpactList visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(IFSignature visObject, int level)
      {
         if (visObject == null)
         {
            throw new ArgumentNullException("visObject");
         }

         WriteStartIndents(level);
         // BitWidth is read through a cast to IFSignaturePartVisualizable, so a signature that
         // does not implement it throws InvalidCastException. The signature value is formatted by
         // its ToString.
         m_Writer.Write(
            "   - '{0}' Type:{1}, Sig: {2}",
            visObject.Identifier,
            ((IFSignaturePartVisualizable)visObject).BitWidth,
            visObject.SignatureValue);
      }

      /// <summary>
      /// A proxy prints only its identifier and value, with no type width.
      /// </summary>
      public void Visualize(FSignatureProxy visObject, int level)
      {
         if (visObject == null)
         {
            throw new ArgumentNullException("visObject");
         }

         WriteStartIndents(level);
         m_Writer.Write(
            "   - '{0}' Sig: {1}",
            visObject.Identifier,
            visObject.SignatureValue);
      }

      public void Visualize(IFSignaturePart visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(FSignaturePartReferenceResolution visObject, int level)
      {
         // No visualization needed.
      }

      public void VisualizeInterfaceRefs(OrderedKeyDictionary<string, IFunctionalElement> visObject, int level)
      {
         // No visualization needed.
      }

      public void Visualize(DedicatedReferences visObject)
      {
         // No visualization needed.
      }

      public void Visualize(IGlobalReferenceHandler visObject, int level)
      {
         // No visualization needed.
      }

      public void VisualizeChildren(IEnumerable<IFunctionalElement> visObject, int level)
      {
         if (visObject == null)
         {
            throw new ArgumentNullException("visObject");
         }

         WriteStartIndents(level);
         // Count() enumerates the whole sequence once, and the loop below enumerates it a second
         // time.
         m_Writer.Write(
            " o '{0}' Count:{1} ",
            "ChildrenElements",
            visObject.Count());
         
         // Visualize elements
         foreach (var child in visObject)
         {
            child.Visualize(this, level + 1);
         }
      }

      #endregion

      #region Implementation Details

      private void WriteStartIndents(int count)
      {
         m_Writer.Write(m_Writer.NewLine);
         for (int i = 0; i < count; i++)
         {
            m_Writer.Write('\t');
         }
      }

      /// <summary>
      /// Writes a header at the given level and the propagation system signature one tab deeper.
      /// The signature is formatted by its ToString and followed by a trailing space.
      /// </summary>
      private void VisualizeAdditionalProperties(CodeBlockFunctionalElement visObject, int level)
      {
         WriteStartIndents(level);
         m_Writer.Write("  Additional properties:");

         level++;
         WriteStartIndents(level);
         m_Writer.Write(
            "   - 'PropagationSystemSignature' Sig: {0} ",
            visObject.PropagationSystemSignature);
      }

      #endregion

      #region Fields

      private readonly StreamWriter m_Writer;

      #endregion
   }
}
