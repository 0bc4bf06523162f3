/*
 * Builds the compressed XML payloads (IFR data) for blocks, user data types, tags and global
 * constants, filtering multilingual texts to the cultures configured for the controller target.
 * Each generator writes XML through an XmlWriter into a compress stream from a lazily loaded zlib
 * service, and that stream writes into a PEMemoryStream. The resulting buffer becomes one byte[]
 * entry in a dictionary keyed by a running index, a compile-unit RefID or an artifact index. The
 * Value overloads then copy each entry into a sparse-array Value at the same index. The working
 * context, the cached zlib service and the failsafe classifier are shared instance state, and both
 * services are dropped once the context is seen detached. IsBodyIFRRequired decides whether ident,
 * body, network comment and network title data are produced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainModel.Comments;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOL.Online;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal.Model;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Model.Tags;
using Siemens.Welrator.Lang.Model.Types;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders;
using Siemens.Welrator.PlcLanguages.BlockLogic.IFR;
using Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.XrefInformation;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.SplBlockLogic.UI.PlusBinary;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using PLCFamilyProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using static Siemens.Welrator.PlcLanguages.Xml;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides all given functions in order to create zlib-compressed and serialized IFR data.
    /// </summary>
    public abstract class IFRManager
    {
        /// <summary>
        /// Create new instance of IFR manager
        /// </summary>
        /// <param name="context">IDLC object frame</param>
        /// <returns>IFR manager instance</returns>
        public static IFRManager Create(IWorkingContext context)
        {
            // Every instance created through this factory is the nested V12 implementation, so the
            // dictionary version it reports is BlockDictionaryVersion_V12.
            return new IFRManager_V12(context);
        }

        /// <summary>
        /// Shared error reporter for sparse-array failures: the create and fill helpers report
        /// errors through it and then return null or return early instead of throwing.
        /// </summary>
        private readonly OmspErrorHandling m_ErrorHandling = new OmspErrorHandling();
        /// <summary>
        /// Cached zlib service, filled on first use by InitializeZLibBackField and set back to null
        /// once the working context is found detached or detaching.
        /// </summary>
        private IZLib m_BackingFieldZLib;

        /// <summary>
        /// Not readonly: InitializeZLibBackField sets it to null when the context is detached or
        /// detaching, after which this instance can no longer load any service.
        /// </summary>
        private IWorkingContext m_WorkingContext;
        /// <summary>
        /// Lazily loaded failsafe classifier consulted by IsBodyIFRRequired; it stays null while no
        /// working context is available.
        /// </summary>
        private IClassifier m_FailSafeClassifier;

        protected IFRManager(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        /// <summary>
        /// In order to avoid slowdowns during OMS-calls the BackingField of the ZLib-Object can be initialized readily.
        /// </summary>
        public void InitializeForAsycUse()
        {
            // Loading the service here moves the cost of the load out of later calls; if the
            // context is already detached, this call instead clears the cached service and the
            // context.
            InitializeZLibBackField();
        }

        /// <summary>
        /// Version tag passed to several compress streams; some generators in the nested class pass
        /// BlockDictionaryVersion_V12 directly instead of reading this property.
        /// </summary>
        public abstract DictionaryVersionType DictionaryVersionType { get; }

        #region generating methods for blocks and UDT

        /// <summary>
        /// Texts and IFR kinds come in pairs: one overload returns the raw per-key data, and the
        /// other packs that data into a sparse-array Value.
        /// </summary>
        public abstract Siemens.Automation.OMSPlus.Managed.Value GetIfrForBlockComment(IIECPLObject block, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType);
        public abstract IDictionary<CultureInfo, string> GetIfrForBlockComment(IIECPLObject block);

        public abstract Siemens.Automation.OMSPlus.Managed.Value GetIfrForBlockTitle(IIECPLObject block, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType);
        public abstract IDictionary<CultureInfo, string> GetIfrForBlockTitle(IIECPLObject block);

        /// <summary>
        /// Creates a sparse-array Value for on-line services that block instances require.
        /// </summary>
        /// <param name="block">An <see cref="IBlock"/> instance. Must not be null.</param>
        /// <param name="valueType">Determines the type of returned value.</param>
        /// <param name="multiBinaryTransformHandling"></param>
        /// <returns>Returns <see cref="Value"/> instance whose type is determined by <paramref name="valueType"/>. If either the arguments or all intermediate instances have been determined to be invalid then this value is determined to be <see langword="null"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="block"/> is null".</exception>
        public abstract Siemens.Automation.OMSPlus.Managed.Value GetIfrForBodyDescription(IBlock block, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType, IMultiBinaryTransformHandling multiBinaryTransformHandling = null);
        /// <summary>
        /// Keys of the returned dictionary are compile-unit RefIDs, plus artifact indexes when
        /// binary transform handling is supplied.
        /// </summary>
        public abstract Dictionary<uint, byte[]> GetIfrForBodyDescription(IBlock block, IMultiBinaryTransformHandling multiBinaryTransformHandling);

        public abstract Siemens.Automation.OMSPlus.Managed.Value GetIfrForNetworkTitles(IBlock block, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType);
        public abstract Dictionary<uint, byte[]> GetIfrForNetworkTitles(IBlock block);

        public abstract Siemens.Automation.OMSPlus.Managed.Value GetIfrForNetworkComments(IBlock block, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType);
        public abstract Dictionary<uint, byte[]> GetIfrForNetworkComments(IBlock block);

        /// <summary>
        /// In the V12 implementation, key 0 holds the interface line comments and the other keys
        /// are compile-unit RefIDs.
        /// </summary>
        public abstract IReadOnlyDictionary<uint, byte[]> GetIfrForLineComments(IIECPLObject iecplObject);
        public abstract Siemens.Automation.OMSPlus.Managed.Value GetIfrForLineComments(IIECPLObject iecplObject, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType);

        /// <summary>
        /// Creates a sparse-array Value for on-line services that block instances require.
        /// </summary>
        /// <param name="block">An <see cref="IBlock"/> instance. Must not be null.</param>
        /// <param name="valueType">Determines the type of returned value.</param>
        /// <returns>Returns <see cref="Value"/> instance whose type is determined by <paramref name="valueType"/>. If either the arguments or all intermediate instances have been determined to be invalid then this value is determined to be <see langword="null"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="block"/> is null".</exception>
        public virtual Siemens.Automation.OMSPlus.Managed.Value GetIfrForIntRefData(IBlock block, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType)
        {
            // All payloads are produced first; an empty dictionary yields a sparse array with no
            // entries.
            Dictionary<uint, byte[]> Data = GetIfrForIntRefData(block);

            Siemens.Automation.OMSPlus.Managed.Value OutputOmsData = CreateSparseArrayBasic(valueType);

            // Each dictionary key becomes the sparse-array index; with the base implementation
            // below, only index 1 can be set.
            foreach (KeyValuePair<uint, byte[]> SingleData in Data)
            {
                FillSparseArray(OutputOmsData, SingleData.Value, SingleData.Key);
            }

            return OutputOmsData;
        }

        public virtual Dictionary<uint, byte[]> GetIfrForIntRefData(IBlock block)
        {
            // Returns at most one entry, under key 1; a null block gives an empty dictionary
            // instead of an exception.
            Dictionary<uint, byte[]> result = new Dictionary<uint, byte[]>();

            if (block != null)
            {
                // Get the xml
                IIdentManager iImDo = (IIdentManager)block.IdentManager;
                // The ident manager is cast to its internal interface so that the XML export for
                // online idents can be reached.
                IIdentManagerExportImport iImEo = iImDo.XmlExportImport;

                // Setup the xml writer
                XmlWriterSettings settings = new XmlWriterSettings();
                // CloseOutput false keeps the XmlWriter from closing the compress stream, which is
                // disposed by its own using block instead.
                settings.CloseOutput = false;
                // UTF-8 without a byte order mark, so the compressed payload starts directly with
                // the XML text.
                settings.Encoding = new System.Text.UTF8Encoding(false);

                PEMemoryStream memstream = new PEMemoryStream();

                // Data flows from the XmlWriter through the compress stream into memstream; the
                // compressor is tagged with the interface-idents dictionary type and this
                // instance's dictionary version.
                using (Stream compressStream = ZLibInstance.CreateCompressStream(DictTypes.DT_INTERFACE_IDENTS, memstream, DictionaryVersionType))
                using (XmlWriter xw = XmlWriter.Create(compressStream, settings))
                {
                    //Get the XML
                    IIdentManagerCookie config = iImDo.Register(IdentManagerRegisterMode.RestrictedExport);

                    // The full ident XML is written when IsBodyIFRRequired holds and the reduced
                    // variant otherwise; that check can throw if the failsafe classifier could not
                    // be loaded.
                    if (IsBodyIFRRequired(((IBusinessLogicObject)block).CoreObject))
                    {
                        iImEo.GetXmlForIdentsOnline(xw);
                    }
                    else
                    {
                        iImEo.GetXmlForBisIdentsOnline(xw);
                    }

                    // Ends the restricted-export registration taken just before writing, after
                    // whichever XML variant was chosen has finished.
                    config.Dispose();

                    // Flushing pushes all buffered XML into the compress stream before the using
                    // blocks dispose the writer and the compressor.
                    xw.Flush();
                }

                // The buffer is read only after both using blocks have ended, when the writer and
                // the compressor have been disposed and their output has reached memstream.
                byte[] data = memstream.GetBuffer();

                if (data != null)
                {
                    // Key 1 is the only key this method ever uses.
                    result.Add(1, data);
                }
            }

            return result;
        }
        #endregion

        #region Methods for tag interface-descriptors

        /// <summary>
        /// Creates a sparse-array value for OMS services that Tags instances contects require.
        /// </summary>
        /// <param name="iecplObject">An <see cref="IIECPLObject"/> instance. Must not be null.</param>
        /// <param name="valueType">Determines the type of returned value.</param>
        /// <returns>Returns <see cref="Siemens.Automation.OMSPlus.Managed.Value"/> instance whose type is determined by <paramref name="valueType"/>. If either the arguments or all intermediate instances have been determined to be invalid then this value is determined to be <see langword="null"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="iecplObject"/> is null".</exception>
        public Siemens.Automation.OMSPlus.Managed.Value GetIfrForXrefInfo(IIECPLObject iecplObject, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType)
        {
            // Same wrapping as GetIfrForIntRefData: each keyed payload is copied to the matching
            // sparse-array index.
            Dictionary<uint, byte[]> Data = GetIfrForXrefInfo(iecplObject);

            Siemens.Automation.OMSPlus.Managed.Value OutputValue = CreateSparseArrayBasic(valueType);

            foreach (KeyValuePair<uint, byte[]> SingleData in Data)
            {
                FillSparseArray(OutputValue, SingleData.Value, SingleData.Key);
            }

            return OutputValue;
        }

        /// <summary>
        /// Creates a sparse-array value for on-line services that Tags instances contets require.
        /// </summary>
        /// <param name="iecplObject">An <see cref="IIECPLObject"/> instance.</param>
        /// <returns>Returns the compressed data, indexed starting with 1.</returns>
        public Dictionary<uint, byte[]> GetIfrForXrefInfo(IIECPLObject iecplObject)
        {
            // Only blocks and user data types produce entries; for any other object, including
            // null, the dictionary stays empty.
            Dictionary<uint, byte[]> OutputData = new Dictionary<uint, byte[]>();

            if ((iecplObject is IBlock) || (iecplObject is IUserDataType))
            {
                // One settings instance is shared by all items, and its fragment conformance lets
                // each item write whatever top-level content it has.
                XmlWriterSettings xmlWriterSettings = CreateXmlWriterSettings();
                // Index counts only items that reported content, so the keys stay consecutive:
                // items returning true, false, true get keys 1 and 2.
                uint Index = 1;

                foreach (Lang.IFR.IfrBlockExtensionDataSupport.SerializationItem ser in Lang.IFR.IfrBlockExtensionDataSupport.GetSerializationList(iecplObject))
                {
                    using (PEMemoryStream memstream = new PEMemoryStream())
                    {
                        bool Result = false;

                        // Each item gets its own memory stream and compress stream; the dictionary
                        // version here is fixed to V12 and not read from DictionaryVersionType.
                        using (Stream CompressedStream = ZLibInstance.CreateCompressStream(DictTypes.DT_COMPILE_UNIT4, memstream, DictionaryVersionType.BlockDictionaryVersion_V12))
                        using (XmlWriter xw = XmlWriter.Create(CompressedStream, xmlWriterSettings))
                        {
                            // Serialize reports whether it wrote anything; a false result discards
                            // this item's stream without using a key.
                            Result = ser.Serialize(xw);

                            xw.Flush();
                        }

                        if (Result)
                        {
                            byte[] data = memstream.GetBuffer();

                            if (data != null)
                            {
                                // A null buffer is not stored, but the index below still advances
                                // for this item.
                                OutputData.Add(Index, data);
                            }

                            // The index advances for every item with content, so a null buffer
                            // would leave a gap in the keys.
                            ++Index;
                        }
                    }
                }
            }

            return OutputData;
        }

        /// <summary>
        /// Creates a sparse-array value for on-line services that Tags instances contets require.
        /// </summary>
        /// <param name="tags">The tags whose contents are serialized.</param>
        /// <returns>Returns the compressed data, indexed starting with 1.</returns>
        public Dictionary<uint, byte[]> GetIfrForXrefInfo(IList tags)
        {
            // Same scheme as the block overload, but for tags: an empty list yields an empty
            // dictionary, and Count is read on the list directly.
            Dictionary<uint, byte[]> outputData = new Dictionary<uint, byte[]>();

            if (tags.Count > 0)
            {
                XmlWriterSettings xmlWriterSettings = CreateXmlWriterSettings();

                uint index = 1;
                // Entries that are not IBLTag are dropped by ConvertToTypedList before the
                // serialization list is built.
                foreach (Lang.IFR.IfrTagAreaExtensionDataSupport.SerializationItem serializationSupport in Lang.IFR.IfrTagAreaExtensionDataSupport.GetSerializationList(ConvertToTypedList(tags)))
                {
                    using (PEMemoryStream memstream = new PEMemoryStream())
                    {
                        bool anyContent = WriteContent(memstream, xmlWriterSettings, serializationSupport);

                        if (anyContent)
                        {
                            // Unlike the block overload, the buffer is stored without a null
                            // check, and the index advances only together with an added entry.
                            outputData.Add(index, memstream.GetBuffer());
                            ++index;
                        }
                    }
                }
            }
            return outputData;
        }

        private static XmlWriterSettings CreateXmlWriterSettings()
        {
            // A new settings object is returned on each call, so a caller may change it, as
            // GetIfrForNetworkComments does with NewLineHandling, without affecting other callers.
            // Fragment conformance allows zero or several top-level elements, which
            // WriteBodyLineComments relies on when it writes nothing.
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings()
            {
                CloseOutput = false,
                Encoding = new System.Text.UTF8Encoding(false),
                OmitXmlDeclaration = false,
                ConformanceLevel = ConformanceLevel.Fragment
            };

            return xmlWriterSettings;
        }

        /// <summary>
        /// Writes one tag-area item through a fresh compress stream into memstream and returns the
        /// item's own report of whether it produced content. The caller reads memstream only after
        /// this returns, when the writer and the compressor have been disposed.
        /// </summary>
        private bool WriteContent(PEMemoryStream memstream, XmlWriterSettings xmlWriterSettings, Lang.IFR.IfrTagAreaExtensionDataSupport.SerializationItem serializationSupport)
        {
            bool anyContent = false;
            using (Stream CompressedStream = ZLibInstance.CreateCompressStream(DictTypes.DT_COMPILE_UNIT4, memstream, DictionaryVersionType.BlockDictionaryVersion_V12))
            using (XmlWriter xw = XmlWriter.Create(CompressedStream, xmlWriterSettings))
            {
                anyContent = serializationSupport.Serialize(xw);

                xw.Flush();
            }
            return anyContent;
        }

        /// <summary>
        /// Creates compressed Interface descriptor of TagsIFR
        /// </summary>
        /// <param name="tagList">Tags</param>
        /// <returns>InterfaceDescriptor for TagCollection</returns>
        public byte[] GetIfrInterfaceDescriptionForTags(IList tagList)
        {
            // A null or empty list returns a one-element array instead of compressed data, so
            // callers always receive a non-empty array.
            if (tagList == null)
                return new byte[1];

            if (tagList.Count <= 0)
                return new byte[1];


            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = false;
            settings.Encoding = new System.Text.UTF8Encoding(false);

            PEMemoryStream memstream = new PEMemoryStream();

            // Tag interface data uses the tags-and-areas dictionary type and this instance's
            // dictionary version; the XML itself comes from a generator built by the factory for
            // the typed tag list.
            using (Stream CompressedStream = ZLibInstance.CreateCompressStream(DictTypes.DT_TAGS_AND_AREAS_INTERFACE, memstream, DictionaryVersionType))
            using (XmlWriter xw = XmlWriter.Create(CompressedStream, settings))
            {
                IIfrTagGenerator ifrTagGenerator = new TagIFRGeneratorFactory().CreateTagGenerator(ConvertToTypedList(tagList));

                ifrTagGenerator.WriteContent(xw);

                xw.Flush();
            }

            byte[] data = memstream.GetBuffer();

            return data;
        }

        public Siemens.Automation.OMSPlus.Managed.Value CreateValueForIfrLineCommentsTags(byte[] ifrLineCommentsForTags, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType)
        {
            // The array is created before the input checks; non-empty input is stored as a single
            // entry at index 1.
            Siemens.Automation.OMSPlus.Managed.Value OutputValue = CreateSparseArrayBasic(valueType);

            if (ifrLineCommentsForTags == null)
                return OutputValue;  //sparse array contains zero Entries --> CPU transmits nothing


            if (ifrLineCommentsForTags.Length == 0)
                return OutputValue;  //empty Array

            FillSparseArray(OutputValue, ifrLineCommentsForTags, 1);

            return OutputValue;
        }

        private static IList<IBLTag> ConvertToTypedList(IList list)
        {
            // OfType skips entries that are not IBLTag, including nulls, so the result may be
            // shorter than the input.
            return list.OfType<IBLTag>().ToList();
        }

        public byte[] GetIfrLineCommentsForTags(IList tagList)
        {
            // Only tags that carry a comment object are considered, both for the duplicate check
            // and for the output.
            List<IBLTag> blTags = tagList.OfType<IBLTag>().Where(blTag => blTag.CommentObject != null).ToList();

            // The duplicate check runs before any XML is written, so a conflict aborts the whole
            // call with no partial output.
            ThrowExceptionIfContainsDuplicatedValidLocalIdentifiers(blTags);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = false;
            settings.Encoding = new System.Text.UTF8Encoding(false);

            PEMemoryStream memstream = new PEMemoryStream();
            using (Stream CompressedStream = ZLibInstance.CreateCompressStream(DictTypes.DT_TAGS_LINE_COMMENTS, memstream, DictionaryVersionType))
            using (XmlWriter xw = XmlWriter.Create(CompressedStream, settings))
            {
                // Output shape: a CommentDictionary element wrapping TagLineComments, with one
                // Comment element per tag that has at least one text.
                xw.WriteStartElement("CommentDictionary");
                xw.WriteStartElement("TagLineComments");
                foreach (IBLTag tag in blTags)
                {
                    IDictionary<CultureInfo, string> allCommentsForDownload;

                    // Business-logic tags get their comments filtered to the cultures configured
                    // for their core object's target. Other tags are treated as SplTagInfo, and
                    // their multilingual comments are used unfiltered.
                    IBusinessLogicObject blObject = tag as IBusinessLogicObject;
                    if (blObject != null)
                    {
                        ICoreObject target = blObject.CoreObject;
                        IEnumerable<CultureInfo> culturesForDownload = GetCulturesForDownload(target.GetTarget());

                        allCommentsForDownload = FilterMultiLanguageTextsForDownload((ICoreTextDataAccess)tag.CommentObject, culturesForDownload);
                    }
                    else
                    {
                        var iecplObject = tag as SplTagInfo;

                        allCommentsForDownload = iecplObject.MultiLanguageComments;
                    }

                    // A tag whose texts are all filtered out writes no element; otherwise the
                    // tag's local identifier becomes the RefID attribute.
                    if (allCommentsForDownload.Count > 0)
                    {
                        WriteXmlCommentElement(xw, allCommentsForDownload, (int)tag.LocalIdentifier);
                    }
                }

                // Closes TagLineComments first, then CommentDictionary.
                xw.WriteEndElement();
                xw.WriteEndElement();

                xw.Flush();
            }

            byte[] data = memstream.GetBuffer();

            return data;
        }

        /// <summary>
        /// Throws when two tags with the same non-zero local identifier, neither of them system
        /// defined, are both valid. Validity is read only when an identifier repeats. Example for
        /// identifier 5: valid then invalid keeps the valid entry, and a third, valid tag then
        /// throws. Invalid then valid replaces the stored entry. Invalid then invalid removes it,
        /// so a later valid tag starts fresh.
        /// </summary>
        private void ThrowExceptionIfContainsDuplicatedValidLocalIdentifiers(IEnumerable<IBLTag> blTags)
        {
            // Identifier 0 and system-defined tags are left out of the check entirely; wrapping
            // LocalIdentifierIsValid in Lazy defers reading it until a duplicate needs it.
            var tagLocalIdentifierList = from tag in blTags
                                         where tag.LocalIdentifier != 0 && !tag.IsSystemDefined
                                         select new
                                         {
                                             tag.LocalIdentifier,
                                             LocalIdentifierIsValid = new Lazy<bool>(() => tag.LocalIdentifierIsValid)
                                         };

            Dictionary<uint, Lazy<bool>> localIdentifierAndValidIndicatorPairs = new Dictionary<uint, Lazy<bool>>();

            foreach (var tagLocalIdentifier in tagLocalIdentifierList)
            {
                Lazy<bool> existingLocalIdentifierIsValid = null;

                // First occurrence of an identifier: its lazy validity is stored without being
                // evaluated.
                if (!localIdentifierAndValidIndicatorPairs.TryGetValue(tagLocalIdentifier.LocalIdentifier,
                                                                      out existingLocalIdentifierIsValid))
                {
                    localIdentifierAndValidIndicatorPairs.Add(tagLocalIdentifier.LocalIdentifier,
                                                             tagLocalIdentifier.LocalIdentifierIsValid);
                }
                else
                {
                    // The current tag is valid: a valid stored entry is a conflict, and an invalid
                    // one is replaced so that later duplicates are checked against this valid tag.
                    if (tagLocalIdentifier.LocalIdentifierIsValid.Value)
                    {
                        if (existingLocalIdentifierIsValid.Value)
                        {
                            // Duplicated valid local identifier is found
                            // Throw an exception to prevent from exposing this error to client perceptions
                            throw new InvalidOperationException("TagList contains duplicated local identifier : " + tagLocalIdentifier.LocalIdentifier + ". Please consult customer support!");
                        }
                        else
                        {
                            localIdentifierAndValidIndicatorPairs[tagLocalIdentifier.LocalIdentifier] = tagLocalIdentifier.LocalIdentifierIsValid;
                        }
                    }
                    else
                    {
                        // The checked element is an invalid one, so just remove it from dictionary in case it points to a valid local identifier
                        if (!existingLocalIdentifierIsValid.Value)
                        {
                            // Both entries invalid: the identifier is forgotten. If the stored
                            // entry is valid, it is kept and the invalid tag is ignored.
                            localIdentifierAndValidIndicatorPairs.Remove(tagLocalIdentifier.LocalIdentifier);
                        }
                    }
                }
            }
        }

        #endregion

        #region Methods for GlobalConstants

        /// <summary>
        /// Creates compressed Symbolics information of a global Constant
        /// </summary>
        /// <param name="constantList">Global Constants</param>
        /// <returns>Symbolics Descriptor for Global Constants</returns>
        public byte[] GetSymbolicsForGlobalConstants(IList constantList, ICoreObject target)
        {
            // Same guards as GetIfrInterfaceDescriptionForTags: null or empty input returns a
            // one-element array.
            if (constantList == null)
                return new byte[1];

            if (constantList.Count <= 0)
                return new byte[1];


            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = false;
            settings.Encoding = new System.Text.UTF8Encoding(false);

            PEMemoryStream memstream = new PEMemoryStream();

            // Constants share the tags-and-areas dictionary type with the tag interface
            // description, and their generator comes from the same factory.
            using (Stream CompressedStream = ZLibInstance.CreateCompressStream(DictTypes.DT_TAGS_AND_AREAS_INTERFACE, memstream, DictionaryVersionType))
            using (XmlWriter xw = XmlWriter.Create(CompressedStream, settings))
            {
                var constantGenerator = new TagIFRGeneratorFactory().CreateConstantGenerator(ConvertToTypedList(constantList));

                constantGenerator.WriteContent(xw);
                // Close ends any open elements and flushes into the compress stream before the
                // using blocks dispose the writer and the compressor.
                xw.Close();
            }

            byte[] data = memstream.GetBuffer();

            return data;
        }
        #endregion

        #region Zcompress-methods

        /// <summary>
        /// Compresses an already serialized payload with this instance's dictionary version. A
        /// missing compressor or a null result gives an empty array, so to the caller a failure
        /// looks the same as empty output.
        /// </summary>
        public byte[] CompressByteArray(DictTypes Type, byte[] arrayToCompress)
        {
            var Compressor = ZLibInstance;
            if (Compressor != null)
            {
                byte[] CompressedArray = Compressor.Compress(Type, arrayToCompress, DictionaryVersionType);
                if (CompressedArray != null) return CompressedArray;
            }

            return new byte[0];
        }
        #endregion

        #region Common methods

        /// <summary>
        /// Creates an empty sparse array of the given scalar type with an initial size of 1. If
        /// that fails, it starts the client through a new Root and tries once more. If starting the
        /// client or the retry fails, the error is shown and null is returned.
        /// </summary>
        private Siemens.Automation.OMSPlus.Managed.Value CreateSparseArrayBasic(Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType)
        {
            Siemens.Automation.OMSPlus.Managed.Error Status;
            const uint initialSize = 1;
            Siemens.Automation.OMSPlus.Managed.ValueType OmsValType = new Siemens.Automation.OMSPlus.Managed.ValueType(valueType, Siemens.Automation.OMSPlus.Managed.ArrayValueType.Sparse);
            Siemens.Automation.OMSPlus.Managed.Value OutputOmsValue = new Siemens.Automation.OMSPlus.Managed.Value();

            Status = OutputOmsValue.SetEmptyArrayValue(OmsValType, initialSize);

            // no direct return on error

            if (!Status.Succeeded)
            {
                Siemens.Automation.OMSPlus.Managed.Root root = new Siemens.Automation.OMSPlus.Managed.Root();
                // After a failed first attempt, the client is started before the single retry
                // below.
                Status = root.StartClient();
                if (!Status.Succeeded)
                {
                    m_ErrorHandling.ShowError(Status, null);
                    return null;
                }
                
                Status = OutputOmsValue.SetEmptyArrayValue(OmsValType, initialSize);

                if (!Status.Succeeded)
                {
                    m_ErrorHandling.ShowError(Status, null);

                    return null;
                }
            }

            return OutputOmsValue;
        }

        /// <summary>
        /// Stream variant: null arguments throw, a null buffer is skipped without error, and
        /// otherwise the buffer is stored at key through the byte-array variant.
        /// </summary>
        private void FillSparseArray(Siemens.Automation.OMSPlus.Managed.Value sparseArray, PEMemoryStream compressed, uint key)
        {
            if (sparseArray == null)
            {
                throw new ArgumentNullException("sparseArray", "The sparse-array that will hold the values must not be null!");
            }

            if (compressed == null)
            {
                throw new ArgumentNullException("compressed", "A valid, non null memory-stream must be provided!");
            }

            byte[] buf = compressed.GetBuffer();

            if (buf == null)
            {
                return;
            }

            FillSparseArray(sparseArray, buf, key);
        }

        /// <summary>
        /// Stores one payload at index key. String-typed arrays are rejected because the payload is
        /// set as bytes. Failures in building the element or storing it are shown through the error
        /// handling, and the method returns without throwing.
        /// </summary>
        private void FillSparseArray(Siemens.Automation.OMSPlus.Managed.Value sparseArray, byte[] byteArray, uint key)
        {
            if (sparseArray.ValType.ScalarVT == Siemens.Automation.OMSPlus.Managed.ScalarValueType.ScalarVT_OMS_STRING)
            {
                throw new NotSupportedException("ScalarValueType.ScalarVT_OMS_STRING is not supported");
            }

            // The temporary element Value is disposed on every exit path, whether the method
            // returns early or after storing.
            using (Siemens.Automation.OMSPlus.Managed.Value SingleOmsValue = new Siemens.Automation.OMSPlus.Managed.Value())
          {
            Siemens.Automation.OMSPlus.Managed.Error error = SingleOmsValue.SetValue(byteArray);

            if (error.Failed)
            {
                // An element that could not take the bytes is not stored, so that key is missing
                // from the array.
                m_ErrorHandling.ShowError(error, null);
                return;
            }

            error = sparseArray.SetValue(key, SingleOmsValue);

            if (error.Failed)
            {
                m_ErrorHandling.ShowError(error, null);
                return;
            }
        }
        }

        /// <summary>
        /// A new facade is created on every call; the returned sequence decides which languages are
        /// written for that target.
        /// </summary>
        protected IEnumerable<CultureInfo> GetCulturesForDownload(ICoreObject offlineTarget)
        {
            IHwcnMethodFacade hwcnFacade = HwcnMethodFacade.Create(m_WorkingContext);

            IEnumerable<CultureInfo> cultures = hwcnFacade.GetTargetCultureList(offlineTarget);

            return cultures;
        }

        /// <summary>
        /// Writes one Comment element, adds the UId attribute only when uid is non-empty, then
        /// writes one DictEntry per text. Example: uid "12", refId 3 and texts {en-US: "Start"}
        /// produce a Comment with UId 12 and RefID 3 holding one DictEntry with Language en-US and
        /// the text Start.
        /// </summary>
        private static void WriteXmlCommentElementWithDictId(XmlWriter xw, IEnumerable<KeyValuePair<CultureInfo, string>> comments, string uid, int refId)
        {
            xw.WriteStartElement("Comment");
            if (!string.IsNullOrEmpty(uid))
            {
                xw.WriteAttributeString("UId", uid);
            }
            xw.WriteAttributeString("RefID", refId.ToString());

            foreach (KeyValuePair<CultureInfo, string> comment in comments)
            {
                xw.WriteStartElement("DictEntry");
                xw.WriteAttributeString("Language", comment.Key.Name);
                xw.WriteString(comment.Value);
                xw.WriteEndElement(); // DictEntry
            }

            xw.WriteEndElement(); // Comment
        }

        /// <summary>
        /// Numeric uid overload; the uid is always written because the string form of an int is
        /// never empty.
        /// </summary>
        private static void WriteXmlCommentElementWithDictId(XmlWriter xw, IDictionary<CultureInfo, string> comments, int uid, int refId)
        {
            WriteXmlCommentElementWithDictId(xw, comments, uid.ToString(), refId);
        }

        // Comment element for tag on-line downloading
        private static void WriteXmlCommentElement(XmlWriter xw, IEnumerable<KeyValuePair<CultureInfo, string>> comments, int refId)
        {
            // Tag, network comment and network title output therefore carries no UId attribute,
            // only RefID.
            WriteXmlCommentElementWithDictId(xw, comments, null, refId);
        }

        /// <summary>
        /// Placeholder Comment with UId and RefID but no DictEntry children, written for an element
        /// comment that has no text in any download culture.
        /// </summary>
        private static void WriteEmptyLineComment(XmlWriter xw, int uid, int refId)
        {
            xw.WriteStartElement("Comment");
            xw.WriteAttributeString("UId", uid.ToString());
            xw.WriteAttributeString("RefID", refId.ToString());
            xw.WriteEndElement(); // Comment
        }

        /// <summary>
        /// A null writer is ignored without error, while a null object throws. The comments are
        /// written by the object's online block interface, using the download cultures of its
        /// controller target.
        /// </summary>
        protected void WriteInterfaceLineComments(IIECPLObject iecplObject, XmlWriter writer)
        {
            if (writer == null)
                return;

            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }

            IEnumerable<CultureInfo> cultures = GetCulturesForDownload(iecplObject.ControllerTarget);

            IBlockInterfaceOnline ifOnline = (IBlockInterfaceOnline)iecplObject.BlockInterface;

            ifOnline.WriteCommentsIFR(writer, cultures);
        }

        /// <summary>
        /// Unlike the interface variant, every argument is required here.
        /// </summary>
        protected void WriteBodyLineComments(XmlWriter writer, IEnumerable<CultureInfo> cultures, ICompileUnit unit)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (cultures == null)
            {
                throw new ArgumentNullException("cultures");
            }
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            // A unit without element comments writes nothing at all, which leaves an empty
            // fragment in the compressed stream.
            if (unit.ElementCommmentCount == 0)
            {
                return;
            }

            // Every element comment produces one Comment element with its UId and the unit's
            // RefID, so element comments without any text still appear as empty placeholders.
            writer.WriteStartElement("Comments");

            foreach (KeyValuePair<int, ICoreTextDataAccess> Entry in unit.EnumerateElementComments())
            {
                int uid = Entry.Key;
                ICoreTextDataAccess commentAttr = Entry.Value;

                IDictionary<CultureInfo, string> commentsForCultures = FilterMultiLanguageTextsForDownload(commentAttr, cultures);
                if (commentsForCultures.Count <= 0)
                {
                    WriteEmptyLineComment(writer, uid, unit.RefID);
                }
                else
                {
                    WriteXmlCommentElementWithDictId(writer, commentsForCultures, uid, unit.RefID);
                }
            }

            writer.WriteEndElement(); // Comments
        }

        /// <summary>
        /// Keeps only cultures that have non-empty text, in the order of cultures. Example:
        /// cultures [de-DE, en-US] with texts for en-US and fr-FR give {en-US}. A culture listed
        /// twice with text would make Add throw.
        /// </summary>
        private static IDictionary<CultureInfo, string> FilterMultiLanguageTextsForDownload(ICoreTextDataAccess coreTextAttr, IEnumerable<CultureInfo> cultures)
        {
            Dictionary<CultureInfo, string> filteredTexts = new Dictionary<CultureInfo, string>();

            foreach (CultureInfo cultureInfo in cultures)
            {
                if (!coreTextAttr.IsEmpty(cultureInfo))
                {
                    string txtForCulture = coreTextAttr[cultureInfo];

                    if (!string.IsNullOrEmpty(txtForCulture))
                    {
                        filteredTexts.Add(cultureInfo, txtForCulture);
                    }
                }
            }

            return filteredTexts;
        }

        /// <summary>
        /// Dictionary variant of the same filter: missing keys and null or empty texts are dropped,
        /// and texts in cultures that are not listed are never kept.
        /// </summary>
        private static IDictionary<CultureInfo, string> FilterMultiLanguageTextsForDownload(IDictionary<CultureInfo, string> texts, IEnumerable<CultureInfo> cultures)
        {
            Dictionary<CultureInfo, string> filteredTexts = new Dictionary<CultureInfo, string>();

            foreach (CultureInfo cultureInfo in cultures)
            {
                string txtForCulture;
                if (texts.TryGetValue(cultureInfo, out txtForCulture)
                    && !string.IsNullOrEmpty(txtForCulture))
                {
                    filteredTexts.Add(cultureInfo, txtForCulture);
                }
            }

            return filteredTexts;
        }

        /// <summary>
        /// Returns the memory stream itself rather than its buffer, and the caller owns it.
        /// Disposing the writer and the compressor at the end of the using blocks completes the
        /// data before it is returned.
        /// </summary>
        public PEMemoryStream GetIFRForInterfaceDescription(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject", "The IECPLObject must not be null!");
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = false;
            settings.Encoding = new System.Text.UTF8Encoding(false);

            PEMemoryStream memstream = new PEMemoryStream();

            using (Stream CompressedStream = ZLibInstance.CreateCompressStream(DictTypes.DT_INTERFACE, memstream, DictionaryVersionType))
            using (XmlWriter xw = XmlWriter.Create(CompressedStream, settings))
            {
                //Get the XML
                IBlockInterfaceOnline bifOnline = (IBlockInterfaceOnline)iecplObject.BlockInterface;
                bifOnline.WriteIFR(xw);
            }

            return memstream;
        }

        /// <summary>
        /// Writes one Network element with language, programming context, mnemonic, RefID and
        /// position attributes, then the unit body. Data blocks copy the unit's stored XML; other
        /// blocks let the unit compiler write its IFR, followed by any data bag host.
        /// </summary>
        protected void WriteBodyDescription(ICoreObject block, XmlWriter writer, ICompileUnit unit, int netPos)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block", "A block must be provided!");
            }
            if (writer == null)
            {
                throw new ArgumentNullException("writer", "A valid XMLWriter needs to be provided in order to complete the operation!");
            }
            if (unit == null)
            {
                throw new ArgumentNullException("unit", "The compile-unit must not be null!");
            }

            writer.WriteStartElement("Network");
            writer.WriteAttributeString("Lang", EnumConverter.ToString<ProgrammingLanguage>(unit.ProgrammingLanguage));
            writer.WriteAttributeString("ProgrammingContext", unit.ProgrammingContext);
            writer.WriteAttributeString("Mnemonic", EnumConverter.ToString<Mnemonic>(unit.Mnemonic));
            writer.WriteAttributeString("RefID", unit.RefID.ToString());
            writer.WriteAttributeString("NetPos", netPos.ToString());

            if (block.IsTypeOf(DataBlockData.FullName))
            {
                // An empty data block unit still gets the Network element, just without content.
                if (!unit.IsEmpty)
                {
                    using (XmlReader UnitReader = unit.XmlReader)
                    {
                        //If the block is a DB the XML from the XMLReader has to be adjusted
                        //so that the body comes out properly
                        UnitReader.MoveToContent();

                        // MoveToContent, called just before, positions the reader on the root
                        // element so that WriteNode copies from there; false means default
                        // attributes are not added.
                        writer.WriteNode(UnitReader, false);
                    }
                }
            }
            else
            {
                ((IIFRManager)unit.GetUnitCompiler()).WriteIFR(writer);

                // Serialization may return null, in which case no data bag content follows the
                // compiler's IFR.
                var dataBagHost = DataBagHostSerializationSupport.Serialize(unit, true);
                if (dataBagHost != null)
                {
                    dataBagHost.WriteTo(writer);
                }
            }

            // WriteFullEndElement always writes a separate end tag, so an empty network ends with
            // a closing Network tag and is not written as a self-closing element.
            writer.WriteFullEndElement();
        }
        /// <summary>
        /// The returned stream is not disposed here; the caller must dispose it before reading
        /// memstream.
        /// </summary>
        internal Stream CreateCompressStream(DictTypes dictTypes, PEMemoryStream memstream)
        {
            Stream compressedStream = ZLibInstance.CreateCompressStream(dictTypes, memstream, DictionaryVersionType);
            return compressedStream;
        }

        /// <summary>
        /// Checks run in this order: a null object throws, a missing classifier throws, and class
        /// objects return false, as do safety blocks outside the external debug info workflow. If
        /// HasDomainProperty returns anything other than the default ClassifierResult, the answer
        /// is true; otherwise the property value decides.
        /// </summary>
        internal bool IsBodyIFRRequired(ICoreObject coreObject, bool isExternalDebugInfoWorkflow = false)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            if (FailsafeClassifier == null)
            {
                throw new InvalidOperationException("FailsafeClassifier could not be created");
            }

            if (coreObject.GetObjectType().IsTypeOf(typeof(ClassData))) // no interface information available
            {
                return false;
            }

            if (!isExternalDebugInfoWorkflow && IecplUtilities.GetBlockBL(coreObject).Language == PLCFamilyProgrammingLanguage.SAFETY)
            {
                return false;
            }

            if (FailsafeClassifier.HasDomainProperty(coreObject, "IsIfrNecessary") != default(ClassifierResult))
                return true;

            object value = FailsafeClassifier.GetDomainPropertyValue(coreObject, "IsIfrNecessary");

            // Only a value that is a bool false turns IFR off; null or a non-bool value counts as
            // required. Example: false gives false, and the string "no" gives true.
            return value == null || !(value is bool) || (bool)value;
        }

        protected internal OmspErrorHandling ErrorHandling
        {
            get { return m_ErrorHandling; }
        }


        /// <summary>
        /// In order to avoid an exception, this property will always return something.
        /// Precisely, it might return null if no Working-Context is registered with this instance!
        /// </summary>
        internal IZLib ZLibInstance
        {
            // Each access re-checks the working context, so the service is gone as soon as the
            // context detaches.
            get { return InitializeZLibBackField(); }
        }


        /// <summary>
        /// Called to initialize and if necessary to load the Field m_BackingFieldZLib.
        /// That field represents an ZLib-Object that is used to serialize data before
        /// it is sent via a Valuesample.
        /// </summary>
        /// <returns>If load was successful returns an ZLib else null.</returns>
        protected IZLib InitializeZLibBackField()
        {
            // Once detaching is seen, the context reference is dropped as well, so every later
            // call returns null without consulting a context again.
            if ((m_WorkingContext == null) || (m_WorkingContext.IsDetached) || (m_WorkingContext.IsDetaching))
            {
                m_BackingFieldZLib = null;
                m_WorkingContext = null;

                return null;
            }

            // The service is loaded through the context's manager on first use and then cached; a
            // load that returns null is attempted again on the next access.
            return (m_BackingFieldZLib ?? (m_BackingFieldZLib = (IZLib)(m_WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.ZLib"))));
        }

        /// <summary>
        /// Loaded once through the context's manager; because the as cast is used, a service of
        /// another type leaves it null, and IsBodyIFRRequired then throws.
        /// </summary>
        private IClassifier FailsafeClassifier
        {
            get
            {
                if (m_FailSafeClassifier == null && m_WorkingContext != null)
                {
                    m_FailSafeClassifier = m_WorkingContext.DlcManager.Load("Siemens.Welrator.Safety.Tia.FClassifier.FailsafeClassifierService") as IClassifier;
                }

                return m_FailSafeClassifier;
            }
        }
        #endregion

        /// <summary>
        /// Concrete manager returned by Create; it supplies the V12 dictionary version and the
        /// text, comment, title and body generators.
        /// </summary>
        private sealed class IFRManager_V12 : IFRManager
        {
            public IFRManager_V12(IWorkingContext workingContext)
                : base(workingContext)
            {
            }

            public override DictionaryVersionType DictionaryVersionType { get { return DictionaryVersionType.BlockDictionaryVersion_V12; } }


            /// <summary>
            /// The result is always a string-typed sparse array built from the texts that the
            /// dictionary overload returns.
            /// </summary>
            public override Siemens.Automation.OMSPlus.Managed.Value GetIfrForBlockComment(IIECPLObject block, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType)
            {
                IDictionary<CultureInfo, string> texts = this.GetIfrForBlockComment(block);

                return CreateSparseArrayOfStringForMultiLanguageTexts(texts);
            }

            /// <summary>
            /// Instance blocks with an internal header take every defined comment language
            /// unfiltered; all other blocks take the header's comment dictionary filtered to the
            /// target's download cultures.
            /// </summary>
            public override IDictionary<CultureInfo, string> GetIfrForBlockComment(IIECPLObject block)
            {
                IDictionary<CultureInfo, string> texts;
                bool isToBeFiltered;
                if ((block.Header is IBlockHeaderInternal)
                    && (block.Kind == BlockKind.Instance))
                {
                    // COM161006
                    // if you just want all available Texts you should use
                    // this instead of acessing CommentDictionary directly.
                    // This internal function is otherwise not visible to Onlinestrings!
                    texts = ((IBlockHeaderInternal)block.Header).GetAllDefinedLanguagesOfComment();
                    isToBeFiltered = false;
                }
                else
                {
                    texts = block.Header.CommentDictionary;
                    isToBeFiltered = true;
                }

                if (isToBeFiltered)
                {
                    // The filtering runs only for the header dictionary branch.
                    texts = FilterLanguages(block.ControllerTarget, texts);
                }
                
                return texts;
            }

            public override Siemens.Automation.OMSPlus.Managed.Value GetIfrForBlockTitle(IIECPLObject block, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType)
            {
                IDictionary<CultureInfo, string> texts = this.GetIfrForBlockTitle(block);

                return CreateSparseArrayOfStringForMultiLanguageTexts(texts);
            }

            /// <summary>
            /// Same choice as for comments: internal headers of instance blocks give every defined
            /// title language, and other blocks give the title dictionary filtered to the target's
            /// cultures.
            /// </summary>
            public override IDictionary<CultureInfo, string> GetIfrForBlockTitle(IIECPLObject block)
            {
                IDictionary<CultureInfo, string> texts;
                bool isToBeFiltered;
                
                if ((block.Header is IBlockHeaderInternal)
                    && (block.Kind == BlockKind.Instance))
                {
                    // COM170903
                    // if you just want all available Texts you should use
                    // this instead of acessing TitleDictionary directly.
                    // This internal function is otherwise not visible to Onlinestrings!
                    texts = ((IBlockHeaderInternal)block.Header).GetAllDefinedLanguagesOfTitle();
                    isToBeFiltered = false;
                }
                else
                {
                    texts = block.Header.TitleDictionary;
                    isToBeFiltered = true;
                }
                if (isToBeFiltered)
                {
                    texts = FilterLanguages(block.ControllerTarget, texts);
                }

                return texts;
            }

            /// <summary>
            /// Each text is stored under its culture's LCID, for example en-US under 1033, so one
            /// array can carry several languages of the same text.
            /// </summary>
            private Siemens.Automation.OMSPlus.Managed.Value CreateSparseArrayOfStringForMultiLanguageTexts(IDictionary<CultureInfo, string> texts)
            {
                // At this point the capacity has to be chosen dynamically as the Download might happen when certain Language-Packages, hence several entries per Block could be possible!
                Siemens.Automation.OMSPlus.Managed.Value sparseArray = OmsPlusBlockUtilities2.CreateSparseArrayOfType(Siemens.Automation.OMSPlus.Managed.ScalarValueType.ScalarVT_OMS_STRING);

                foreach (KeyValuePair<CultureInfo, string> item in texts)
                {
                    var itemValue = item.Value;
                    OmsPlusBlockUtilities2.FillSparseArrayOfString(sparseArray, itemValue, (uint)item.Key.LCID);
                }

                return sparseArray;
            }

            /// <summary>
            /// Looks up the download cultures of the given target and keeps only the texts in those
            /// cultures.
            /// </summary>
            private IDictionary<CultureInfo, string> FilterLanguages(ICoreObject offlineTarget, IDictionary<CultureInfo, string> texts)
            {
                IEnumerable<CultureInfo> culturesForDownload = GetCulturesForDownload(offlineTarget);

                IDictionary<CultureInfo, string> filteredTexts = IFRManager.FilterMultiLanguageTextsForDownload(texts, culturesForDownload);

                return filteredTexts;
            }

            /// <summary>
            /// Interface comments go to key 0, followed by body comments keyed by compile-unit
            /// RefID. When interface data is present, a body unit with RefID 0 would collide with
            /// key 0 and Add would throw.
            /// </summary>
            public override IReadOnlyDictionary<uint, byte[]> GetIfrForLineComments(IIECPLObject iecplObject)
            {
                // One settings instance with fragment conformance serves both the interface and
                // the body comment streams.
                XmlWriterSettings xmlWriterSettings = IFRManager.CreateXmlWriterSettings();

                byte[] interfaceLineComments = GetInterfaceLineComments(iecplObject, xmlWriterSettings);

                Dictionary<uint, byte[]> result = new Dictionary<uint, byte[]>();

                if (interfaceLineComments != null)
                {
                    result.Add(0, interfaceLineComments);
                }

                Dictionary<uint, byte[]> bodyLineComments = GetBodyLineComments(iecplObject, xmlWriterSettings);

                foreach (var bodyLineComment in bodyLineComments)
                {
                    result.Add(bodyLineComment.Key, bodyLineComment.Value);
                }

                return result;
            }

            public override Siemens.Automation.OMSPlus.Managed.Value GetIfrForLineComments(IIECPLObject iecplObject, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType)
            {
                // Same wrapping as the other Value overloads: each key becomes the sparse-array
                // index of its payload.
                IReadOnlyDictionary<uint, byte[]> Data = GetIfrForLineComments(iecplObject);

                Siemens.Automation.OMSPlus.Managed.Value OutputOmsValue = CreateSparseArrayBasic(valueType);

                foreach (KeyValuePair<uint, byte[]> SingleData in Data)
                {
                    FillSparseArray(OutputOmsValue, SingleData.Value, SingleData.Key);
                }

                return OutputOmsValue;
            }

            /// <summary>
            /// Only FB, OB and OB_Multi blocks contribute; each compile unit with at least one
            /// element comment link becomes one compressed entry keyed by its RefID.
            /// </summary>
            private Dictionary<uint, byte[]> GetBodyLineComments(IIECPLObject iecplObject, XmlWriterSettings xmlWriterSettings)
            {
                Dictionary<uint, byte[]> OutputData = new Dictionary<uint, byte[]>();
                //The compile-unit comments are for blocks of topology "FB", "OB" or "OB_Multi" only
                IBlock block = iecplObject as IBlock;
                if (block != null)
                {
                    if ((block.Blocktype == BlockClass.CLASS_FB) ||
                        (block.Blocktype == BlockClass.CLASS_OB) ||
                        (block.Blocktype == BlockClass.CLASS_OB_Multi))
                    {
                        //Retrieves the special cultures for the download of Multi-Language-Strings
                        IEnumerable<CultureInfo> cultures = GetCulturesForDownload(block.ControllerTarget);

                        // The cultures are fetched once per block and reused for every unit.
                        foreach (ICompileUnit unit in block.CompileUnits)
                        {
                            if (unit.CoreObject.GetLinkCount(CompileUnitData.ElementComments) != 0)
                            {
                                PEMemoryStream memoryStream = new PEMemoryStream();

                                using (Stream CompressedStream = ZLibInstance.CreateCompressStream(DictTypes.DT_COMPILE_UNIT_COMMENTS, memoryStream, DictionaryVersionType.BlockDictionaryVersion_V12))
                                using (XmlWriter xw = XmlWriter.Create(CompressedStream, xmlWriterSettings))
                                {
                                    WriteBodyLineComments(xw, cultures, unit);

                                    xw.Flush();
                                }

                                byte[] data = memoryStream.GetBuffer();

                                if (data != null)
                                {
                                    // The unit's RefID is cast to uint for the key, so two units
                                    // with the same RefID would make Add throw.
                                    OutputData.Add((uint)unit.RefID, data);
                                }
                            }
                        }
                    }
                }

                return OutputData;
            }

            /// <summary>
            /// Writes interface comments with the same dictionary type as the body comments; a null
            /// object throws from WriteInterfaceLineComments, and the buffer is returned as it is,
            /// even if null.
            /// </summary>
            private byte[] GetInterfaceLineComments(IIECPLObject iecplObject, XmlWriterSettings xmlWriterSettings)
            {
                byte[] data;
                PEMemoryStream memoryStream = new PEMemoryStream();

                using (Stream CompressedStream = ZLibInstance.CreateCompressStream(DictTypes.DT_COMPILE_UNIT_COMMENTS, memoryStream, DictionaryVersionType.BlockDictionaryVersion_V12))
                using (XmlWriter xw = XmlWriter.Create(CompressedStream, xmlWriterSettings))
                {
                    WriteInterfaceLineComments(iecplObject, xw);

                    xw.Flush();
                }

                data = memoryStream.GetBuffer();
                return data;
            }

            /// <summary>
            /// Builds the body data first, then copies each keyed payload into a new sparse array
            /// at the same index.
            /// </summary>
            public override Siemens.Automation.OMSPlus.Managed.Value GetIfrForBodyDescription(IBlock block, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType, IMultiBinaryTransformHandling multiBinaryTransformHandling = null)
            {
                Dictionary<uint, byte[]> Data = GetIfrForBodyDescription(block, multiBinaryTransformHandling);

                Siemens.Automation.OMSPlus.Managed.Value OutputOmsData = CreateSparseArrayBasic(valueType);

                foreach (KeyValuePair<uint, byte[]> SingleData in Data)
                {
                    FillSparseArray(OutputOmsData, SingleData.Value, SingleData.Key);
                }

                return OutputOmsData;
            }

            /// <summary>
            /// Maps a binary type and an artifact kind to its sparse-array index, for example
            /// SoftwareProgrammableController with Mc7plusData to SimMc7plusDataKey; any other
            /// combination throws ArgumentException.
            /// </summary>
            private PlusBinaryArtifactIndex GetArtifactIndex(PlusBinaryType plusBinaryType, PlusBinaryArtifacts plusBinaryArtifactType)
            {
                switch (plusBinaryArtifactType)
                {
                    case PlusBinaryArtifacts.FamilyKey:
                        switch (plusBinaryType)
                        {
                            case PlusBinaryType.LowPerformance:
                                return PlusBinaryArtifactIndex.PlcFamilyKey;

                            case PlusBinaryType.SoftwareProgrammableController:
                                return PlusBinaryArtifactIndex.SimFamilyKey;

                            case PlusBinaryType.VirtualProgrammableController:
                                return PlusBinaryArtifactIndex.VPlcFamilyKey;

                            default:
                                throw new ArgumentException(String.Format("Value {0} is not allowed for operand!", plusBinaryType), "plusBinaryType");
                        }

                    case PlusBinaryArtifacts.Mc7plusData:
                        switch (plusBinaryType)
                        {
                            case PlusBinaryType.LowPerformance:
                                return PlusBinaryArtifactIndex.PlcMc7plusDataKey;

                            case PlusBinaryType.SoftwareProgrammableController:
                                return PlusBinaryArtifactIndex.SimMc7plusDataKey;

                            case PlusBinaryType.VirtualProgrammableController:
                                return PlusBinaryArtifactIndex.VPlcMc7plusDataKey;

                            default:
                                throw new ArgumentException(String.Format("Value {0} is not allowed for operand!", plusBinaryType), "plusBinaryType");
                        }

                    case PlusBinaryArtifacts.OptimizationInfoData:
                        switch (plusBinaryType)
                        {
                            case PlusBinaryType.LowPerformance:
                                return PlusBinaryArtifactIndex.PlcOptimizationInfoDataKey;

                            case PlusBinaryType.SoftwareProgrammableController:
                                return PlusBinaryArtifactIndex.SimOptimizationInfoDataKey;

                            case PlusBinaryType.VirtualProgrammableController:
                                return PlusBinaryArtifactIndex.VPlcOptimizationInfoDataKey;

                            default:
                                throw new ArgumentException(String.Format("Value {0} is not allowed for operand!", plusBinaryType), "plusBinaryType");
                        }

                    case PlusBinaryArtifacts.ClosedImmediateData:
                        switch (plusBinaryType)
                        {
                            case PlusBinaryType.LowPerformance:
                                return PlusBinaryArtifactIndex.PlcClosedImmediateDataKey;

                            case PlusBinaryType.SoftwareProgrammableController:
                                return PlusBinaryArtifactIndex.SimClosedImmediateDataKey;

                            case PlusBinaryType.VirtualProgrammableController:
                                return PlusBinaryArtifactIndex.VPlcClosedImmediateDataKey;

                            default:
                                throw new ArgumentException(String.Format("Value {0} is not allowed for operand!", plusBinaryType), "plusBinaryType");
                        }
                }

                throw new ArgumentException(String.Format("Value {0} is not allowed for operand!", plusBinaryArtifactType), "plusBinaryArtifactType");
            }

            /// <summary>
            /// Body entries, one per compile unit keyed by RefID, are added only when
            /// IsBodyIFRRequired holds; artifact entries follow regardless of that check. All keys
            /// share one dictionary, so an artifact index equal to a RefID would make Add throw.
            /// </summary>
            public override Dictionary<uint, byte[]> GetIfrForBodyDescription(IBlock block, IMultiBinaryTransformHandling multiBinaryTransformHandling)
            {
                if (block == null)
                {
                    throw new ArgumentNullException("block");
                }

                Dictionary<uint, byte[]> result = new Dictionary<uint, byte[]>();

                if (IsBodyIFRRequired(block.CoreObject))
                {
                    ICompileUnitCollection compileUnits = block.CompileUnits;

                    //sometimes no valid values are sent from the EC
                    if (compileUnits.Count > 0)
                    {
                        // Setup the xml writer
                        XmlWriterSettings xmlWriterSettings = IFRManager.CreateXmlWriterSettings();

                        // netPos is the 1-based position in the collection, so the third unit gets
                        // 3, while the dictionary key is the unit's RefID.
                        for (int index = 0; index < compileUnits.Count; index++)
                        {
                            ICompileUnit unit = compileUnits[index];

                            PEMemoryStream memstream = new PEMemoryStream();

                            using (Stream CompressedStream = ZLibInstance.CreateCompressStream(DictTypes.DT_COMPILE_UNIT, memstream, DictionaryVersionType.BlockDictionaryVersion_V12))
                            using (XmlWriter writer = XmlWriter.Create(CompressedStream, xmlWriterSettings))
                            {
                                WriteBodyDescription(block.CoreObject, writer, unit, index + 1); // netPos starts with 1

                                writer.Flush();
                            }

                            byte[] data = memstream.GetBuffer();

                            if (data != null)
                            {
                                // The RefID is the key here, not the position passed as netPos.
                                result.Add((uint)unit.RefID, data);
                            }
                        }
                    }
                }

                //Add plustrafo artifacts if applicable
                if (multiBinaryTransformHandling != null)
                {
                    byte[] Byte;
                    // The active binary type contributes only its family key; each passive type
                    // that has a binary contributes its family key, Mc7plusData,
                    // OptimizationInfoData and ClosedImmediateData.
                    PlusBinaryType DefaultPlusBinaryType = multiBinaryTransformHandling.GetActiveBinaryType();
                    if (multiBinaryTransformHandling.HasBinary(DefaultPlusBinaryType))
                    {
                        Byte = multiBinaryTransformHandling.GetBinaryArtifact(DefaultPlusBinaryType, PlusBinaryArtifacts.FamilyKey);
                        result.Add((uint)GetArtifactIndex(DefaultPlusBinaryType, PlusBinaryArtifacts.FamilyKey), Byte);
                    }

                    IEnumerable<PlusBinaryType> PassivePlusBinaryTypes = multiBinaryTransformHandling.GetPassiveBinaryTypes();
                    foreach (PlusBinaryType PassivePlusBinaryType in PassivePlusBinaryTypes)
                    {
                        if (multiBinaryTransformHandling.HasBinary(PassivePlusBinaryType))
                        {
                            Byte = multiBinaryTransformHandling.GetBinaryArtifact(PassivePlusBinaryType, PlusBinaryArtifacts.FamilyKey);
                            result.Add((uint)GetArtifactIndex(PassivePlusBinaryType, PlusBinaryArtifacts.FamilyKey), Byte);

                            Byte = multiBinaryTransformHandling.GetBinaryArtifact(PassivePlusBinaryType, PlusBinaryArtifacts.Mc7plusData);
                            result.Add((uint)GetArtifactIndex(PassivePlusBinaryType, PlusBinaryArtifacts.Mc7plusData), Byte);

                            Byte = multiBinaryTransformHandling.GetBinaryArtifact(PassivePlusBinaryType, PlusBinaryArtifacts.OptimizationInfoData);
                            result.Add((uint)GetArtifactIndex(PassivePlusBinaryType, PlusBinaryArtifacts.OptimizationInfoData), Byte);

                            Byte = multiBinaryTransformHandling.GetBinaryArtifact(PassivePlusBinaryType, PlusBinaryArtifacts.ClosedImmediateData);
                            result.Add((uint)GetArtifactIndex(PassivePlusBinaryType, PlusBinaryArtifacts.ClosedImmediateData), Byte);
                        }
                    }
                }

                return result;
            }

            public override Siemens.Automation.OMSPlus.Managed.Value GetIfrForNetworkComments(IBlock block, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType)
            {
                Dictionary<uint, byte[]> Data = GetIfrForNetworkComments(block);

                Siemens.Automation.OMSPlus.Managed.Value OutputOmsValue = CreateSparseArrayBasic(valueType);

                foreach (KeyValuePair<uint, byte[]> SingleData in Data)
                {
                    FillSparseArray(OutputOmsValue, SingleData.Value, SingleData.Key);
                }

                return OutputOmsValue;
            }

            /// <summary>
            /// Returns nothing when IsBodyIFRRequired is false or the block is a system block.
            /// Otherwise there is one entry per unit with at least one non-empty comment in the
            /// download cultures, keyed by RefID.
            /// </summary>
            public override Dictionary<uint, byte[]> GetIfrForNetworkComments(IBlock block)
            {
                if (block == null)
                {
                    throw new ArgumentNullException("block");
                }

                Dictionary<uint, byte[]> OutputData = new Dictionary<uint, byte[]>();

                if (!IsBodyIFRRequired(block.CoreObject))
                {
                    return OutputData;
                }

                //Retrieves the special cultures for the download of Multi-Language-Strings
                CultureInfo[] cultures = GetCulturesForDownload(block.ControllerTarget).ToArray();

                // The cultures were turned into an array above because the same list is passed to
                // every unit.
                XmlWriterSettings xmlWriterSettings = IFRManager.CreateXmlWriterSettings();
                // NewLineHandling.None writes line breaks in the comment text as they are, without
                // normalizing them.
                xmlWriterSettings.NewLineHandling = NewLineHandling.None;

                if (!block.IsSystem)
                {
                    ICompileUnitCollection CompileUnits = block.CompileUnits;

                    foreach (ICompileUnit unit in CompileUnits)
                    {
                        // The query is deferred: Any and WriteXmlCommentElement each run the
                        // filter over the dictionary returned once for this unit.
                        IEnumerable<KeyValuePair<CultureInfo, string>> commentsForCultures = from comment in unit.GetCommentDictionaryForCultures(cultures)
                                                                                             where !String.IsNullOrEmpty(comment.Value)
                                                                                             select comment;

                        if (commentsForCultures.Any())
                        {
                            PEMemoryStream memstream = new PEMemoryStream();

                            using (Stream CompressedStream = ZLibInstance.CreateCompressStream(DictTypes.DT_NETWORK_COMMENT, memstream, DictionaryVersionType.BlockDictionaryVersion_V12))
                            using (XmlWriter xw = XmlWriter.Create(CompressedStream, xmlWriterSettings))
                            {
                                IFRManager.WriteXmlCommentElement(xw, commentsForCultures, unit.RefID);

                                xw.Flush();
                            }

                            byte[] data = memstream.GetBuffer();

                            if (data != null)
                            {
                                // Each network comment payload is a single Comment element without
                                // UId, keyed by the unit's RefID.
                                OutputData.Add((uint)unit.RefID, data);
                            }
                        }
                    }
                }

                return OutputData;
            }

            public override Siemens.Automation.OMSPlus.Managed.Value GetIfrForNetworkTitles(IBlock block, Siemens.Automation.OMSPlus.Managed.ScalarValueType valueType)
            {
                Dictionary<uint, byte[]> Data = GetIfrForNetworkTitles(block);

                Siemens.Automation.OMSPlus.Managed.Value OutputOmsValue = CreateSparseArrayBasic(valueType);

                foreach (KeyValuePair<uint, byte[]> SingleData in Data)
                {
                    FillSparseArray(OutputOmsValue, SingleData.Value, SingleData.Key);
                }

                return OutputOmsValue;
            }

            /// <summary>
            /// Same gating and keying as network comments, but it reads each unit's title
            /// dictionary, uses the network-title dictionary type and keeps the default newline
            /// handling. The output is the same Comment element shape.
            /// </summary>
            public override Dictionary<uint, byte[]> GetIfrForNetworkTitles(IBlock block)
            {
                if (block == null)
                {
                    throw new ArgumentNullException("block");
                }

                Dictionary<uint, byte[]> OutputData = new Dictionary<uint, byte[]>();

                if (!IsBodyIFRRequired(block.CoreObject))
                {
                    return OutputData;
                }

                // These cultures are not turned into an array, so the filter enumerates the
                // returned sequence again for every unit.
                IEnumerable<CultureInfo> cultures = GetCulturesForDownload(block.ControllerTarget);

                XmlWriterSettings xmlWriterSettings = IFRManager.CreateXmlWriterSettings();

                if (!block.IsSystem)
                {
                    ICompileUnitCollection CompileUnits = block.CompileUnits;

                    foreach (ICompileUnit unit in CompileUnits)
                    {
                        IDictionary<CultureInfo, string> commentsForCultures = IFRManager.FilterMultiLanguageTextsForDownload(unit.TitleDictionary, cultures);

                        if (commentsForCultures.Count > 0)
                        {
                            PEMemoryStream memstream = new PEMemoryStream();

                            using (Stream CompressedStream = ZLibInstance.CreateCompressStream(DictTypes.DT_NETWORK_TITLE, memstream, DictionaryVersionType.BlockDictionaryVersion_V12))
                            using (XmlWriter xw = XmlWriter.Create(CompressedStream, xmlWriterSettings))
                            {
                                IFRManager.WriteXmlCommentElement(xw, commentsForCultures, unit.RefID);

                                xw.Flush();
                            }

                            byte[] data = memstream.GetBuffer();

                            if (data != null)
                            {
                                // Units whose titles are all filtered out add no entry, so the
                                // keys are only the RefIDs of titled units.
                                OutputData.Add((uint)unit.RefID, data);
                            }
                        }
                    }
                }

                return OutputData;
            }
        }
    }
}
