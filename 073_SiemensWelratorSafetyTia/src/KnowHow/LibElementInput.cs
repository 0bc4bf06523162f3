using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// This class describes a library block that could be used as input to the knowhow generator
    /// </summary>
    public class LibElementInput : ILibElementInput
    {
        #region Fields
        #region Private
        private ILibElementInfo m_BlockData;
        #endregion
        #endregion

        #region Properties
        #region Public
        /// <summary>
        /// Unique type identifier
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The list of target devices families that are supported by this block.
        /// Empty ienumerable means, that the block supports all device familys, filled list means,
        /// that the block only supports the target device families named in the list.
        /// </summary>
        public IEnumerable<string> TargetFamilies { get; set; }

        /// <summary>
        /// True, if this block depends on a safety system version.
        /// </summary>
        public bool DependsOnSystemVersion
        {
            // Both null and empty count as no dependency on a system version.
            get { return !string.IsNullOrEmpty(SafetySystemVersion); }
        }

        /// <summary>
        /// Minor version of safety system version this block needs in anti-tear or homogeneous safety systems
        /// </summary>
        public string SafetySystemVersion { get; set; }

        /// <summary>
        /// True, if this block is a generated PointOfUse block containing version informations in its name
        /// </summary>
        public bool DependsOnDisplayVersion { get { return DisplayVersion != null; } }

        /// <summary>
        /// full (generated) distribution version of a pou block
        /// </summary>
        public string DisplayVersion { get; internal set; }

        /// <summary>
        /// Name, displayed as block name in TIA
        /// </summary>
        public string OutputId { get; set; }

        /// <summary>
        /// True, if this type id describes a generic library element.
        /// </summary>
        public bool IdEndsWithWildCard { get; set; }

        /// <summary>
        /// True, if this input describes the coded variant of the block.
        /// </summary>
        public bool IsCoded { get; set; }

        /// <summary>
        /// Gets block informations
        /// </summary>
        public ILibElementInfo BlockData
        {
            get
            {
                // The exception message includes Id so the block without data can be identified;
                // Id may be null and then appears as nothing.
                if (m_BlockData == null)
                {
                    throw new InvalidOperationException("Blockdata is not set for Block " + Id);
                }

                return m_BlockData;
            }
            set { m_BlockData = value; }
        }
        #endregion
        #endregion
    }
}
