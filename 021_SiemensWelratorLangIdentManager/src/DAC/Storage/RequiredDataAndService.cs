/*
 * Defines two argument bundles. One carries the XML reader and the services needed to load ident
 * data; the other carries the ident data, XML writer, external link index and serializer needed to
 * store it. Both validate their arguments once in the constructor and expose them as properties
 * with private setters.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    using System;
    using System.Xml;
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
    using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;

    internal class RequiredDataAndServiceForLoad : IRequiredDataAndServicesForLoad
    {
        /// <summary>
        /// A null reader, link collection service, serializer or parse constants throws
        /// ArgumentNullException; identBL is stored without a check, so IdentBusinessLogic may be
        /// null.
        /// </summary>
        public RequiredDataAndServiceForLoad(
            XmlReader xmlReader,
            IFixedIndexLinkCollectionService fixedIndexLinkCollectionService,
            IImTypeStringSerializer imTypeStringSerializer,
            IdentBusinessLogics identBL,
            IParseConstants parserConstants)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (fixedIndexLinkCollectionService == null)
            {
                throw new ArgumentNullException("fixedIndexLinkCollectionService");
            }

            if (imTypeStringSerializer == null)
            {
                throw new ArgumentNullException("imTypeStringSerializer");
            }

            if (parserConstants == null)
            {
                throw new ArgumentNullException("parserConstants");
            }

            FixedIndexLinkCollectionService = fixedIndexLinkCollectionService;
            XmlReader = xmlReader;
            ImTypeStringSerializer = imTypeStringSerializer;
            IdentBusinessLogic = identBL;
            ParseConstants = parserConstants;
        }

        public IFixedIndexLinkCollectionService FixedIndexLinkCollectionService { get; private set; }

        public XmlReader XmlReader { get; private set; }

        public IImTypeStringSerializer ImTypeStringSerializer { get; private set; }

        public IdentBusinessLogics IdentBusinessLogic { get; private set; }

        public IParseConstants ParseConstants { get; private set; }
    }

    internal class RequiredDataAndServiceForStore : IRequiredDataAndServicesForStore
    {
        /// <summary>
        /// identData, writer, externalLink and imTypeStringSerializer must not be null; logic is
        /// stored as given, so IdentBl may be null.
        /// </summary>
        public RequiredDataAndServiceForStore(
            TempIdentData identData,
            IdentBusinessLogics logic,
            XmlWriter writer,
            FixedIndex externalLink,
            IImTypeStringSerializer imTypeStringSerializer)
        {
            if (identData == null)
            {
                throw new ArgumentNullException("identData");
            }

            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (externalLink == null)
            {
                throw new ArgumentNullException("externalLink");
            }

            if (imTypeStringSerializer == null)
            {
                throw new ArgumentNullException("imTypeStringSerializer");
            }


            ExternalLink = externalLink;
            IdentBl = logic;
            IdentData = identData;
            XmlWriter = writer;
            ImTypeStringSerializer = imTypeStringSerializer;
        }

        public FixedIndex ExternalLink
        {
            get;
            private set;
        }

        public IdentBusinessLogics IdentBl
        {
            get;
            private set;
        }

        public TempIdentData IdentData
        {
            get;
            private set;
        }

        public XmlWriter XmlWriter
        {
            get;
            private set;
        }
        public IImTypeStringSerializer ImTypeStringSerializer { get; private set; }
    }
}
