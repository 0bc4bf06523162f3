using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    /// <summary>
    /// Serializable so it can travel with clipboard data. Each instance is classed by exactly one
    /// of IsScalar, IsArray or IsStructure, set when the copied variable is read. The element flags
    /// and the validity flags are not set anywhere in this file.
    /// </summary>
    [Serializable]
    public class HmiTagCopyPasteData : Siemens.Welrator.Hmi.Utah.Tag.IHmiTagCopyPasteData
    {
        private bool areaPointerValid;
        private bool trendBufferValid;
        private bool isArray;
        private bool isArrayElement;
        private bool isStructure;
        private bool isStructureElement;
        private bool isScalar;
        /// <summary>
        /// Stays at -1 when no data type has been assigned, so callers can tell an unset type from
        /// a real code.
        /// </summary>
        private int internalDataType;

        /// <summary>
        /// Initializes a new instance of the <see cref="HmiTagCopyPasteData"/> class.
        /// </summary>
        public HmiTagCopyPasteData()
        {
            areaPointerValid = false;
            trendBufferValid = false;
            isArray = false;
            isArrayElement = false;
            isStructure = false;
            isStructureElement = false;
            isScalar = false;
            // All flags start false, so a variable whose description cannot be read stays
            // unclassed instead of defaulting to scalar.
            internalDataType = -1;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [area pointer valid].
        /// </summary>
        /// <value><c>true</c> if [area pointer valid]; otherwise, <c>false</c>.</value>
        public bool AreaPointerValid
        {
            get
            {
                return areaPointerValid;
            }
            set
            {
                areaPointerValid = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [trend buffer valid].
        /// </summary>
        /// <value><c>true</c> if [trend buffer valid]; otherwise, <c>false</c>.</value>
        public bool TrendBufferValid
        {
            get
            {
                return trendBufferValid;
            }
            set
            {
                trendBufferValid = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ReferencedTag is an Array.
        /// </summary>
        /// <value><c>true</c> if this ReferencedTag is Array; otherwise, <c>false</c>.</value>
        public bool IsArray
        {
            get
            {
                return isArray;
            }
            set
            {
                isArray = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is array element].
        /// </summary>
        /// <value><c>true</c> if [is array element]; otherwise, <c>false</c>.</value>
        public bool IsArrayElement
        {
            get
            {
                return isArrayElement;
            }
            set
            {
                isArrayElement = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this ReferencedTag is a structure.
        /// </summary>
        /// <value><c>true</c> if this ReferencedTag is a structure; otherwise, <c>false</c>.</value>
        public bool IsStructure
        {
            get
            {
                return isStructure;
            }
            set
            {
                isStructure = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this [is structure element].
        /// </summary>
        /// <value><c>true</c> if [is structure element]; otherwise, <c>false</c>.</value>
        public bool IsStructureElement
        {
            get
            {
                return isStructureElement;
            }
            set
            {
                isStructureElement = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ReferencedTag is a scalar element.
        /// </summary>
        /// <value><c>true</c> if this ReferencedTag is scalar; otherwise, <c>false</c>.</value>
        public bool IsScalar
        {
            get
            {
                return isScalar;
            }
            set
            {
                isScalar = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the internal data.
        /// </summary>
        /// <value>The type of the internal data.</value>
        public int InternalDataType
        {
            get
            {
                return internalDataType;
            }
            set
            {
                internalDataType = value;
            }
        }
    }
}
