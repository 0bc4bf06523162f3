using System;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// Generates and holds the failsafe code element and the failsafe BRIVOBEX statement for a 
    /// code block.
    /// </summary>
    /// <remarks>The failsafe code element and the failsafe statement is re-created if the 
    /// block code changes. The time stamp IFCodeBlock.TimeStamps.CodeModificationTime is used 
    /// to determine if an element was already created for a block.
    /// Each generated failsafe code element is a clone of the cached element.</remarks>
    internal class CodeElementBlockCacheElement : ICodeElementBlockCacheElement
    {
        private readonly IFCodeBlock m_CodeBlock;
        private readonly IBrivobexCodeElementFactory m_Factory;
        /// <summary>
        /// Both roots carry the code modification time they were built from; a differing block time
        /// forces a rebuild.
        /// </summary>
        private IFailsafeBrivobexStatementAdapter m_IecplRoot;
        private IFailsafeCodeElement m_FailsafeRoot;
        private DateTime m_IecplRootCreatedCodeModificationTimeStamp;
        private DateTime m_FailsafeRootCreatedCodeModificationTimeStamp;
        private IFCodedBrivobexStatementReplacer m_FCodedBrivobexStatementReplacer;

        private IBrivobexStatementAdapter m_BrivobexStatementExtractor;

        private IBrivobexStatementAdapter BrivobexStatementExtractor
        {
            // Created lazily and kept for the life of this element, even across rebuilds of the
            // roots.
            get { return m_BrivobexStatementExtractor ?? (m_BrivobexStatementExtractor = m_Factory.CreateBrivobexStatementExtractor(m_CodeBlock)); }
        }

        public CodeElementBlockCacheElement(IFCodeBlock codeBlock, IBrivobexCodeElementFactory factory)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            m_CodeBlock = codeBlock;
            m_Factory = factory;
        }

        public IFailsafeBrivobexStatementAdapter IecplRoot
        {
            get
            {
                // Time stamps are compared for inequality, so any change of the block's code time,
                // forward or back, forces a rebuild.
                if (m_IecplRoot == null || m_IecplRootCreatedCodeModificationTimeStamp != m_CodeBlock.TimeStamps.CodeModificationTime)
                {
                    RecreateIecplRoot();
                }

                return m_IecplRoot;
            }
        }

        public IFCodedBrivobexStatementReplacer FCodedBrivobexStatementReplacer
        {
            get
            {
                // The replacer is created once and never refreshed by Invalidate or a time stamp
                // change.
                return m_FCodedBrivobexStatementReplacer ?? (m_FCodedBrivobexStatementReplacer = BrivobexStatementExtractor.GetFCodedBrivobexStatementReplacer());
            }
        }

        /// <summary>
        /// Gets a clone of the <see cref="IFailsafeCodeElement"/> for the current state of the block's BRIVOBEX code.
        /// </summary>
        public IFailsafeCodeElement FailsafeRoot
        {
            get
            {
                RecreateFailsafeRootIfNeeded();

                // A clone is returned so callers can change the tree without altering the cached
                // root.
                return (IFailsafeCodeElement)m_FailsafeRoot.Clone();
            }
        }

        /// <summary>
        /// Invalidates the cached element if the block that is related with is changed outside from the compiler.
        /// </summary>
        /// <remarks>
        /// The method is invoked before deleting all code blocks from the offline folder. The cache stores the code blocks, if 
        /// they are modified in the offline folder, the entry in the cache must be removed.
        /// Since the compiler is invoked only if the blocks are edited, i.e the project is in the offline folder.
        /// </remarks>
        public void Invalidate()
        {
            // The failsafe root is deleted first since it was built from the Iecpl root.
            DeleteFailsafeRoot();
            DeleteIecplRoot();
        }

        /// <summary>
        /// Deletes the cached element and recreates it IF the IFCodeBlock.TimeStamps.CodeModificationTime has changed.
        /// </summary>
        private void RecreateFailsafeRootIfNeeded()
        {
            if (m_FailsafeRoot == null || m_FailsafeRootCreatedCodeModificationTimeStamp != m_CodeBlock.TimeStamps.CodeModificationTime)
            {
                m_FailsafeRoot = RecreateFailsafeRoot();
            }
        }

        /// <summary>
        /// Deletes the cached elements and recreates the Iecpl root.
        /// </summary>
        private void RecreateIecplRoot()
        {
            // The failsafe root is dropped too, as it depends on the Iecpl root being replaced.
            DeleteFailsafeRoot();
            DeleteIecplRoot();

            var statementExtractor = BrivobexStatementExtractor;
            m_IecplRoot = statementExtractor.GetFailsafeBrivobexStatementAdapter();
            // Must run after the new root is set, because it reads the Munich mode flag of that
            // root.
            EnableAlwaysGenerateSimpleAccessesWithoutUserTagIfNeeded();

            // The stamp is taken after creation so a failed creation leaves the root null and
            // retries next time.
            m_IecplRootCreatedCodeModificationTimeStamp = m_CodeBlock.TimeStamps.CodeModificationTime;
        }

        /// <summary>
        /// Sets the Iecpl statement adapter to create tags for simple accesses if needed
        /// </summary>
        /// <remarks>
        /// In PLC families !=S7-300  if the failsafe program mode is <c>Munich</c> the option 
        /// "Opens without creation of tags for simple access" is replaced by 
        /// "Access to failsafe program with fail-safe blocks with symbolic references only".
        /// This means, all accesses in a failsafe block are always generated in symbolic mode, and 
        /// a tag must always be created for any simple access.
        /// </remarks>
        private void EnableAlwaysGenerateSimpleAccessesWithoutUserTagIfNeeded()
        {
            // for Munich mode (PLC != 300): generate tags for simple access independently of the property "OpensWithoutCreationOfTagsForSimpleAccess"
            if (m_CodeBlock.OpensWithoutCreationOfTagsForSimpleAccess && m_IecplRoot.IsMunichModeActivated == false)
            {
                m_IecplRoot.AlwaysGenerateSimpleAccessesWithoutUserTag();
            }
        }

        /// <summary>
        /// Deletes the Iecpl safety statement and releases the unmananged resources.
        /// </summary>
        private void DeleteIecplRoot()
        {
            try
            {
                (m_IecplRoot as IDisposable)?.Dispose();
            }
            finally
            {
                m_IecplRoot = null;
            }
        }

        /// <summary>
        /// Recreates the failsafe code element from Iecpl.
        /// </summary>
        /// <remarks>
        /// Failsafe Code Elements can be recreated from Iecpl if the Iecpl root was changed.
        /// </remarks>
        private IFailsafeCodeElement RecreateFailsafeRoot()
        {
            // Reading IecplRoot below may rebuild it, which also deletes the failsafe root;
            // deleting first keeps that order harmless.
            DeleteFailsafeRoot();

            var statementTreeBuilder = m_Factory.CreateStatementTreeBuilder(IecplRoot);
            // The stamp is set before the tree is built, so if building throws, the next access
            // still sees a null root and rebuilds.
            m_FailsafeRootCreatedCodeModificationTimeStamp = m_CodeBlock.TimeStamps.CodeModificationTime;
            return statementTreeBuilder.CreateRootElement();
        }

        private void DeleteFailsafeRoot()
        {
            try
            {
                m_FailsafeRoot?.Delete();
            }
            finally
            {
                m_FailsafeRoot = null;
            }
        }
    }
}
