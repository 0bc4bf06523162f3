using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;


namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// The IHardwareFeedbackEntry implementation.
    /// </summary>    
    public class HardwareFeedbackEntry : IHardwareFeedbackEntry
    {
        /// <summary>
        /// Created lazily on the first indexer set, so entries without extra data hold no
        /// collection.
        /// </summary>
        private NameObjectCollection AdditionalData { get; set; }

        #region IHardwareFeedbackEntry implementation

        /// <summary>
        /// Extension point for Key<->Value pairs. 
        /// </summary>
        /// <param name="param">Key for the Key<->Value pair.</param>
        /// <returns>Value for the key value specified.</returns>
        public object this[string param]
        {
            get
            {
                // A missing collection, a missing key and a value stored as null all read as null.
                if (AdditionalData != null && AdditionalData[param] != null)
                {
                    return AdditionalData[param];
                }
                return null;               
            }
            set
            {
                if (AdditionalData == null)
                {
                    AdditionalData = new NameObjectCollection();
                }
                AdditionalData[param] = value;
            }
        }

        /// <summary>
        /// Gets or sets the ObjectId corresponding to the module for which the entry is for.
        /// </summary>
        public ObjectId ObjectId { get; set; }
        
        /// <summary>
        /// Gets or sets the parameters for ServiceId. 
        /// </summary>
        public string ServiceId { get; set; }
        
        /// <summary>
        /// Gets or sets parameters for the MessageId.
        /// </summary>
        public string MessageId { get; set; }
        
        /// <summary>
        /// Gets or sets the parameters for the message.
        /// </summary>
        public IEnumerable<object> MessageParameterMapping { get; set; }
        
        /// <summary>
        /// Gets or sets the Location object for navigation.
        /// </summary>
        public object LocationObject { get; set; }

        /// <summary>
        /// Gets or sets the Failsafe leaf to be opened.
        /// </summary>
        public object FailsafeLeaf { get; set; }
        
        /// <summary>
        /// Gets or sets the Location text.
        /// </summary>
        public string LocationText { get; set; }
        
        /// <summary>
        /// Gets or sets the Location navigator.
        /// </summary>
        public ILocationNavigator LocationNavigator { get; set; }

        /// <summary>
        /// Checks for a specific parameter.
        /// </summary>
        /// <param name="param">Parameter Key.</param>
        /// <returns>True if Key<->Value pair exists, else false.</returns>
        public bool HasParameter(string param)
        {
            // A key whose value was set to null counts as not present.
            return (AdditionalData != null && (AdditionalData[param] != null));
        }
        
        #endregion IHardwareFeedbackEntry implementation

        #region Constructors

        /// <summary>
        /// HardwareFeedbackEntry constructor.
        /// </summary>        
        public HardwareFeedbackEntry()
        {            
        }
        
        #endregion Constructors        
    }
}
