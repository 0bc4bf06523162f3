using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// This structure represents block with parameters related to IO data,
    /// e.g. the supervisor AR GUID
    /// </summary>
    internal class IOCRRelatedSubblockStruct
    {
        #region Public Fields

        /// <summary>
        /// These lists are public, so adding to them directly bypasses the null checks in the Set
        /// methods.
        /// </summary>
        public IList<RelatedIOBlockStruct> listRelatedIOData = new List<RelatedIOBlockStruct>();
        public IList<RelatedIOBlockStruct> listRelatedIOCS = new List<RelatedIOBlockStruct>();
        #endregion Public Fields

        #region Public Methods

        public IOCRRelatedSubblockStruct()
        {
        }

        /// <summary>
        /// Gets the related IO data list count.
        /// </summary>
        /// <value>The related IO data list count.</value>
        public int RelatedIODataCount
        {
            get { return this.listRelatedIOData.Count; }
        }

        /// <summary>
        /// Gets the related IO control data list count.
        /// </summary>
        /// <value>The related IO control data list count.</value>
        public int RelatedIOCSCount
        {
            get { return this.listRelatedIOCS.Count; }
        }

        /// <summary>
        /// Sets the related IO data.
        /// </summary>
        /// <value>The related IO data.</value>
        public void SetRelatedIOData(RelatedIOBlockStruct value)
        {
            // Null values are ignored silently and not added to the list.
            if (value == null)
            {
                return;
            }
            this.listRelatedIOData.Add(value);
        }

        /// <summary>
        /// Sets the related IO control data.
        /// </summary>
        /// <value>The related IO control data.</value>
        public void SetRelatedIOCS(RelatedIOBlockStruct value)
        {
            if (value == null)
            {
                return;
            }
            this.listRelatedIOCS.Add(value);
        }

        #endregion Public Methods
    }
}
