using System;
using Siemens.Welrator.PlcLanguages.Blocks.Toolbox;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Automation.ObjectFrame;
using System.Globalization;
using System.Collections.Generic;
using System.IO;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.CodeBlock
{
    /// <summary>
    /// A standard fingerprint data source provider.
    /// </summary>
    internal class CommentsFingerprintDataSource : IFingerprintDataSource
    {
        // ReSharper disable InconsistentNaming
        private static readonly byte[] s_CompileUnitTitleIdentificationRoot = new Guid("{BA6DE412-3ACE-447B-B7F1-4F9260A9B5F5}").ToByteArray();
        private static readonly CompileUnitNumberIdentificationProvider s_IdentificationProvider4Title = new CompileUnitNumberIdentificationProvider(s_CompileUnitTitleIdentificationRoot);
        private static readonly byte[] s_CompileUnitCommentIdentificationRoot = new Guid("{9BD0800A-CC4E-4C3C-ADEF-6B617A4ED21A}").ToByteArray();
        private static readonly CompileUnitNumberIdentificationProvider s_IdentificationProvider4Comment = new CompileUnitNumberIdentificationProvider(s_CompileUnitCommentIdentificationRoot);
        private static readonly byte[] s_CompileUnitAdditionalCommentsIdentificationRoot = new Guid("{A97F8396-A417-4EAA-8210-6766CC433AEE}").ToByteArray();
        private static readonly CompileUnitNumberIdentificationProvider s_IdentificationProvider4AdditionalComments = new CompileUnitNumberIdentificationProvider(s_CompileUnitAdditionalCommentsIdentificationRoot);

        private readonly ICodeBlock m_CodeBlock;
        private readonly IFingerprintComputationContext m_Context;
        private readonly ICompileUnitCoreTextProvider m_CompileUnitCoreTextProvider;

        /// <summary>
        /// Constructs an instance of the <see cref="CommentsFingerprintDataSource"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <list type="table">
        ///   <item>
        ///     <term><paramref name="codeBlock"/></term> <description> A <c><see langword = "null"/></c> reference was passed in.</description>
        ///   </item>
        ///   <item>
        ///     <term><paramref name="context"/></term> <description> A <c><see langword = "null"/></c> reference was passed in.</description>
        ///   </item>
        ///   <item>
        ///     <term><paramref name="compileUnitCoreTextProvider"/></term> <description> A <c><see langword = "null"/></c> reference was passed in.</description>
        ///   </item>
        /// </list>
        /// </exception>
        public CommentsFingerprintDataSource(
            ICodeBlock codeBlock,
            IFingerprintComputationContext context,
            ICompileUnitCoreTextProvider compileUnitCoreTextProvider)
        {
            if (codeBlock == null) throw new ArgumentNullException(nameof(codeBlock));
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (compileUnitCoreTextProvider == null) throw new ArgumentNullException(nameof(compileUnitCoreTextProvider));

            m_CodeBlock = codeBlock;
            m_Context = context;
            m_CompileUnitCoreTextProvider = compileUnitCoreTextProvider;
        }

        /// <summary>
        /// Provides the specific fingerprint data of the assigned source.
        /// </summary>
        /// <param name="dataSink">Acts as a black box interface for data the data source may add.</param>
        /// <returns>
        /// Retrieves an information about the state of fingerprint generation with respect of the assigned source.
        /// </returns>
        /// <exception cref="ArgumentNullException"> A <c><see langword = "null"/></c> reference was passed in.</exception>
        public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
        {
            if (dataSink == null) throw new ArgumentNullException(nameof(dataSink));

            ProvideDataOfCompileUnits(dataSink);
            return new FingerprintDataProviderResult();
        }

        private void ProvideDataOfCompileUnits(IFingerprintDataSink dataSink)
        {
            int compileUnitNumber = -1;
            var compileUnitTitleIdentificationProvider = s_IdentificationProvider4Title.CreateInstance();
            var compileUnitCommentIdentificationProvider = s_IdentificationProvider4Comment.CreateInstance();
            var compileUnitAdditionalCommentsIdentificationProvider = s_IdentificationProvider4AdditionalComments.CreateInstance();

            foreach (var compileUnit in m_CodeBlock.CompileUnits)
            {
                ++compileUnitNumber;
                bool dataWritten = WriteAdditionalComments(dataSink, compileUnit);
                if (dataWritten)
                {
                    compileUnitAdditionalCommentsIdentificationProvider.SetCompileUnitNumber(compileUnitNumber);
                    dataSink.AddData(compileUnitAdditionalCommentsIdentificationProvider.Identification());
                }

                compileUnitTitleIdentificationProvider.SetCompileUnitNumber(compileUnitNumber);
                CoreTextAttribute title = m_CompileUnitCoreTextProvider.GetTitle(compileUnit);
                dataSink.AddData(new CoreTextAttributeDataSource(title, compileUnitTitleIdentificationProvider));

				compileUnitCommentIdentificationProvider.SetCompileUnitNumber(compileUnitNumber);
				ICoreText comment = m_CompileUnitCoreTextProvider.GetComment(compileUnit);
                dataSink.AddData(new CoreTextDataSource(comment, compileUnitCommentIdentificationProvider));
            }
        }

        private bool IsNullorEmpty(ICoreText text)
        {
            // because of single language implementation
            return text == null || text.Text == string.Empty;
        }

        private bool IsNullorEmpty(CoreTextAttribute text, CultureInfo cultureInfo)
        {
            return text == null || text[cultureInfo] == string.Empty;
        }

        private bool WriteAdditionalComments(IFingerprintDataSink dataSink, ICompileUnit compileUnit)
        {
            var factory = compileUnit.GetLanguageService(typeof(IAdditionalCommentsFingerprintDataSourceFactory)) as IFingerprintDataSourceFactory;
            if (factory == null)
                return false;

            var sinkProxy = new DataSinkProxy(dataSink);
            var source = factory.CreateDataSource(new ConfigurationData(default(ConfigurationLevels), compileUnit), m_Context);
            source.ProvideData(sinkProxy);
            return sinkProxy.HasDataWritten;
        }

        // ReSharper restore InconsistentNaming

        /// <summary>
        /// Tha sole purpose of this proxy is to forward the calls to <see cref="IFingerprintDataSink.AddData(byte[])"/>
        /// and let us know if someone invoked this method by setting the property <see cref="HasDataWritten"/>.
        /// </summary>
        private class DataSinkProxy : IFingerprintDataSink
        {
            private readonly IFingerprintDataSink m_DataSink;

            public bool HasDataWritten { get; private set; }

            public DataSinkProxy(IFingerprintDataSink dataSink)
            {
                m_DataSink = dataSink;
            }

            public void AddData(byte[] bufferToAdd)
            {
                m_DataSink.AddData(bufferToAdd);
                SetDataWritten();
            }

            public void AddData(IEnumerable<Stream> buffersToAdd)
            {
                m_DataSink.AddData(buffersToAdd);
                SetDataWritten();
            }

            public void AddData(SpecializedDataSource dataSource)
            {
                m_DataSink.AddData(dataSource);
                SetDataWritten();
            }

            private void SetDataWritten()
            {
                HasDataWritten = true;
            }
        }

        /// <summary>
        /// Identification provider for using fingerprint data of compile units.
        ///
        /// <para>
        /// <note type="caution">
        ///   The implementation is only lightweight and synchronization problems are mitigated by creating a new (like
        ///   a clone) instance for each third level identification.
        /// </note>
        /// </para>
        /// </summary>
        private class CompileUnitNumberIdentificationProvider : ICoreTextIdentificationProvider, IContentIdentificationProvider
        {
            private CompileUnitNumberIdentificationProvider(byte[] fullIdentification, int subLevelIdentificationStartIndex)
            {
                this.fullIdentification = fullIdentification;
                this.subLevelIdentificationStartIndex = subLevelIdentificationStartIndex;
            }

			public CompileUnitNumberIdentificationProvider CreateInstance()
			{
				return new CompileUnitNumberIdentificationProvider((byte[])fullIdentification.Clone(), subLevelIdentificationStartIndex);
			}

            /// <summary>
            /// Constructs an instance of the <see cref="CompileUnitNumberIdentificationProvider"/>.
            /// </summary>
            public CompileUnitNumberIdentificationProvider(byte[] identificationPrefix)
            {
                subLevelIdentificationStartIndex = identificationPrefix.Length;
                fullIdentification = new byte[subLevelIdentificationStartIndex + BitConverter.GetBytes(default(int)).Length];
                identificationPrefix.CopyTo(fullIdentification, 0);
            }

            /// <summary>
            /// Retrieves a byte sequence which consistently defines an identification.
            /// </summary>
            /// <remarks>From an implementation view this method returns the underlined identification byte array
            /// without making a copy of it. It's the task of the creator (callee) of this instance to decide whether
            /// it needs to clone the array or not.</remarks>
            public byte[] Identification()
            {
                return fullIdentification;
            }

            public void SetCompileUnitNumber(Int32 compileUnitNumber)
            {
                var subLevelIdentification = BitConverter.GetBytes(compileUnitNumber);
                subLevelIdentification.CopyTo(fullIdentification, subLevelIdentificationStartIndex);
            }

            /// <summary>
            /// Holds the buffer of the identification array.
            /// </summary>
            private byte[] fullIdentification;

            /// <summary>
            /// Holds the start index of the third and last level of the identification.
            /// </summary>
            private readonly int subLevelIdentificationStartIndex;
        }
    }
}
