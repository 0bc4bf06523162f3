namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
    using System;
    using System.Xml;

    /// <summary>
    /// Base class for all debug informations.
    /// </summary>
    internal abstract class DebugInformationBaseV12_0 : IDebugInformationCollectionKeyProvider
    {
        /// <summary>
        /// Unique ID of the DI (it may used as id in linked parent element)
        /// </summary>
        private int m_UId;

        /// <summary>
        /// Property to check if DI is valid.
        /// This means that block is not in trigger draw mode.
        /// </summary>
        internal abstract bool IsValid
        { get; }

        /// <summary>
        /// Property to specify the unique Id.
        /// </summary>
        public int UId
        {
            set { this.m_UId = value; }
            get { return this.m_UId; }
        }

        /// <summary>
        /// Property to get type of the object.
        /// </summary>
        public Type Type
        {
            get { return this.GetType(); }

        }

        /// <summary>
        /// Copy the attributes of the debug info to the debug information of the target object.
        /// </summary>
        /// <param name="bDI">The b de.</param>
        /// <exception cref="System.ArgumentNullException">bDI</exception>
        public virtual void CopyDIInfoTo(DebugInformationBaseV12_0 bDI)
        {
            // The base class has no fields of its own to copy. Overrides are expected to call this
            // method for the null check.
            if (bDI == null)
            {
                throw new ArgumentNullException("bDI");
            }
        }

        /// <summary>
        /// Determines whether the specified debug info contents is equal to the,
        /// without comparing the uid, if compareUId is false.
        /// </summary>
        /// <param name="basicDI">The debug info to compare.</param>
        /// <param name="compareUId">if set to true [compare u id].</param>
        /// <returns>
        /// <c>true</c> if the specified debug info is equal to the current debug info; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">basicDI</exception>
        public virtual bool IsContentEqual(DebugInformationBaseV12_0 basicDI, bool compareUId)
        {
            if (basicDI == null)
            {
                throw new ArgumentNullException("basicDI");
            }

            // Check only UId if supported
            if (compareUId)
            {
                if (basicDI.UId != this.UId)
                {
                    return false;
                }
            }
            return true;
        }
        public override string ToString()
        {
            // For example, UId 7 gives "UId = 7, {Namespace.TypeName}".
            return string.Format("UId = {0}, {1}", this.m_UId, "{" + GetType().ToString() + "}");
        }

        /// <summary>
        /// Parse the element content and load the debug info.
        /// </summary>
        /// <param name="reader">The XmlReader.</param>
        /// <returns><c>true</c> if element could be read, <c>false</c> otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">reader</exception>
        internal virtual bool SetXML(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Read UId attribute
            int localUId;
            // UId is required, so a missing or empty attribute throws DebugInformationException.
            ReadIntAttribute(
               reader,
               "UId",
               out localUId,
               true);

            this.UId = localUId;

            return true;
        }

        /// <summary>
        /// Builds the xml representation of the debug info.
        /// </summary>
        /// <param name="contentWriter">The content writer.</param>
        /// <returns><c>true</c> if element could be read, <c>false</c> otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">contentWriter</exception>
        internal virtual bool GetXML(XmlWriter contentWriter)
        {
            if (contentWriter == null)
            {
                throw new ArgumentNullException("contentWriter");
            }

            bool result = true;

            // This writes only the attribute. The caller must already have started the element.
            contentWriter.WriteAttributeString("UId", XmlConvert.ToString(this.UId));

            return result;
        }

        /// <summary>
        /// Adds a specific offset to all addresses.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <exception cref="System.NotImplementedException">The method or operation is not implemented.</exception>
        internal virtual void AddOffset(int offset)
        {
            // Subclasses that support relocation must override this, because the base version
            // always throws.
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="elementID">Unique id of the di element</param>
        protected DebugInformationBaseV12_0(int elementID)
        {
            this.m_UId = elementID;
        }

        /// <summary>
        /// Helper function to read an 32bit int attribute.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="attrName">Name of the attr.</param>
        /// <param name="valueHolder">The value holder.</param>
        /// <param name="required">if set to <c>true</c> [required].</param>
        /// <returns><c>true</c> if attribute could be read, <c>false</c> otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// reader
        /// or
        /// attrName
        /// </exception>
        /// <exception cref="DebugInformationException">'+attrName+' Attribute can't be empty</exception>
        protected bool ReadIntAttribute(XmlReader reader, string attrName, out int valueHolder, bool required)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (attrName == null)
            {
                throw new ArgumentNullException("attrName");
            }

            string attrValue = reader.GetAttribute(attrName);
            // The out value is 0 whenever this returns false, so callers can use it without a
            // separate default.
            valueHolder = 0;

            if (string.IsNullOrEmpty(attrValue))
            {
                if (required)
                {
                    throw new DebugInformationException("'" + attrName + "' Attribute can't be empty");
                }

                return false;
            }

            // XmlConvert parses invariantly and throws FormatException or OverflowException on bad
            // text.
            valueHolder = XmlConvert.ToInt32(attrValue);

            return true;
        }

        /// <summary>
        /// Helper function to read an unsigned 32bit int attribute.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="attrName">Name of the attr.</param>
        /// <param name="valueHolder">The value holder.</param>
        /// <param name="required">if set to <c>true</c> [required].</param>
        /// <returns><c>true</c> if attribute could be read, <c>false</c> otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// reader
        /// or
        /// attrName
        /// </exception>
        /// <exception cref="DebugInformationException">'+attrName+' Attribute can't be empty</exception>
        protected bool ReadUIntAttribute(XmlReader reader, string attrName, out uint valueHolder, bool required)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (attrName == null)
            {
                throw new ArgumentNullException("attrName");
            }

            string attrValue = reader.GetAttribute(attrName);
            valueHolder = 0;

            if (string.IsNullOrEmpty(attrValue))
            {
                if (required)
                {
                    throw new DebugInformationException("'" + attrName + "' Attribute can't be empty");
                }

                return false;
            }

            // A negative value such as "-1" throws OverflowException here and is not wrapped.
            valueHolder = XmlConvert.ToUInt32(attrValue);

            return true;
        }

        /// <summary>
        /// Implementation of the IComparer interface to guarantee an increasing order of depth
        /// </summary>
        /// <param name="x">First debug info</param>
        /// <param name="y">Second debug info</param>
        /// <returns>1 if x > y, 0 if x = y, -1 if x < y</returns>
        /// <exception cref="System.ArgumentNullException">x</exception>
        public static int CompareInc(IDebugInformationCollectionKeyProvider x, IDebugInformationCollectionKeyProvider y)
        {
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }
            if (y == null)
            {
                throw new ArgumentNullException("y");
            }

            // Order: FLD items sort before STL items, each kind by ascending UId, and ties are
            // broken by ascending LookAtPoints.CountKeys. Any other pairing compares as equal.
            if (x is DebugInformationFLDClassicV12_0 && y is DebugInformationFLDClassicV12_0)
            {
                DebugInformationFLDClassicV12_0 di1 = x as DebugInformationFLDClassicV12_0;
                DebugInformationFLDClassicV12_0 di2 = y as DebugInformationFLDClassicV12_0;
                if (di1.UId > di2.UId)
                {
                    return 1;
                }
                else if (di1.UId < di2.UId)
                {
                    return -1;
                }
                else
                {
                    // Same UId, compare count
                    if (di1.LookAtPoints.CountKeys < di2.LookAtPoints.CountKeys)
                    {
                        return -1;
                    }
                    else if (di1.LookAtPoints.CountKeys > di2.LookAtPoints.CountKeys)
                    {
                        return 1;
                    }
                    return 0;
                }
            }

            if (x is DebugInformationFLDClassicV12_0 && y is DebugInformationSTLClassicV12_0)
                return -1;

            if (x is DebugInformationSTLClassicV12_0 && y is DebugInformationFLDClassicV12_0)
                return 1;

            if (x is DebugInformationSTLClassicV12_0 && y is DebugInformationSTLClassicV12_0)
            {
                DebugInformationSTLClassicV12_0 di1 = x as DebugInformationSTLClassicV12_0;
                DebugInformationSTLClassicV12_0 di2 = y as DebugInformationSTLClassicV12_0;
                if (di1.UId > di2.UId)
                {
                    return 1;
                }
                else if (di1.UId < di2.UId)
                {
                    return -1;
                }
                else
                {
                    // Same UId, compare count
                    if (di1.LookAtPoints.CountKeys > di2.LookAtPoints.CountKeys)
                    {
                        return 1;
                    }
                    else if (di1.LookAtPoints.CountKeys < di2.LookAtPoints.CountKeys)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            // Types other than FLD and STL compare as equal to everything, which is not a
            // consistent total order when they are mixed with FLD or STL items.
            return 0;
        }

        #region IDebugInformationCollectionKeyProvider Members

        /// <summary>
        /// These are explicit interface implementations that forward to the public members, so
        /// collections use the same key values.
        /// </summary>
        int IDebugInformationCollectionKeyProvider.UId => this.UId;

        Type IDebugInformationCollectionKeyProvider.Type => this.Type;

        #endregion
    }
}
