using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{    
    /// <summary>
    /// Provides data for the HashcodeChanged event.
    /// </summary>
    public class HashcodeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The hashcode which is replaced by the new hashcode. 
        /// </summary>
        private long oldHashcode = 0;
        /// <summary>
        /// The text object for which the hashcode was changed.
        /// </summary>
        private IBaseText textObject = null;
        /// <summary>
        /// Initializes a new instance of the HashcodeChangedEventArgs class.
        /// </summary>
        /// <param name="oldHashcode">The hashcode which is replaced by the new hashcode.</param>
        /// <param name="textObject">The text object for which the hashcode was changed.</param> 
        public HashcodeChangedEventArgs(long oldHashcode, IBaseText textObject)
        {
            // The argument is stored as given, and no check is made, so a handler may see any
            // value including zero.
            this.oldHashcode = oldHashcode;
            this.textObject = textObject;
        }
        /// <summary>
        /// Gets the old hashcode.
        /// </summary>
        public long OldHashcode
        {
            // This is the hashcode from before the change; the new one has to be read from
            // TextObject itself.
            get { return this.oldHashcode; }
        }
        /// <summary>
        /// Gets the text object for which the hashcode change occured.
        /// </summary>
        public IBaseText TextObject
        {
            // This may be null when the event is raised with a null text object, because the
            // constructor does not reject it.
            get { return this.textObject; }
        }
    }
}
