using System;
using System.Xml;

using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolTableCollections;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ErrorFeedback;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.FromFLG;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.Result;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ToFLG;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;



namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.DLC
{
    using XmlReader = System.Xml.XmlReader;
    using XmlWriter = System.Xml.XmlWriter;
   /// <summary>
   /// Represents the serializer for FLG
   /// </summary>
   /// <since version="V18">Private</since>
   internal class FLGNetSerializer : IFLGNetSerializer
   {
      /// <summary>
      /// <see cref="IIdentManager"/>. Could be null.
      /// </summary>
      private IIdentManager m_IdentManager;

      /// <summary>
      /// Holds the <see cref="INetSerializer"/>
      /// </summary>
      private INetSerializer m_NetSerializer;

      /// <summary>
      /// Holds the <see cref="IFLDNetSerializerFactoryDependeny"/>
      /// </summary>
      private IFLDNetSerializerFactoryDependeny m_Dependency;

      /// <summary>
      /// Holds the <see cref="ICompileUnit"/>
      /// </summary>
      private ICompileUnit m_CompileUnit;

        /// <summary>
        /// Holds the <see cref="IOperandTypeStringConverter"/>
        /// </summary>
        private IOperandTypeStringConverter m_OperandTypeStringConverter;

        /// <summary>
      /// Constructor of <see cref="FLGNetSerializer"/>
      /// </summary>
      /// <param name="dependency"><see cref="IFLDNetSerializerFactoryDependeny"/></param>
      /// <because>Activator type must be public</because>
      /// <since version="V18">Private</since>
      public FLGNetSerializer(IFLDNetSerializerFactoryDependeny dependency)
      {
         if (dependency == null)
         {
            throw new ArgumentNullException(nameof(dependency));
         }

         m_Dependency = dependency;
         // These values are captured once; later changes on the dependency object are not seen by
         // the read and write callbacks.
         m_IdentManager = m_Dependency.IdentManager;
         m_CompileUnit = m_Dependency.CompileUnit;
         m_OperandTypeStringConverter = m_Dependency.OperandTypeStringConverter;

         // This instance is not used by the public methods, which each build a fresh serializer
         // through GetNewNetSerializer.
         m_NetSerializer = GetNewNetSerializer();
      }

      /// <summary>
      /// Gets a new <see cref="INetSerializer"/>
      /// </summary>
      /// <returns>new <see cref="INetSerializer"/></returns>
      /// <since version="V18">Private</since>
      private INetSerializer GetNewNetSerializer()
      {
         var factory = new NetSerializerFactory(m_Dependency);
         INetSerializer netSerializer;

         // The legacy flag picks the serializer implementation, so reading, writing and versioning
         // all follow this one switch.
         if (m_Dependency.UseLegacySupport)
         {
            netSerializer = factory.GetNewLegacyFldNetSerializerInstance();
         }
         else
         {
            netSerializer = factory.GetNewFldNetSerializerInstance();
         }

         return netSerializer;
      }

      /// <summary>
      /// Tries to read version and raw net content from xml.
      /// </summary>
      /// <param name="xmlReader">XmlReader for reading. It must be positioned at the FLD element.</param>
      /// <param name="factoryMethodForNetWriter"><see cref="FactoryMethodForNetWriterType"/></param>
      /// <returns>Result of the process</returns>
      /// <since version="V18">Private</since>
      public ISerializationResultForFLG TryReadXml(XmlReader xmlReader, FactoryMethodForNetWriterType factoryMethodForNetWriter)
      {
         if (xmlReader == null)
         {
            throw new ArgumentNullException(nameof(xmlReader));
         }
         if (factoryMethodForNetWriter == null)
         {
            throw new ArgumentNullException(nameof(factoryMethodForNetWriter));
         }

         // A new serializer per call keeps state from one read separate from the next.
         var netSerializer = GetNewNetSerializer();
         bool contentHasBeenChanged = false;

         // The inner result is wrapped so callers see the FLG result type and not the generic one.
         return new SerializationResultForFLG(netSerializer.TryReadXml(xmlReader, //
                                                                       (errorFeedback, readVersion, scenario) =>
                                                                       {
                                                                          // The caller's net writer gets the FLG view of the
                                                                          // error feedback, while FLDToFLG reports into the
                                                                          // underlying feedback object.
                                                                          IErrorFeedbackForFLG newErrorFeedbackForFLG = new ErrorFeedbackForFLG(errorFeedback);
                                                                          // The version read from the XML is passed on so the
                                                                          // writer can handle content from older formats.
                                                                          var exchangeFLDContentForFLG = factoryMethodForNetWriter(newErrorFeedbackForFLG, readVersion);
                                                                          return FLDToFLG.Create(errorFeedback, m_IdentManager, m_CompileUnit, m_OperandTypeStringConverter, exchangeFLDContentForFLG, scenario);
                                                                       }, //
                                                                       contentChanged => contentHasBeenChanged = contentChanged, //
                                                                       SerializationSzenario.FLG));
      }

      /// <summary>
      /// Tries to write version and raw net content to xml.
      /// </summary>
      /// <param name="factoryMethodForNetReader"><see cref="FactoryMethodForNetReaderType"/> to create the net for serialization</param>
      /// <param name="xmlWriter">XmlWriter for writing. Root element of FLD block. </param>
      /// <param name="version">Version to use. If null <see cref="GetXmlVersionForWrite"/> is used to write the newest version.</param>
      /// <returns>Result of the process</returns>
      /// <since version="V18">Private</since>
      public ISerializationResultForFLG TryWriteXml(FactoryMethodForNetReaderType factoryMethodForNetReader, XmlWriter xmlWriter, Version version = null)
      {
         if (factoryMethodForNetReader == null)
         {
            throw new ArgumentNullException(nameof(factoryMethodForNetReader));
         }
         if (xmlWriter == null)
         {
            throw new ArgumentNullException(nameof(xmlWriter));
         }

         var netSerializer = GetNewNetSerializer();

         return new SerializationResultForFLG(netSerializer.TryWriteXml(//
                                                                        (errorFeedback, exchangeFLDContent, szenario2) =>
                                                                        {
                                                                           IErrorFeedbackForFLG newErrorFeedbackForFLG = new ErrorFeedbackForFLG(errorFeedback);
                                                                           // The FLD content is converted into its FLG form
                                                                           // before the caller's factory builds the net reader
                                                                           // from it.
                                                                           var exchangeFLDContentForFLG = FLDFromFLG.Create(errorFeedback, m_IdentManager, m_CompileUnit, exchangeFLDContent, SerializationSzenario.FLG);
                                                                           // The caller's reader is wrapped so the generic
                                                                           // serializer can consume it.
                                                                           return new NetReaderFromFLG(factoryMethodForNetReader(newErrorFeedbackForFLG, exchangeFLDContentForFLG));
                                                                        }, //
                                                                        xmlWriter, //
                                                                        version, //
                                                                        SerializationSzenario.FLG));
      }

      /// <summary>
      /// Gets a new <see cref="IErrorFeedbackForFLG"/>
      /// </summary>
      /// <returns>new <see cref="IErrorFeedbackForFLG"/></returns>
      /// <since version="V18">Private</since>
      public IErrorFeedbackForFLG GetNewErrorFeedback()
      {
         // The feedback comes from a fresh serializer that honours the current legacy flag, then
         // is wrapped for FLG callers.
         return new ErrorFeedbackForFLG(GetNewNetSerializer().GetNewErrorFeedback());
      }

      /// <summary>
      /// Gets the newest version that will be written with the current implementation
      /// </summary>
      /// <returns>The newest version</returns>
      /// <since version="V18">Private</since>
      public Version GetXmlVersionForWrite()
      {
         // The answer depends on the legacy flag, because each serializer implementation reports
         // its own newest version.
         return GetNewNetSerializer().GetXmlVersionForWrite();
      }
   }
}
