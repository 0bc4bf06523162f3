/*
 * Sits between the FL network serialization front end and an exchange strategy. Each public call
 * first settles the XML version where one is needed, then hands the work and the given reader or
 * writer factory to a new INetSerializerStrategy from the injected factory. The write version
 * comes from GetXmlVersionForWrite, which looks at the feature set of the compile unit's parent
 * PLC. Reading runs inside a registration scope of the syntax check and parser container when one
 * was supplied, and the class keeps no state beyond its three constructor values.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Impl
{
    internal class NetSerializer : INetSerializer
    {
        /// <summary>
        /// CompileUnit - Der Fl-Network knollen.
        /// </summary>
        private ICompileUnit m_CompileUnit;

        /// <summary>
        /// Text-Geschichte
        /// </summary>
        private IFLDNetSyntaxCheckAndParserContainer m_SyntaxCheckAndParserContainer;

        /// <summary>
        /// Behandelt das Serialisieren.
        /// </summary>
        private Func<INetSerializerStrategy> m_NetSerializerStrategyFactory;

        /// <summary>
        /// Ctor
        /// </summary>
        public NetSerializer(ICompileUnit compileUnit, IFLDNetSyntaxCheckAndParserContainer syntaxCheckAndParserContainer, Func<INetSerializerStrategy> netSerializerStrategyFactory)
        {
            // A container is only required when a compile unit is given; with no compile unit both
            // may be null, and TryReadXml then skips the registration.
            if (compileUnit != null && syntaxCheckAndParserContainer == null) throw new ArgumentNullException("syntaxCheckAndParserContainer");
            if (netSerializerStrategyFactory == null) throw new ArgumentNullException("netSerializerStrategyFactory");

            m_CompileUnit = compileUnit;
            m_SyntaxCheckAndParserContainer = syntaxCheckAndParserContainer;
            m_NetSerializerStrategyFactory = netSerializerStrategyFactory;
        }

        private ICompileUnit CompileUnit { get { return m_CompileUnit; } }

        /// <summary>
        /// Container der die 
        /// </summary>
        private IFLDNetSyntaxCheckAndParserContainer SyntaxCheckAndParserContainer { get { return m_SyntaxCheckAndParserContainer; } }

        private Version GetXmlVersionForWrite()
        {
			 // V11 is the fallback whenever there is no compile unit, no core object, no feature
			 // set provider or no feature set.
			 var version = Legacy.XmlStrings.XmlStringsV11.Values.Version_V11;
			 if(CompileUnit != null && CompileUnit.CoreObject != null)
			 {
				 // A null Parent gives a null provider, and the ?. chain then leaves
				 // featureSetProvider null, so the V11 fallback stays.
				 var targetInfoProvider = (ITargetInfoProvider)CompileUnit.Parent;
				 var featureSetProvider = targetInfoProvider?.PLC?.FeatureSetProvider;
				 // The mask test is true only if the UnsupportedFLGFeatures bit is set, whatever
				 // other error bits come with it; in that case V14 is used and the feature set is
				 // not consulted.
				 if(featureSetProvider != null && (featureSetProvider.GetFeatureSetError() & FeatureSetError.UnsupportedFLGFeatures) == FeatureSetError.UnsupportedFLGFeatures)
				 {
					 version = XmlStrings.XmlStringsV14.Values.Version_V14;
				 }
				 else if(featureSetProvider != null)
				 {
					var featureSet = featureSetProvider.GetFeatureSet<IFLGFeatureSet>();
					if(featureSet != null)
					{
						version = featureSet.GetXmlVersion();
					}	
				 }
			 }	
			 return version;
        }
        #region Private Methode

        /// <summary>
        /// Each call builds a new strategy, so no state from one read, write or copy carries into
        /// the next.
        /// </summary>
        private INetSerializerStrategy GetNewNetSerializerForExchangeInterface()
        {
            return m_NetSerializerStrategyFactory.Invoke();
        }

        #endregion
        #region Interface Methode

        /// <summary>
        /// Schreibt die FLD-Xml in den Netzwercontext.
        /// </summary>
        public ISerializationResult TryReadXml(System.Xml.XmlReader xmlReader, FactoryMethodForNetWriter factoryMethodForNetWriter, Action<bool> contentHasBeenChanged, SerializationSzenario szenario)
        {
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");
            // OnDispose.DoNothing gives the using block something to dispose when no container
            // exists, so reading runs the same way with or without one.
            using (SyntaxCheckAndParserContainer == null ? OnDispose.DoNothing() : SyntaxCheckAndParserContainer.Register())
            {
                return GetNewNetSerializerForExchangeInterface().ReadXml(xmlReader, factoryMethodForNetWriter, contentHasBeenChanged, szenario);
            }
        }

        /// <summary>
        /// Schreibt die FLD-Xml in einen xml-Strem.
        /// </summary>
        public ISerializationResult TryWriteXml(FactoryMethodForNetReader factoryMethodForNetReader, System.Xml.XmlWriter writer, Version version, SerializationSzenario szenario)
        {
            // Check Parameter
            if (writer == null) throw new ArgumentNullException("writer");

            // Wenn keine versionsnummer angegeben wurde, wird die aktuelle 
            //Schreibversion hier gesetzt.
            if (null == version)
            {
                // A version given by the caller is kept as is; only null falls back to the version
                // derived from the target.
                version = this.GetXmlVersionForWrite();
            }

            if (factoryMethodForNetReader == null)
            {
                throw new ArgumentNullException("factoryMethodForNetReader");
            }

            // Only an XmlTextWriter has a Formatting property, so other writer types keep their
            // own settings.
            if (writer is System.Xml.XmlTextWriter) ((System.Xml.XmlTextWriter)writer).Formatting = System.Xml.Formatting.Indented;
            return GetNewNetSerializerForExchangeInterface().WriteXml(factoryMethodForNetReader, writer, version, szenario);
        }

        public IExchangeFLDContentCurrent CopyTo(FactoryMethodForNetWriter factoryMethodForNetWriter, SerializationSzenario scenario, out IErrorFeedback errorFeedback)
        {
            // Unlike CopyToFLG, this overload takes no version from the caller and always uses the
            // derived one.
            Version version = GetXmlVersionForWrite();

            return GetNewNetSerializerForExchangeInterface().CopyTo(version, factoryMethodForNetWriter, scenario, out errorFeedback);
        }

        /// <summary>
        /// Ebenfalls zum Rechnen unabhängig von der IdentManagerDB.
        /// </summary>
        public bool CopyTo(FactoryMethodForNetReader factoryMethodForNetReader, IErrorFeedback errorFeedback,
            IExchangeFLDContentCurrent netVisitor, SerializationSzenario scenario)
        {
            // This overload passes no version on; the strategy works only from the given reader
            // factory and visitor.
            return GetNewNetSerializerForExchangeInterface().CopyTo(factoryMethodForNetReader, errorFeedback, netVisitor, scenario);
        }

        public bool CopyToFLG(FactoryMethodForNetReader factoryMethodForNetReader, IErrorFeedbackForFLG errorFeedback, IExchangeFLDContentForFLG netVisitor, SerializationSzenario scenario)
        {
            return GetNewNetSerializerForExchangeInterface().CopyToFLG(factoryMethodForNetReader, errorFeedback, netVisitor, scenario);
        }

        public IExchangeFLDContentForFLG CopyToFLG(Version readFLDXmlVersion, FactoryMethodForNetWriter factoryMethodForNetWriter, out IErrorFeedbackForFLG errorFeedback, SerializationSzenario scenario)
        {
            // Null falls back to the derived write version, as in TryWriteXml.
            if (readFLDXmlVersion == null) readFLDXmlVersion = GetXmlVersionForWrite();

            return GetNewNetSerializerForExchangeInterface().CopyToFLG(readFLDXmlVersion, factoryMethodForNetWriter, out errorFeedback, scenario);
        }

        public IErrorFeedback GetNewErrorFeedback()
        {
            // The feedback object comes from a strategy that is created only for this call and
            // then dropped.
            IErrorFeedback errorFeedback = GetNewNetSerializerForExchangeInterface().GetNewErrorFeedback();
            return errorFeedback;
        }
       
       /// <summary>
       /// The explicit interface member forwards to the private method, so both share the same
       /// version logic.
       /// </summary>
       Version INetSerializer.GetXmlVersionForWrite()
        {
            return GetXmlVersionForWrite();
        }

        /// <summary>
        /// Used for FLG add on stuff
        /// </summary>
        public bool CopyToFLGContent(FactoryMethodForNetReader factoryMethodForNetReader, IFLGContent destFLG)
        {
            // Both FLG content copies use the derived version; neither accepts one from the
            // caller.
            var version = GetXmlVersionForWrite();
            return GetNewNetSerializerForExchangeInterface().CopyToFLGContent(version, factoryMethodForNetReader, destFLG);
        }

        /// <summary>
        /// Used for FLG add on stuff
        /// </summary>
        public bool CopyFromFLGContent(FactoryMethodForNetWriter factoryMethodForNetWriter, IFLGContent sourceFLG)
        {
            var version = GetXmlVersionForWrite();
            return GetNewNetSerializerForExchangeInterface().CopyFromFLGContent(version, factoryMethodForNetWriter, sourceFLG);
        }
        #endregion
    }
}
