using System;
using System.Diagnostics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Tag
{
    /// <summary>
    /// Basic data for creating a <see cref="ITag"/> instance.
    /// </summary>
    [DebuggerDisplay("Name='{Name}' Address={LogicalAddress}")]
    public struct TagData
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the comment 
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the tag is HMI-accessible.
        /// </summary>
        public bool HmiAccessible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the tag is HMI-visible.
        /// </summary>
        public bool HmiVisible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the tag is HMI-read-only.
        /// </summary>
        public bool HmiReadOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the tag is retained.
        /// </summary>
        public bool IsRetained { get; set; }

        /// <summary>
        /// Gets or sets the name of the tag.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type of the tag.
        /// </summary>
        public ISplSwType Type { get; set; }

        /// <summary>
        /// Gets the logical address of the tag.
        /// </summary>
        public string LogicalAddress { get; private set; }
        #endregion
        #region C'tor
        /// <summary>
        /// Instantiates a new tag.
        /// </summary>
        /// <param name="logicalAddress"></param>
        /// <exception cref="ArgumentException"><paramref name="logicalAddress"/> is <c>null</c> or empty.</exception>
        public TagData(string logicalAddress)
        {
            // The logical address is the only required field; every other property is set to its
            // default so that the struct constructor assigns all auto-properties.
            if (string.IsNullOrEmpty(logicalAddress))
            {
                throw new ArgumentException($"{nameof(logicalAddress)} must not be null or empty");
            }
            LogicalAddress = logicalAddress;
            Comment = default(string);
            HmiAccessible = default(bool);
            HmiReadOnly = default(bool);
            HmiVisible = default(bool);
            IsRetained = default(bool);
            Name = default(string);
            Type = default(ISplSwType);
        }
        #endregion
    }
}
