using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    ///     Meta information about the block
    /// </summary>
    public class LibElementInfo : ILibElementInfo
    {
        #region Fields
        #region Private

        /// <summary>
        /// Null means no propagations have been assigned yet; the Propagations setter relies on
        /// this to allow only one assignment.
        /// </summary>
        private IPropagations m_Propagations;
        /// <summary>
        /// Null marks a block that is not a system safety family block;
        /// HasSystemElreViatemSignatureInfo reads this field directly.
        /// </summary>
        private ISystemElreViatemSignatureInfo m_SystemElreViatemSignatureInfo;

        /// <summary>
        /// Starts as an empty collection so MemberInfos can be enumerated before any members are
        /// assigned.
        /// </summary>
        private IMemberInfos m_MemberInfos = new MemberInfos(new List<IMemberInfo>());
        #endregion
        #endregion



        #region CTOR
        /// <summary>
        /// CTOR
        /// </summary>
        internal LibElementInfo()
        {
            // Both guids start empty rather than null, so string operations on them do not throw
            // on a fresh instance.
            TypeGuid = string.Empty;
            VersionGuid = string.Empty;
        }
        #endregion
        #region Properties
        #region Public

        /// <summary>
        /// Name of the generated fb/fc
        /// </summary>
        public string OutputId { get; set; }

        /// <summary>
        /// Representation guid.
        /// I.e. the guid that a block specifies in blocks that use it.
        /// </summary>
        public string TypeGuid { get; set; }

        /// <summary>
        /// Version guid.
        /// I.e. if a block is used the version guid has to be written for the block.
        /// If the version guid of a used block is newer, the used block must be updated.
        /// </summary>
        public string VersionGuid { get; set; }

        /// <summary>
        /// True, if the block is an F plain library source block.
        /// </summary>
        public bool IsFPlainLibrarySourceBlock { get; set; }

        /// <summary>
        /// All member definitions of this block that should appear in activate settings
        /// </summary>
        public IMemberInfos MemberInfos
        {
            get { return m_MemberInfos; }
            set { m_MemberInfos = value; }
        }

        /// <summary>
        /// Returns the signature information of a safety system.
        /// </summary>
        /// <exception cref="InvalidOperationException">Will be thrown, if the block is not a system safety family block</exception>
        public ISystemElreViatemSignatureInfo SystemElreViatemSignatureInfo
        {
            get
            {
                // The getter throws instead of returning null, so callers must check
                // HasSystemElreViatemSignatureInfo first.
                if (m_SystemElreViatemSignatureInfo == null)
                {
                    throw new InvalidOperationException("This LibElementInfo has no SystemElreViatemSignatureInfo. Please ask HasSystemElreViatemSignatureInfo before accessing!");
                }
                return m_SystemElreViatemSignatureInfo;
            }
            // Assigning null is allowed and turns HasSystemElreViatemSignatureInfo back to false.
            set { m_SystemElreViatemSignatureInfo = value; }
        }

        /// <summary>
        ///     False, if this block is not a system safety family block
        /// </summary>
        public bool HasSystemElreViatemSignatureInfo
        {
            get { return m_SystemElreViatemSignatureInfo != null; }
        }

        /// <summary>
        /// Gets if there are propagations for this block
        /// </summary>
        public bool HasPropagations
        {
            get { return m_Propagations != null; }
        }

        /// <summary>
        /// Gets / Sets all propagations for this block
        /// </summary>
        public IPropagations Propagations
        {
            get
            {
                // Throws instead of returning null; check HasPropagations first.
                if (!HasPropagations)
                {
                    throw new InvalidOperationException(
                        "This LibElementInfo has no Propagations. Please ask HasPropagations before accessing!");
                }


                return m_Propagations;
            }
            set
            {
                // Null is rejected because a null field means "unset", and it would silently
                // reopen the one-time assignment.
                if (value == null)
                    throw new ArgumentNullException("value");

                // The propagations may be assigned only once; a second assignment throws even when
                // it passes the same instance.
                if (HasPropagations)
                {
                    throw new InvalidOperationException("Propagations cannot be overwritten!");
                }

                m_Propagations = value;
            }
        }

        /// <summary>
        /// Gets / Sets all value supplying of propagation targets for this block
        /// </summary>
        public IValueSupplyInfos ValueSupplyInfos { get; set; }

        /// <summary>
        /// Gets / Sets the selectors for masking or unmasking safety functions of this block
        /// </summary>
        public List<ISelector> Selectors { get; set; }

        /// <summary>
        /// Gets / Sets all related gates supported by this block.
        /// Related gates allow to use runtime conditions (i.e. selectors) for activating safety functions of the block.
        /// </summary>
        public List<IRelatedGate> RelatedGates { get; set; }

        /// <summary>
        /// Signature of the functional behavior of the block
        /// </summary>
        public ILibElementFunctionalSignatureInfo FunctionalSignatureInfo { get; set; }

        /// <summary>
        /// Block identification information that could be coded into the block
        /// </summary>
        public ICodedIdentificationInfo CodedIdentificationInfo { get; set; }

        /// <summary>
        /// Minor version describing the generation and version of the automatically generated library
        /// </summary>
        public int? SubMinorVersion { get; set; }

        /// <summary>
        /// Gets / Sets the Tracer block optimization settings for the block
        /// </summary>
        public ITracerSettings TracerSettings { get; set; }
        #endregion
        #endregion
    }
}
