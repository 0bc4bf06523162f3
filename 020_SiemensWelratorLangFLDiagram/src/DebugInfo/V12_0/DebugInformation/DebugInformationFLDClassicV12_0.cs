/*
 * Models the debug information of one FLD structure compiled with the Classic setting as a keyed
 * collection of look-at points, and reads and writes it as XML. Each LookAtPoint holds a SAC
 * value, status flags and targets, operand and call-parameter data, and a dictionary of child
 * points, which are themselves LookAtPoints stored under ChildKeyBase keys. The static factories
 * build LookAtKeyBase and ChildKeyBase keys, either from enum values or by parsing the text that
 * GetString writes. Keys compare by value, so a freshly built key finds a point stored under an
 * equal key. SetXML must be called with the reader on the element itself; the interface SetXml
 * then steps past the closing tag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
    /// <summary>
    /// DebugInfo for FLD structures compiled via compile setting 'Classic'.
    /// </summary>
    class DebugInformationFLDClassicV12_0 : DebugInformationBaseV12_0, IDebugInformationObjectSerializable
    {
        #region enums

        /// <summary>
        /// Used by LookAtPoint. Must not be 'Undef'.
        /// </summary>
        public enum LookAtKeyEnum
        {
            /// <summary>
            /// Undef is refused by GetLookAtKey and by the LookAtKeyBase constructor. The numeric
            /// values are what GetString(true) writes, and what the digit branch of
            /// GetLookAtKey(string) casts back.
            /// </summary>
            Undef = 0x00,
            Age = 0x01,
            Breakpoint = 0x02,
            CallPathTrigger = 0x03,
            FirstStatement = 0x04,
            InParameter = 0x05,
            LastStatement = 0x06,
            OutParameter = 0x07,
            Jump = 0x08,
            SingleStepIntoBreakPoint = 0x09,
            SingleStepOverBreakPoint = 0x0A,
            Status = 0x0B,
        }

        /// <summary>
        /// Keys of child debug information.
        /// </summary>
        public enum ChildKeyEnum
        {
            /// <summary>
            /// Undef is refused by the ChildKeyBase constructor. As with the look-at keys, the
            /// numeric values are written by GetString(true) and cast back by GetChildKey(string)
            /// when the key token contains a digit.
            /// </summary>
            Undef = 0x00,
            Age = 0x01,
            Contact = 0x02,
            FirstStatement = 0x03,
            Flag = 0x04,
            InParameter = 0x05,
            Jump = 0x06,
            Logic_A = 0x07,
            Logic_O = 0x08,
            Logic_X = 0x09,
            Negation = 0x0A,
            Operand = 0x0B,
            OutParameter = 0x0C,
            PinID = 0x0D,
            RLO = 0x0E,
            Status = 0x0F,
            UId = 0x10,
            Wire = 0x11,
        }

        /// <summary>
        /// Stored on each look-at point. Undef is the default and is left out of the XML; any other
        /// value is written and parsed by enum name.
        /// </summary>
        public enum BreakPointLocation
        {
            Undef = 0x00,
            BeforeExecution = 0x01,
            AfterExecution = 0x02
        }

        #endregion // enums

        #region fields

        /// <summary>
        /// Holds every look-at point of this object. Points are added together with their own keys
        /// and are later found with keys built by the factories below, which works because keys
        /// compare by value. Reset, SetXML, the CopyDIInfoTo overloads and the LookAtPoints setter
        /// are the places that clear, fill or replace this list.
        /// </summary>
        private MultiKeyHashList<LookAtKeyBase, LookAtPoint> m_LookAtPoints = new MultiKeyHashList<LookAtKeyBase, LookAtPoint>();

        #endregion // fields

        #region ctor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="UId">The UId.</param>
        public DebugInformationFLDClassicV12_0(int UId)
            : base(UId)
        {
            // The field initializer has just created an empty list, so Reset only clears it. A new
            // object therefore always starts without look-at points.
            this.Reset();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DebugInformationFLDClassicV12_0()
            : base(-1)
        {
            // This constructor passes -1 as the UId. Such an object usually gets its content later
            // through SetXML.
            this.Reset();
        }

        #endregion // ctor

        #region methods

        /// <summary>
        /// Empties the existing list but keeps the same instance, so any reference obtained earlier
        /// through LookAtPoints sees the now empty list.
        /// </summary>
        public void Reset()
        {
            m_LookAtPoints.Clear();
        }

        /// <summary>
        /// Compares the content of two DebugInformationFLDClassicV12_0 objects.
        /// </summary>
        /// <param name="classicFldDI">Classic FLD debug information.</param>
        /// <param name="compareUId">True, if the UId should have to match.</param>
        /// <returns>True, if the content matches, false otherwise.</returns>
        public bool IsContentEqual(DebugInformationFLDClassicV12_0 classicFldDI, bool compareUId)
        {
            if (classicFldDI == null)
            {
                throw new ArgumentNullException("classicFldDI");
            }

            // The base comparison runs first and receives compareUId unchanged. A mismatch there
            // ends the check before any look-at point is inspected.
            if (!base.IsContentEqual(classicFldDI, compareUId))
            {
                return false;
            }

            // No DebugInformation at all:
            if (classicFldDI.LookAtPoints == null || classicFldDI.LookAtPoints.CountValues == 0)
            {
                if (this.LookAtPoints != null && this.LookAtPoints.CountValues > 0)
                {
                    return false;
                }
            }

            if (classicFldDI.LookAtPoints != null && classicFldDI.LookAtPoints.CountValues > 0)
            {
                if (this.LookAtPoints == null || this.LookAtPoints.CountValues == 0)
                {
                    return false;
                }
            }

            // Both sides have points here. The key and value counts must match, then every key of
            // this object must exist in the other object and lead to a content-equal point. Since
            // the key counts are equal, checking in this one direction also catches a key that
            // only the other side has.
            if (
                classicFldDI.LookAtPoints != null && classicFldDI.LookAtPoints.CountValues > 0 &&
                this.LookAtPoints != null && this.LookAtPoints.CountValues > 0
                )
            {
                if (classicFldDI.LookAtPoints.CountKeys != this.LookAtPoints.CountKeys ||
                    classicFldDI.LookAtPoints.CountValues != this.LookAtPoints.CountValues)
                {
                    return false;
                }

                foreach (LookAtKeyBase lookAtKey in this.LookAtPoints.Keys)
                {
                    if (!classicFldDI.LookAtPoints.Contains(lookAtKey))
                    {
                        return false;
                    }

                    // LookAtPoint.IsContentEqual does not look at the points' Keys lists, so keys
                    // take part in the comparison only through this lookup.
                    if (!this.LookAtPoints[lookAtKey].IsContentEqual(classicFldDI.LookAtPoints[lookAtKey]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the DI information of this object to another Basic DI.
        /// </summary>
        /// <param name="bDI">The Basic DI to copy to.</param>
        public override void CopyDIInfoTo(DebugInformationBaseV12_0 bDI)
        {
            // Throws unconditionally, so a call made through a DebugInformationBaseV12_0 reference
            // ends here. Callers must hold the concrete FLD or STL type to reach one of the
            // overloads below.
            throw new NotImplementedException("Please use CopyDIInfoTo(FLDStatusDI, copyChildDI), or cast to BasicDI!");
        }

        /// <summary>
        /// Copies only the look-at points, not the base information; the STL overload copies both.
        /// When copyChildDI is false, each copied point gets an empty child dictionary instead of
        /// copies of the source's children.
        /// </summary>
        public virtual void CopyDIInfoTo(DebugInformationFLDClassicV12_0 fldStDI, bool copyChildDI)
        {
            if (fldStDI == null)
            {
                throw new ArgumentNullException("fldStDI");
            }

            // If the source has points, the target list is emptied in place and filled with new
            // LookAtPoint copies, so the two objects share no LookAtPoint instance afterwards. If
            // the source list is null or empty, the target receives a new empty list instead.
            if (m_LookAtPoints != null && m_LookAtPoints.CountKeys > 0)
            {
                fldStDI.LookAtPoints.Clear();

                foreach (LookAtPoint lookAtPoint in m_LookAtPoints.Values)
                {
                    fldStDI.LookAtPoints.Add(new LookAtPoint(lookAtPoint, copyChildDI));
                }
            }
            else
            {
                fldStDI.m_LookAtPoints = new MultiKeyHashList<LookAtKeyBase, LookAtPoint>();
            }
        }

        /// <summary>
        /// Fills an STL debug info from this FLD one. The base information is copied, the target's
        /// look-at points are cleared, and at most one point is carried over: the one under the
        /// Status key.
        /// </summary>
        public virtual void CopyDIInfoTo(DebugInformationSTLClassicV12_0 awlExpansionDI)
        {
            if (awlExpansionDI == null)
            {
                throw new ArgumentNullException("awlExpansionDI");
            }

            base.CopyDIInfoTo(awlExpansionDI);

            awlExpansionDI.LookAtPoints.Clear();

            // Only SAC and StatusTarget cross over into the STL point. Flags, operand and
            // parameter data, children and all points other than Status are dropped.
            // GetLookAtPointStatus is called three times, and each call looks the key up anew.
            if (this.GetLookAtPointStatus() != null)
            {
                DebugInformationSTLClassicV12_0.LookAtPoint lap = awlExpansionDI.GetOrCreateLookAtPoint(awlExpansionDI.GetLookAtKeyStatus());
                lap.SAC = this.GetLookAtPointStatus().SAC;
                lap.StatusTarget = this.GetLookAtPointStatus().StatusTarget;
            }
        }

        #endregion // methods

        #region properties

        /// <summary>
        /// Gets or sets the LookAtPoints defined in this debug information.
        /// </summary>
        public MultiKeyHashList<LookAtKeyBase, LookAtPoint> LookAtPoints
        {
            get
            {
                return m_LookAtPoints;
            }
            // The setter replaces the list reference outright and accepts null. Reset, SetXML,
            // GetOrCreateLookAtPoint and the GetLookAtPoint getters use the list without a null
            // check, so they need a non-null list.
            set
            {
                m_LookAtPoints = value;
            }
        }

        /// <summary>
        /// Creates a string containing the object's values.
        /// </summary>
        /// <returns>A string containing the object's values.</returns>
        public override string ToString()
        {
            // Shows only the UId and the runtime type name, not the look-at points.
            string s = "UId = " + this.UId.ToString() + ", {" + this.GetType().ToString() + "}";
            return s;
        }

        #endregion // propeties
        
        #region overrides

        /// <summary>
        /// Reads the element the reader is positioned on. Base attributes come first through
        /// base.SetXML, then each LookAt child becomes a new LookAtPoint. These are added to the
        /// points already held, since this method does not call Reset.
        /// </summary>
        internal override bool SetXML(XmlReader contentReader)
        {
            if (contentReader == null)
            {
                throw new ArgumentNullException("contentReader");
            }

            base.SetXML(contentReader);

            // For a self-closing element, one Read moves past it and MoveToContent skips
            // whitespace, leaving the reader on whatever follows for the caller.
            if (contentReader.IsEmptyElement)
            {
                if (contentReader.Read())
                {
                    contentReader.MoveToContent();
                }
            }
            else
            {
                // For a non-empty element, Read steps into its content. The loop relies on each
                // LookAtPoint.SetXML leaving the reader on the next sibling or on this element's
                // end tag; the end tag stops the loop because NodeType is then EndElement.
                if (contentReader.Read())
                {
                    contentReader.MoveToContent();
                }

                while (contentReader.NodeType == XmlNodeType.Element)
                {
                    if (contentReader.Name == "LookAt")
                    {
                        LookAtPoint lookAtPoint = new LookAtPoint();
                        lookAtPoint.SetXML(contentReader);

                        m_LookAtPoints.Add(lookAtPoint);
                    }
                    else
                    {
                        // Any child other than LookAt stops reading with false and leaves the
                        // reader on that child. Points read before it stay in the list.
                        return false;
                    }
                }
            }

            // The end tag of a non-empty element is not consumed here. The
            // IDebugInformationObjectSerializable.SetXml wrapper reads past it.
            return true;
        }

        /// <summary>
        /// Writes content into an element the caller has already opened: the base output first,
        /// then one LookAt or Child element per point. Opening and closing the element is the
        /// caller's job, as the interface GetXml does with DIElement.
        /// </summary>
        internal override bool GetXML(XmlWriter contentWriter)
        {
            if (contentWriter == null)
            {
                throw new ArgumentNullException("contentWriter");
            }

            bool result = true;

            // The initial true is overwritten. Points are written only when the base reports
            // success, and the base result is what this method returns.
            result = base.GetXML(contentWriter);

            if (result)
            {
                if (m_LookAtPoints != null && m_LookAtPoints.CountValues > 0)
                {
                    foreach (LookAtPoint lookAtPoint in m_LookAtPoints.Values)
                    {
                        // Points are written in the order MultiKeyHashList enumerates Values.
                        // SetXML adds them back in document order.
                        lookAtPoint.GetXml(contentWriter);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True as soon as one point is valid. A null or empty list gives false, which makes
        /// IsEmpty report true, so the interface GetXml writes nothing.
        /// </summary>
        internal override bool IsValid
        {
            get
            {
                if (this.LookAtPoints != null && this.LookAtPoints.CountKeys > 0)
                {
                    foreach (LookAtPoint lookAtPoint in this.LookAtPoints.Values)
                    {
                        if (lookAtPoint.IsValid)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Passes the offset on to every point. Each point shifts its own SAC values, its parameter
        /// data and its children, leaving negative values unchanged.
        /// </summary>
        internal override void AddOffset(int offset)
        {
            if (m_LookAtPoints != null && m_LookAtPoints.CountValues > 0)
            {
                foreach (LookAtPoint lap in m_LookAtPoints.Values)
                {
                    lap.AddOffset(offset);
                }
            }
        }
        #endregion

        #region factories

        /// <summary>
        /// Builds a key without a number. PinID and UId are refused because they need an argument
        /// (see GetChildKeyPinID and GetChildKeyUId), and Undef is refused outright. Every other
        /// enum value gives a plain ChildKeyBase.
        /// </summary>
        public static ChildKeyBase GetChildKey(ChildKeyEnum key)
        {
            switch (key)
            {
                case ChildKeyEnum.Undef:
                case ChildKeyEnum.PinID:
                case ChildKeyEnum.UId:
                    throw new ArgumentException("invalid key", "key");
            }

            return new ChildKeyBase(key);
        }

        /// <summary>
        /// Only Operand, RLO and UId may carry a number. For example, GetChildKey(ChildKeyEnum.RLO,
        /// 2) yields a ChildKeyNumber, while the same call with Status throws ArgumentException.
        /// </summary>
        public static ChildKeyBase GetChildKey(ChildKeyEnum key, int number)
        {
            switch (key)
            {
                case ChildKeyEnum.Operand:
                case ChildKeyEnum.RLO:
                case ChildKeyEnum.UId:
                    break;
                default:
                    throw new ArgumentException("invalid key", "key");
            }

            return new ChildKeyNumber(key, number);
        }

        /// <summary>
        /// Parses the text ChildKeyBase.GetString and its subclasses produce, as read from the
        /// ChildKey attribute. One token gives a plain key; two tokens give a PinID key or a
        /// numbered key, depending on the first token.
        /// </summary>
        public static ChildKeyBase GetChildKey(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // Split(' ') runs on the trimmed text, so leading and trailing blanks are ignored.
                // Two adjacent spaces inside produce an empty token, which raises the token count
                // and leads to null.
                string[] keyItems = value.Trim().Split(' ');

                if (keyItems != null)
                {
                    ChildKeyEnum eKey = ChildKeyEnum.Undef;

                    if (keyItems.Length >= 1)
                    {
                        string sKey = keyItems[0];

                        // A digit anywhere in the first token selects integer parsing; otherwise
                        // the token is parsed as a case-insensitive enum name. For example, "11 4"
                        // has digits, the cast gives Operand (0x0B), and "4" then yields
                        // ChildKeyNumber(Operand, 4). An unknown name makes Enum.Parse throw, and
                        // a token such as "A1" reaches int.Parse and throws FormatException.
                        if (sKey.Contains("0") || sKey.Contains("1") || sKey.Contains("2") || sKey.Contains("3") ||
                            sKey.Contains("4") || sKey.Contains("5") || sKey.Contains("6") || sKey.Contains("7") ||
                            sKey.Contains("8") || sKey.Contains("9")
                            )
                        {
                            // The cast accepts any integer, including one with no named member.
                            // Only 0 is stopped, by the ChildKeyBase constructor rejecting Undef.
                            eKey = (ChildKeyEnum)int.Parse(sKey);
                        }
                        else
                        {
                            eKey = (ChildKeyEnum)Enum.Parse(typeof(ChildKeyEnum), sKey, true);
                        }

                    }

                    // This path does not apply the restrictions of the enum-based factories.
                    // "Status 3" yields a numbered Status key, and a lone "UId" yields a plain UId
                    // key.
                    if (keyItems.Length == 1)
                    {
                        return new ChildKeyBase(eKey);
                    }
                    else if (keyItems.Length == 2)
                    {
                        if (eKey == ChildKeyEnum.PinID)
                        {
                            // A PinID key takes its second token through PinID.FromString rather
                            // than int.Parse. This matches ChildKeyPinID.GetString, which appends
                            // the pin identifier's ToString text.
                            return new ChildKeyPinID(Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.PinID.FromString(keyItems[1]));
                        }
                        else
                        {
                            int iNumber = int.Parse(keyItems[1]);

                            return new ChildKeyNumber(eKey, iNumber);
                        }
                    }
                }
            }

            // Reached for null or empty input and for any token count other than one or two.
            return null;
        }

        /// <summary>
        /// UId keys are always numbered; the enum-based GetChildKey(key) refuses UId without a
        /// number.
        /// </summary>
        public static ChildKeyBase GetChildKeyUId(int number)
        {
            return new ChildKeyNumber(ChildKeyEnum.UId, number);
        }

        /// <summary>
        /// The ChildKeyPinID constructor throws ArgumentNullException for a null pinID.
        /// </summary>
        public static ChildKeyBase GetChildKeyPinID(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId pinID)
        {
            return new ChildKeyPinID(pinID);
        }

        /// <summary>
        /// This and the following parameterless factories each return a new plain key. ChildKeyBase
        /// compares by Key alone, so the fresh key finds a child entry that was stored under an
        /// equal key.
        /// </summary>
        public static ChildKeyBase GetChildKeyNegation()
        {
            return new ChildKeyBase(ChildKeyEnum.Negation);
        }

        public static ChildKeyBase GetChildKeyContact()
        {
            return new ChildKeyBase(ChildKeyEnum.Contact);
        }

        public static ChildKeyBase GetChildKeyJump()
        {
            return new ChildKeyBase(ChildKeyEnum.Jump);
        }

        public static ChildKeyBase GetChildKeyFlag()
        {
            return new ChildKeyBase(ChildKeyEnum.Flag);
        }

        public static ChildKeyBase GetChildKeyLogicA()
        {
            return new ChildKeyBase(ChildKeyEnum.Logic_A);
        }

        public static ChildKeyBase GetChildKeyLogicO()
        {
            return new ChildKeyBase(ChildKeyEnum.Logic_O);
        }

        public static ChildKeyBase GetChildKeyLogicX()
        {
            return new ChildKeyBase(ChildKeyEnum.Logic_X);
        }

        public static ChildKeyBase GetChildKeyStatus()
        {
            return new ChildKeyBase(ChildKeyEnum.Status);
        }

        /// <summary>
        /// LookAtKey
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static LookAtKeyBase GetLookAtKey(LookAtKeyEnum key)
        {
            // Only Undef is refused; every other value, including Jump, gives a plain key. A
            // numbered Jump key comes from the overload below.
            if (key == LookAtKeyEnum.Undef)
            {
                throw new ArgumentException("invalid key", "key");
            }

            return new LookAtKeyBase(key);
        }

        /// <summary>
        /// Jump is the only look-at key that may carry a number. GetLookAtKey(Jump, 3) gives a
        /// LookAtKeyNumber, while any other key throws ArgumentException.
        /// </summary>
        public static LookAtKeyBase GetLookAtKey(LookAtKeyEnum key, int number)
        {
            switch (key)
            {
                case LookAtKeyEnum.Jump:
                    break;
                default:
                    throw new ArgumentException("invalid key", "key");
            }

            return new LookAtKeyNumber(key, number);
        }

        /// <summary>
        /// Counterpart of LookAtKeyBase.GetString and LookAtKeyNumber.GetString. For example, "Jump
        /// 2", or "8 2" through the digit branch, yields LookAtKeyNumber(Jump, 2).
        /// LookAtPoint.SetXML calls this once per comma-separated piece of the Key attribute, and
        /// Trim drops the space that follows each comma.
        /// </summary>
        public static LookAtKeyBase GetLookAtKey(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                string[] keyItems = value.Trim().Split(' ');

                if (keyItems != null)
                {
                    LookAtKeyEnum eKey = LookAtKeyEnum.Undef;

                    if (keyItems.Length >= 1)
                    {
                        string sKey = keyItems[0];

                        if (sKey.Contains("0") || sKey.Contains("1") || sKey.Contains("2") || sKey.Contains("3") ||
                            sKey.Contains("4") || sKey.Contains("5") || sKey.Contains("6") || sKey.Contains("7") ||
                            sKey.Contains("8") || sKey.Contains("9")
                            )
                        {
                            eKey = (LookAtKeyEnum)int.Parse(sKey);
                        }
                        else
                        {
                            eKey = (LookAtKeyEnum)Enum.Parse(typeof(LookAtKeyEnum), sKey, true);
                        }
                    }

                    // As in GetChildKey(string), this path does not restrict which keys carry a
                    // number. The second token always goes through int.Parse and throws
                    // FormatException on non-numeric text.
                    if (keyItems.Length == 1)
                    {
                        return new LookAtKeyBase(eKey);
                    }
                    else if (keyItems.Length == 2)
                    {
                        int iNumber = int.Parse(keyItems[1]);

                        return new LookAtKeyNumber(eKey, iNumber);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the or create look at point.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public LookAtPoint GetOrCreateLookAtPoint(LookAtKeyBase key)
        {
            // A null key returns null without touching the list. A found point is returned
            // unchanged; otherwise a new point with this single key is created and added. Repeated
            // calls with equal keys therefore return the same instance.
            LookAtPoint lookAtPoint = null;

            if (key != null)
            {
                if (!m_LookAtPoints.TryGetValue(key, out lookAtPoint))
                {
                    lookAtPoint = new LookAtPoint(new LookAtKeyBase[] { key });

                    m_LookAtPoints.Add(lookAtPoint);
                }
            }

            return lookAtPoint;
        }

        /// <summary>
        /// Gets the or create look at point.
        /// </summary>
        /// <param name="keys">The keys.</param>
        /// <returns></returns>
        public LookAtPoint GetOrCreateLookAtPoint(params LookAtKeyBase[] keys)
        {
            // Only keys[0] is used for the lookup. If a point is already stored under keys[0], it
            // is returned as it is, and the remaining keys are not added to it. For example, with
            // a point under Status, a call with (Status, Age) returns that point without an Age
            // key. A null or empty array returns null.
            LookAtPoint lookAtPoint = null;

            if (keys != null && keys.Length > 0)
            {
                if (!m_LookAtPoints.TryGetValue(keys[0], out lookAtPoint))
                {
                    lookAtPoint = new LookAtPoint(keys);

                    m_LookAtPoints.Add(lookAtPoint);
                }
            }

            return lookAtPoint;
        }

        /// <summary>
        /// Gets the or create look at point with the jump key.
        /// </summary>
        public LookAtPoint GetOrCreateLookAtPointJump()
        {
            // Goes through GetLookAtKeyJump, so each call builds a new plain Jump key that matches
            // a stored Jump point by value.
            return GetOrCreateLookAtPoint(GetLookAtKeyJump());
        }

        /// <summary>
        /// Gets the or create look at point with the numbered jump key.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns></returns>
        public LookAtPoint GetOrCreateLookAtPointJump(int number)
        {
            // A numbered Jump key matches only a stored numbered Jump key with the same number,
            // because LookAtKeyNumber.Equals compares the number too.
            return GetOrCreateLookAtPoint(GetLookAtKeyJump(number));
        }

        public LookAtPoint GetOrCreateLookAtPointSingleStepIntoBreakPoint()
        {
            return GetOrCreateLookAtPoint(this.GetLookAtKeySingleStepIntoBreakPoint());
        }

        public LookAtPoint GetOrCreateLookAtPointStatus()
        {
            return GetOrCreateLookAtPoint(GetLookAtKeyStatus());
        }

        /// <summary>
        /// Unlike the GetOrCreate family, these getters only look a point up and never add one.
        /// Each builds a fresh key and relies on keys comparing by value.
        /// </summary>
        public LookAtPoint GetLookAtPointStatus()
        {
            return this.LookAtPoints.Get(this.GetLookAtKeyStatus());
        }

        public LookAtPoint GetLookAtPointSingleStepIntoBreakPoint()
        {
            return this.LookAtPoints.Get(this.GetLookAtKeySingleStepIntoBreakPoint());
        }

        public LookAtPoint GetLookAtPointAge()
        {
            return this.LookAtPoints.Get(this.GetLookAtKeyAge());
        }

        public LookAtPoint GetLookAtPointJump()
        {
            return this.LookAtPoints.Get(this.GetLookAtKeyJump());
        }

        public LookAtPoint GetLookAtPointCallPathTrigger()
        {
            return this.LookAtPoints.Get(this.GetLookAtKeyCallPathTrigger());
        }

        public LookAtKeyBase GetLookAtKeyStatus()
        {
            // Each key getter returns a new key object on every call. The caller may keep or
            // discard it, since equality does not depend on identity.
            return GetLookAtKey(LookAtKeyEnum.Status);
        }

        /// <summary>
        /// Gets the look at key output parameter.
        /// </summary>
        /// <returns></returns>
        public LookAtKeyBase GetLookAtKeyOutParameter()
        {
            return GetLookAtKey(LookAtKeyEnum.OutParameter);
        }

        /// <summary>
        /// Gets the look at key input parameter.
        /// </summary>
        /// <returns></returns>
        public LookAtKeyBase GetLookAtKeyInParameter()
        {
            return GetLookAtKey(LookAtKeyEnum.InParameter);
        }

        /// <summary>
        /// Gets the look at key jump.
        /// </summary>
        /// <returns></returns>
        public LookAtKeyBase GetLookAtKeyJump()
        {
            return GetLookAtKey(LookAtKeyEnum.Jump);
        }

        /// <summary>
        /// Gets the look at key jump.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns></returns>
        public LookAtKeyBase GetLookAtKeyJump(int number)
        {
            return GetLookAtKey(LookAtKeyEnum.Jump, number);
        }

        /// <summary>
        /// Gets the look at key age.
        /// </summary>
        /// <returns></returns>
        public LookAtKeyBase GetLookAtKeyAge()
        {
            return GetLookAtKey(LookAtKeyEnum.Age);
        }

        /// <summary>
        /// Gets the look at key array.
        /// </summary>
        /// <param name="lookAtKey">The look at key.</param>
        /// <returns></returns>
        public LookAtKeyBase[] GetLookAtKeyArray(params LookAtKeyBase[] lookAtKey)
        {
            // Returns the params array the compiler builds from the arguments. It can be passed
            // straight to GetOrCreateLookAtPoint(params) or to the LookAtPoint(LookAtKeyBase[])
            // constructor.
            return lookAtKey;
        }

        /// <summary>
        /// Gets the look at key breakpoint.
        /// </summary>
        /// <returns></returns>
        public LookAtKeyBase GetLookAtKeyBreakpoint()
        {
            return GetLookAtKey(LookAtKeyEnum.Breakpoint);
        }

        public LookAtKeyBase GetLookAtKeySingleStepIntoBreakPoint()
        {
            return GetLookAtKey(LookAtKeyEnum.SingleStepIntoBreakPoint);
        }

        public LookAtKeyBase GetLookAtKeySingleStepOverBreakPoint()
        {
            return GetLookAtKey(LookAtKeyEnum.SingleStepOverBreakPoint);
        }

        /// <summary>
        /// Get a native DebugInfo LookAtKey that is used to mark the source of a Call path trigger for RUN TO SBP.
        /// </summary>
        public LookAtKeyBase GetLookAtKeyCallPathTrigger()
        {
            return GetLookAtKey(LookAtKeyEnum.CallPathTrigger);
        }

        /// <summary>
        /// Determines whether lookAtKey is a jump
        /// </summary>
        /// <param name="lookAtKey">The look at key.</param>
        /// <returns>
        ///   <c>true</c> if [is jump key] [the specified look at key]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsJumpKey(LookAtKeyBase lookAtKey)
        {
            // A null key gives false. Any key whose Key is Jump gives true, numbered or not,
            // because LookAtKeyNumber inherits Key from LookAtKeyBase.
            if (lookAtKey == null)
            {
                return false;
            }
            else if (lookAtKey != null && lookAtKey.Key == LookAtKeyEnum.Jump)
            {
                return true;
            }
            else if (
                     lookAtKey is LookAtKeyNumber &&
                    ((LookAtKeyNumber)lookAtKey).Key == LookAtKeyEnum.Jump
                )
                    
            {
                return true;
            }
                
            return false;
        }

        #endregion // factories

        #region implementation of IDebugInformationObjectSerializable

        /// <summary>
        /// Writes a DIElement wrapper around GetXML only when IsEmpty is false, and returns whether
        /// it wrote one. The result of GetXML itself is not passed on.
        /// </summary>
        bool IDebugInformationObjectSerializable.GetXml(XmlWriter writer)
        {
            bool result = false;

            if (!((IDebugInformationObjectSerializable)this).IsEmpty())
            {
                writer.WriteStartElement("DIElement");
                
                this.GetXML(writer);

                writer.WriteEndElement();

                result = true;
            }

            return result;
        }

        bool IDebugInformationObjectSerializable.SetXml(XmlReader reader)
        {
            bool result = true;
            // IsEmptyElement is captured before SetXML, because SetXML moves the reader off this
            // element.
            bool isEmpty = reader.IsEmptyElement;

            if (!this.SetXML(reader))
            {
                result = false;
            }

            // The end tag is consumed only when the reader stands on an end tag, is not at EOF,
            // and the element was not self-closing; in that case the end tag belongs to this
            // element. When SetXML stopped at an unknown child, the reader is on that child
            // element, so nothing is skipped.
            if (!(reader.EOF || reader.NodeType != XmlNodeType.EndElement || isEmpty))
            {
                reader.Read();
                reader.MoveToContent();
            }
            return result;
        }

        bool IDebugInformationObjectSerializable.IsEmpty()
        {
            // A debug info counts as empty exactly when it has no valid look-at point.
            return !this.IsValid;
        }
        #endregion // implementation of IDebugInformationObjectSerializable

        #region LookPoint

        /// <seealso cref="Siemens.Simatic.Lang.FLDiagram.DOL.TypedLists.IMultiKeyProvider{Siemens.Simatic.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.DebugInformationFLDClassicV12_0.LookAtKeyBase}" />
        public class LookAtPoint : IMultiKeyProvider<LookAtKeyBase>
        {
            #region fields

            /// <summary>
            /// Keys under which the owning list stores this point. It stays empty for child points
            /// read from XML, because SetXML replaces it with a new empty list when a ChildKey
            /// attribute is present.
            /// </summary>
            IFLDList<LookAtKeyBase> m_Keys = TypedVector<LookAtKeyBase>.Create();
            /// <summary>
            /// A non-null value marks this point as a child entry. GetXml then writes a Child
            /// element with a ChildKey attribute instead of a LookAt element with a Key attribute.
            /// </summary>
            ChildKeyBase m_childKey = null;
            int m_RefId = 0;
            /// <summary>
            /// -1 is the unset value. The LookAt form of GetXml, AddOffset and IsValid all treat a
            /// negative SAC as absent.
            /// </summary>
            long m_SAC = -1;
            DebugInformationSTLClassicV12_0StatusTarget m_StatusTarget = DebugInformationSTLClassicV12_0StatusTarget.None;
            DebugInformationFLDClassicV12_0StatusFlag m_StatusFlags = DebugInformationFLDClassicV12_0StatusFlag.Undef;
            /// <summary>
            /// Compared by IsContentEqual and copied by the copy constructor, but neither written
            /// by GetXml nor read by SetXML.
            /// </summary>
            uint m_ParamNum = 0;
            DebugInformationCallParameterClassicV12_0 m_OperandParamInfo = null;
            DebugInformationOperandTypeV12_0 m_OperandType = DebugInformationOperandTypeV12_0.Undef;
            /// <summary>
            /// Indexed by parameter number minus one, as GetParamDI and SetXML show. Slots stay
            /// null for numbers that had no Param element.
            /// </summary>
            DebugInformationCallParameterClassicV12_0[] m_paramDI = null;
            /// <summary>
            /// Child points keyed by their ChildKey. SetXML adds to it with Dictionary.Add, so a
            /// repeated ChildKey throws ArgumentException.
            /// </summary>
            Dictionary<ChildKeyBase, LookAtPoint> m_childDebugInformation = new Dictionary<ChildKeyBase, LookAtPoint>();
            private BreakPointLocation m_BreakPointLocation = BreakPointLocation.Undef;

            #endregion // fields

            #region ctor

            /// <summary>
            /// Creates a point without keys; the SetXML readers use it before SetXML fills the
            /// point in.
            /// </summary>
            public LookAtPoint()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="LookAtPoint"/> class.
            /// </summary>
            /// <param name="lookAtPoint">The look at point.</param>
            /// <param name="copyChildDI">if set to <c>true</c> [copy child DI].</param>
            /// <exception cref="System.ArgumentNullException">lookAtPoint</exception>
            public LookAtPoint(LookAtPoint lookAtPoint, bool copyChildDI)
            {
                if (lookAtPoint == null)
                {
                    throw new ArgumentNullException("lookAtPoint");
                }

                // Children are copied only when copyChildDI is true, and each child copy again
                // passes true, so the whole subtree is duplicated. Otherwise the new point gets an
                // empty dictionary.
                if (copyChildDI && lookAtPoint.m_childDebugInformation != null && lookAtPoint.m_childDebugInformation.Count > 0)
                {
                    foreach (KeyValuePair<ChildKeyBase, LookAtPoint> keyValue in lookAtPoint.m_childDebugInformation)
                    {
                        m_childDebugInformation.Add(keyValue.Key, new LookAtPoint(keyValue.Value, true));
                    }
                }
                else
                {
                    m_childDebugInformation = new Dictionary<ChildKeyBase, LookAtPoint>();
                }

                m_childKey = lookAtPoint.m_childKey;

                // The new point gets its own key list filled with the source's key objects. Those
                // objects are shared, which the key classes allow because they expose no setters.
                m_Keys.Clear();
                m_Keys.AddRange(lookAtPoint.Keys.ToArray());

                // OperandParamInfo and each non-null ParamDI entry go through the
                // DebugInformationCallParameterClassicV12_0 copy constructor, so the copy holds
                // new instances. Null ParamDI slots stay null, and an empty source array becomes
                // null.
                if (lookAtPoint.OperandParamInfo != null)
                {
                    m_OperandParamInfo = new DebugInformationCallParameterClassicV12_0(lookAtPoint.OperandParamInfo);
                }
                else
                {
                    m_OperandParamInfo = null;
                }

                m_OperandType = lookAtPoint.m_OperandType;

                if (lookAtPoint.ParamDI != null && lookAtPoint.ParamDI.Length > 0)
                {
                    ParamDI = new DebugInformationCallParameterClassicV12_0[lookAtPoint.ParamDI.Length];

                    for (int i = 0; i < ParamDI.Length; i++)
                    {
                        if (lookAtPoint.ParamDI[i] == null)
                        {
                            ParamDI[i] = null;
                        }
                        else
                        {
                            ParamDI[i] = new DebugInformationCallParameterClassicV12_0(lookAtPoint.ParamDI[i]);
                        }
                    }
                }
                else
                {
                    ParamDI = null;
                }

                // The remaining scalar values are taken over through the properties, completing
                // the set that IsContentEqual compares.
                this.ParamNo = lookAtPoint.ParamNo;
                this.RefId = lookAtPoint.RefId;
                this.SAC = lookAtPoint.SAC;
                this.StatusFlags = lookAtPoint.StatusFlags;
                this.StatusTarget = lookAtPoint.StatusTarget;
                this.BreakPointLocation = lookAtPoint.BreakPointLocation;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="LookAtPoint"/> class.
            /// </summary>
            /// <param name="keys">The keys.</param>
            /// <exception cref="System.ArgumentNullException">keys</exception>
            /// <exception cref="System.ArgumentOutOfRangeException">keys</exception>
            public LookAtPoint(LookAtKeyBase[] keys)
            {
                // A null array throws ArgumentNullException and an empty one
                // ArgumentOutOfRangeException, so a point built here always has at least one key.
                if (keys == null)
                {
                    throw new ArgumentNullException("keys");
                }

                if (keys.Length == 0)
                {
                    throw new ArgumentOutOfRangeException("keys");
                }

                m_Keys.AddRange(keys);
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="LookAtPoint"/> class.
            /// </summary>
            /// <param name="key">The key.</param>
            /// <exception cref="System.ArgumentNullException">
            /// key
            /// </exception>
            public LookAtPoint(LookAtKeyBase key)
            {
                if (key == null)
                {
                    throw new ArgumentNullException("key");
                }

                m_Keys.Add(key);
            }

            #endregion // ctor

            #region methods

            /// <summary>
            /// Parameter numbers are 1-based. For example, with a three-slot array, paramNum 1
            /// returns slot 0 and paramNum 3 returns slot 2, while 0 and 4 return null. A null
            /// array also gives null.
            /// </summary>
            public DebugInformationCallParameterClassicV12_0 GetParamDI(uint paramNum)
            {
                if (m_paramDI == null)
                {
                    return null;
                }

                if (paramNum > 0)
                {
                    if (paramNum <= m_paramDI.Length)
                    {
                        return m_paramDI[paramNum - 1];
                    }
                }
                return null;
            }

            /// <summary>
            /// Is content equal the specified look at point.
            /// </summary>
            /// <param name="lookAtPoint">The look at point.</param>
            /// <returns></returns>
            /// <exception cref="System.ArgumentNullException">
            /// Look at point is null!
            /// </exception>
            public bool IsContentEqual(LookAtPoint lookAtPoint)
            {
                if (lookAtPoint == null)
                {
                    throw new ArgumentNullException("lookAtPoint");
                }

                // Compares the scalar values first; ChildKey goes through object.Equals, so two
                // null child keys match. The Keys lists are not part of this comparison.
                if (
                    lookAtPoint.SAC != this.SAC ||
                    !object.Equals(lookAtPoint.ChildKey, this.ChildKey) ||
                    lookAtPoint.ParamNo != this.ParamNo ||
                    lookAtPoint.RefId != this.RefId ||
                    lookAtPoint.StatusFlags != this.StatusFlags ||
                    lookAtPoint.StatusTarget != this.StatusTarget ||
                    lookAtPoint.BreakPointLocation != this.BreakPointLocation
                    )
                {
                    return false;
                }

                if ((lookAtPoint.OperandParamInfo != null && this.OperandParamInfo == null) ||
                    (lookAtPoint.OperandParamInfo == null && this.OperandParamInfo != null))
                {
                    return false;
                }
                else
                {
                    // OperandType is compared only when neither point has OperandParamInfo. When
                    // both have it, only the parameter contents decide.
                    if (lookAtPoint.OperandParamInfo != null && this.OperandParamInfo != null)
                    {
                        if (!lookAtPoint.OperandParamInfo.IsContentEqual(this.OperandParamInfo))
                        {
                            return false;
                        }
                    }
                    else
                        if (lookAtPoint.OperandType != this.OperandType)
                        {
                            return false;
                        }
                }

                if (lookAtPoint.ParamDI != null && this.ParamDI == null)
                {
                    return false;
                }

                if (lookAtPoint.ParamDI == null && this.ParamDI != null)
                {
                    return false;
                }

                if (lookAtPoint.ParamDI != null && this.ParamDI != null)
                {
                    if (lookAtPoint.ParamDI.Length != this.ParamDI.Length)
                    {
                        return false;
                    }

                    for (int i = 0; i < this.ParamDI.Length; i++)
                    {
                        // A null slot matches only a null slot. GetParamDI and the reader both
                        // allow null slots.
                        if ((lookAtPoint.ParamDI[i] == null) != (this.ParamDI[i] == null))
                        {
                            return false;
                        }

                        if (lookAtPoint.ParamDI[i] != null && !lookAtPoint.ParamDI[i].IsContentEqual(this.ParamDI[i]))
                        {
                            return false;
                        }
                    }
                }

                // Children are matched by key lookup rather than by enumeration order, and each
                // pair is compared recursively.
                if (lookAtPoint.ChildDebugInformation != null && this.ChildDebugInformation == null)
                {
                    return false;
                }

                if (lookAtPoint.ChildDebugInformation == null && this.ChildDebugInformation != null)
                {
                    return false;
                }

                if (lookAtPoint.ChildDebugInformation != null && this.ChildDebugInformation != null)
                {
                    if (lookAtPoint.ChildDebugInformation.Count != this.ChildDebugInformation.Count)
                    {
                        return false;
                    }

                    foreach (KeyValuePair<ChildKeyBase, LookAtPoint> keyValue in lookAtPoint.ChildDebugInformation)
                    {
                        if (!this.ChildDebugInformation.ContainsKey(keyValue.Key))
                        {
                            return false;
                        }

                        if (!this.ChildDebugInformation[keyValue.Key].IsContentEqual(keyValue.Value))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            /// <summary>
            /// Gets the XML.
            /// </summary>
            /// <param name="contentWriter">The content writer.</param>
            public void GetXml(XmlWriter contentWriter)
            {
                // Writes one complete element for this point, including all its children. The
                // element's name and key attribute depend on whether m_childKey is set.
                if (contentWriter == null)
                {
                    throw new ArgumentNullException("contentWriter");
                }

                if (m_childKey != null)
                {
                    contentWriter.WriteStartElement("Child");

                    contentWriter.WriteAttributeString("ChildKey", m_childKey.GetString(false));
                    // The Child form always writes SAC, even the unset -1, through XmlConvert. The
                    // LookAt form below writes it only when it is zero or more. SetXML reads both
                    // forms through long.Parse.
                    contentWriter.WriteAttributeString("SAC", XmlConvert.ToString(this.SAC));
                }
                else
                {
                    contentWriter.WriteStartElement("LookAt");

                    // Joins the keys' GetString(false) texts with ", ". SetXML splits them on ','
                    // again, and GetLookAtKey trims the space off each piece.
                    string key = "";

                    for (int i = 0; i < m_Keys.Count; i++)
                    {
                        key += m_Keys[i].GetString(false);

                        if (i != m_Keys.Count - 1)
                        {
                            key += ", ";
                        }
                    }

                    contentWriter.WriteAttributeString("Key", key);

                    if (this.SAC >= 0)
                    {
                        contentWriter.WriteAttributeString("SAC", this.SAC.ToString());
                    }
                }

                // Optional attributes are left out when they hold their default value. On reading,
                // only StatusTarget is reset to None when the attribute is absent; the other
                // values keep what the point already held.
                if (m_StatusTarget != 0)
                {
                    contentWriter.WriteAttributeString("LookAt",
                        EnumConverter.ToString<DebugInformationSTLClassicV12_0StatusTarget>(m_StatusTarget));
                }

                if (m_RefId != 0)
                {
                    contentWriter.WriteAttributeString("RefId", m_RefId.ToString());
                }

                if (m_StatusFlags != 0)
                {
                    contentWriter.WriteAttributeString("Flags",
                        EnumConverter.ToString<DebugInformationFLDClassicV12_0StatusFlag>(m_StatusFlags));
                }

                if (m_BreakPointLocation != BreakPointLocation.Undef)
                {
                    contentWriter.WriteAttributeString("BreakPointLocation", EnumConverter.ToString<BreakPointLocation>(m_BreakPointLocation));
                }

                if (m_OperandType != DebugInformationOperandTypeV12_0.Undef)
                {
                    contentWriter.WriteAttributeString("OperandType", EnumConverter.ToString<DebugInformationOperandTypeV12_0>(m_OperandType));
                }

                if (m_OperandParamInfo != null)
                {
                    m_OperandParamInfo.GetXML(contentWriter, "OperandParam");
                }

                // Param elements are written only if at least one slot is non-null. Their slot
                // positions are not written, so SetXML places them again by each parameter's own
                // ParamNo.
                bool hasCallParamDI = false;

                if (m_paramDI != null)
                {
                    foreach (DebugInformationCallParameterClassicV12_0 p in m_paramDI)
                    {
                        if (p != null)
                        {
                            hasCallParamDI = true;
                            break;
                        }
                    }
                }

                if (hasCallParamDI)
                {
                    for (uint i = 0; i < m_paramDI.Length; i++)
                    {
                        DebugInformationCallParameterClassicV12_0 p = m_paramDI[i];

                        if (p != null)
                        {
                            p.GetXML(contentWriter);
                        }
                    }
                }

                // Children are written recursively as nested elements after the parameter
                // elements, in the dictionary's enumeration order.
                if (m_childDebugInformation.Count > 0)
                {
                    foreach (KeyValuePair<ChildKeyBase, LookAtPoint> di in m_childDebugInformation)
                    {
                        di.Value.GetXml(contentWriter);
                    }
                }

                contentWriter.WriteEndElement();
            }

            /// <summary>
            /// Sets the XML.
            /// </summary>
            /// <param name="contentReader">The content reader.</param>
            /// <returns></returns>
            public bool SetXML(XmlReader contentReader)
            {
                if (contentReader == null)
                {
                    throw new ArgumentNullException("contentReader");
                }

                // Captured before any Read, since both the choice of reading path and the final
                // end-tag Read depend on it.
                bool isEmpty = contentReader.IsEmptyElement;

                string data = null;

                data = contentReader.GetAttribute("ChildKey");

                // A ChildKey attribute makes this a child point with an empty key list. Without
                // one, the Key attribute is required, and a missing or empty Key throws
                // NetException.
                if (!string.IsNullOrEmpty(data))
                {
                    m_childKey = GetChildKey(data);
                    m_Keys = TypedVector<LookAtKeyBase>.Create();
                }
                else
                {
                    m_childKey = null;

                    data = contentReader.GetAttribute("Key");

                    if (string.IsNullOrEmpty(data))
                    {
                        throw new Siemens.Welrator.Lang.FLDiagram.DOL.NetException("There is no key attribute!");
                    }

                    string[] keyArray = data.Split(',');

                    foreach (string key in keyArray)
                    {
                        // Each piece passes through GetLookAtKey(string), which can return null
                        // for a piece with more than two tokens; that null is added to the key
                        // list as it is.
                        m_Keys.Add(GetLookAtKey(key));
                    }
                }

                data = contentReader.GetAttribute("SAC");

                if (!string.IsNullOrEmpty(data))
                {
                    // Only a present attribute changes SAC. long.Parse throws FormatException on
                    // text that is not a number.
                    this.SAC = long.Parse(data);
                }

                string sLookAt = contentReader.GetAttribute("LookAt");

                if (!string.IsNullOrEmpty(sLookAt))
                {
                    // Enum.Parse ignores case here. An unknown name throws ArgumentException.
                    m_StatusTarget = (DebugInformationSTLClassicV12_0StatusTarget)Enum.Parse(typeof(DebugInformationSTLClassicV12_0StatusTarget), sLookAt, true);
                }
                else
                {
                    m_StatusTarget = DebugInformationSTLClassicV12_0StatusTarget.None;
                }

                string sRefId = contentReader.GetAttribute("RefId");

                if (!string.IsNullOrEmpty(sRefId))
                {
                    // int.TryParse already sets the out value to 0 on failure. The explicit
                    // assignment keeps RefId at 0, the value GetXml leaves out.
                    if (!int.TryParse(sRefId, out m_RefId))
                    {
                        m_RefId = 0;
                    }
                }

                string sFlags = contentReader.GetAttribute("Flags");

                if (!string.IsNullOrEmpty(sFlags))
                {
                    // Flags, BreakPointLocation and OperandType are set only when their attribute
                    // is present; otherwise they keep the point's previous values.
                    m_StatusFlags = (DebugInformationFLDClassicV12_0StatusFlag)Enum.Parse(typeof(DebugInformationFLDClassicV12_0StatusFlag), sFlags, true);
                }

                string sBreakPointLocation = contentReader.GetAttribute("BreakPointLocation");

                if (!string.IsNullOrEmpty(sBreakPointLocation))
                {
                    m_BreakPointLocation = (BreakPointLocation)Enum.Parse(typeof(BreakPointLocation), sBreakPointLocation, true);
                }

                string sOperandType = contentReader.GetAttribute("OperandType");

                if (!string.IsNullOrEmpty(sOperandType))
                { 
                    m_OperandType = (DebugInformationOperandTypeV12_0)Enum.Parse(typeof(DebugInformationOperandTypeV12_0), sOperandType, true);
                }

                if (isEmpty)
                {
                    if (contentReader.Read())
                    {
                        contentReader.MoveToContent();
                    }
                }
                else
                {
                    if (contentReader.Read())
                    {
                        contentReader.MoveToContent();
                    }

                    // For a non-empty element, any earlier parameter array is dropped. It is
                    // rebuilt below only if a Param element is found.
                    m_paramDI = null;

                    IDictionary<uint, DebugInformationCallParameterClassicV12_0> paramDIDictorionary =
                        new Dictionary<uint, DebugInformationCallParameterClassicV12_0>(10);
                    uint lastParamNo = 0;

                    while (contentReader.NodeType == XmlNodeType.Element)
                    {
                        switch (contentReader.Name)
                        {
                            case "OperandParam":
                                m_OperandParamInfo = new DebugInformationCallParameterClassicV12_0();
                                m_OperandParamInfo.SetXML(contentReader);
                                break;

                            case "Param":
                                DebugInformationCallParameterClassicV12_0 callParamDI = new DebugInformationCallParameterClassicV12_0();
                                callParamDI.SetXML(contentReader);

                                // Params are collected by their ParamNo, so a later Param with the
                                // same number replaces the earlier one. lastParamNo tracks the
                                // highest number, which sets the array size.
                                paramDIDictorionary[callParamDI.ParamNo] = callParamDI;

                                if (callParamDI.ParamNo > lastParamNo)
                                {
                                    lastParamNo = callParamDI.ParamNo;
                                }
                                break;

                            case "Child":
                                LookAtPoint cDI = new LookAtPoint();
                                cDI.SetXML(contentReader);

                                // Each child reads its own subtree and leaves the reader on the
                                // next sibling, which keeps this loop moving.
                                m_childDebugInformation.Add(cDI.ChildKey, cDI);
                                break;
                            default:
                                // An unknown element ends reading with false. The reader stays on
                                // that element, the parameter array is not built, and this
                                // element's end tag is not consumed.
                                return false;
                        }
                    }

                    // The array is sized by the highest parameter number. For example, Params
                    // numbered 1 and 3 give a three-slot array in which slot 1 stays null.
                    if(lastParamNo != 0)
                    {
                        m_paramDI = new DebugInformationCallParameterClassicV12_0[lastParamNo];

                        foreach (KeyValuePair<uint, DebugInformationCallParameterClassicV12_0> ppDI in paramDIDictorionary)
                        {
                            m_paramDI[ppDI.Key - 1] = ppDI.Value;
                        }
                    }
                }

                // The reader is now on this element's end tag; this step moves past it, so the
                // caller's loop sees the next sibling.
                if (!isEmpty)
                {
                    contentReader.Read();
                    contentReader.MoveToContent();
                }

                return true;
            }

            /// <summary>
            /// Adds the offset.
            /// </summary>
            /// <param name="offset">
            /// The offset.
            /// </param>
            internal void AddOffset(int offset)
            {
                // Only values of zero or more are shifted, so unset values stay negative. For
                // example, SAC 100 with offset 20 becomes 120, while SAC -1 stays -1.
                if (this.SAC >= 0)
                {
                    this.SAC += offset;
                }

                // The copy-in and copy-out SAC of every copy address in each parameter are shifted
                // by the same rule, skipping null parameters.
                if (m_paramDI != null)
                {
                    foreach (DebugInformationCallParameterClassicV12_0 di in m_paramDI)
                    {
                        if (di != null)
                        {
                            if (di.CopyAddress != null && di.CopyAddress.Length > 0)
                            {
                                for (int i = 0; i < di.CopyAddress.Length; i++)
                                {
                                    if (di.CopyAddress[i].CopyInSAC >= 0)
                                    {
                                        di.CopyAddress[i].CopyInSAC += offset;
                                    }
                                    if (di.CopyAddress[i].CopyOutSAC >= 0)
                                    {
                                        di.CopyAddress[i].CopyOutSAC += offset;
                                    }
                                }
                            }
                        }
                    }
                }

                // The operand parameter's copy addresses are shifted in the same way as those of
                // the call parameters.
                if (m_OperandParamInfo != null)
                {
                    if (m_OperandParamInfo != null)
                    {
                        if (m_OperandParamInfo.CopyAddress != null && m_OperandParamInfo.CopyAddress.Length > 0)
                        {
                            for (int i = 0; i < m_OperandParamInfo.CopyAddress.Length; i++)
                            {
                                if (m_OperandParamInfo.CopyAddress[i].CopyInSAC >= 0)
                                {
                                    m_OperandParamInfo.CopyAddress[i].CopyInSAC += offset;
                                }
                                if (m_OperandParamInfo.CopyAddress[i].CopyOutSAC >= 0)
                                {
                                    m_OperandParamInfo.CopyAddress[i].CopyOutSAC += offset;
                                }
                            }
                        }
                    }
                }

                // Children are shifted recursively, so one call moves the whole subtree.
                if (this.ChildDebugInformation != null)
                {
                    foreach (KeyValuePair<ChildKeyBase, LookAtPoint> cp in this.ChildDebugInformation)
                    {
                        cp.Value.AddOffset(offset);
                    }
                }
            }
            
            #endregion // methods

            #region propeties

            public BreakPointLocation BreakPointLocation
            {
                get 
                { 
                    return m_BreakPointLocation; 
                }
                set 
                { 
                    m_BreakPointLocation = value; 
                }
            }

            /// <summary>
            /// Gets the keys.
            /// </summary>
            public IFLDList<LookAtKeyBase> Keys
            {
                get
                {
                    return m_Keys;
                }
            }

            public Dictionary<ChildKeyBase, LookAtPoint> ChildDebugInformation
            {
                get
                {
                    return m_childDebugInformation;
                }
                set
                {
                    m_childDebugInformation = value;
                }
            }

            public ChildKeyBase ChildKey
            {
                get
                {
                    return m_childKey;
                }
                set
                {
                    m_childKey = value;
                }
            }

            /// <summary>
            /// Gets or sets the status target.
            /// </summary>
            public DebugInformationSTLClassicV12_0StatusTarget StatusTarget
            {
                get
                {
                    return this.m_StatusTarget;
                }
                set
                {
                    this.m_StatusTarget = value;
                }
            }

            /// <summary>
            /// Gets or sets the status flags.
            /// </summary>
            public DebugInformationFLDClassicV12_0StatusFlag StatusFlags
            {
                get
                {
                    return this.m_StatusFlags;
                }
                set
                {
                    this.m_StatusFlags = value;
                }
            }

            /// <summary>
            /// Reads and writes a single bit of m_StatusFlags. Setting it ORs the bit in and
            /// clearing it masks the bit out, leaving the other flags unchanged.
            /// </summary>
            public bool NegatedResult
            {
                get
                {
                    return (this.m_StatusFlags & DebugInformationFLDClassicV12_0StatusFlag.NegResult) == DebugInformationFLDClassicV12_0StatusFlag.NegResult;
                }
                set
                {
                    if (value)
                    {
                        this.m_StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.NegResult;
                    }
                    else
                    {
                        this.m_StatusFlags &= ~DebugInformationFLDClassicV12_0StatusFlag.NegResult;
                    }
                }
            }

            public bool ValidIfNoOR
            {
                get
                {
                    return (this.m_StatusFlags & DebugInformationFLDClassicV12_0StatusFlag.ValidIfNoOR) == DebugInformationFLDClassicV12_0StatusFlag.ValidIfNoOR;
                }
                set
                {
                    if (value)
                    {
                        this.m_StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.ValidIfNoOR;
                    }
                    else
                    {
                        this.m_StatusFlags &= ~DebugInformationFLDClassicV12_0StatusFlag.ValidIfNoOR;
                    }
                }
            }

            /// <summary>
            /// Like NegatedResult, this toggles one bit of m_StatusFlags. The getter checks for a
            /// nonzero result rather than equality with the flag.
            /// </summary>
            public bool DIInvalidForKop
            {
                get
                {
                    return (this.m_StatusFlags & DebugInformationFLDClassicV12_0StatusFlag.DIInvalidForKop) != 0;
                }
                set
                {
                    if(value)
                    {
                        this.m_StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.DIInvalidForKop;
                    }
                    else
                    {
                        this.m_StatusFlags &= ~DebugInformationFLDClassicV12_0StatusFlag.DIInvalidForKop;
                    }
                }
            }

            public DebugInformationCallParameterClassicV12_0 OperandParamInfo
            {
                get
                {
                    return m_OperandParamInfo;
                }
                set
                {
                    m_OperandParamInfo = value;
                }
            }

            public DebugInformationOperandTypeV12_0 OperandType
            {
                get
                {
                    return m_OperandType;
                }
                set
                {
                    m_OperandType = value;
                }
            }

            public uint ParamNo
            {
                get { return m_ParamNum; }
                set { m_ParamNum = value; }
            }

            /// <summary>
            /// The setter replaces the whole array; GetParamDI, GetXml, AddOffset and
            /// IsContentEqual all read whatever array is set here.
            /// </summary>
            internal DebugInformationCallParameterClassicV12_0[] ParamDI
            {
                get { return m_paramDI; }
                set { m_paramDI = value; }
            }

            public int RefId
            {
                get { return m_RefId; }
                set { m_RefId = value; }
            }

            /// <summary>
            /// Gets or sets the SAC.
            /// </summary>
            public long SAC
            {
                get
                {
                    return m_SAC;
                }
                set
                {
                    m_SAC = value;
                }
            }

            /// <summary>
            /// A point is valid if its SAC is zero or more, if its operand parameter has at least
            /// one copy address, or if any child is valid, checked recursively. ParamDI plays no
            /// part here.
            /// </summary>
            internal bool IsValid
            {
                get
                {
                    if (this.SAC >= 0)
                    {
                        return true;
                    }

                    if (this.OperandParamInfo != null)
                    {
                        if (this.OperandParamInfo.CopyAddress != null && this.OperandParamInfo.CopyAddress.Length > 0)
                        {
                            return true;
                        }
                    }

                    if (this.ChildDebugInformation != null && this.ChildDebugInformation.Count > 0)
                    {
                        foreach (LookAtPoint cDI in this.ChildDebugInformation.Values)
                        {
                            if (cDI.IsValid)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }
            }

            #endregion // properties

            /// <summary>
            /// Returns the keys as an array, in the order they were added.
            /// </summary>
            public LookAtKeyBase[] GetKeys()
            {
                return m_Keys.ToArray();
            }

            /// <summary>
            /// Removing a key that the list does not contain does nothing.
            /// </summary>
            public void DeleteKey(LookAtKeyBase key)
            {
                if (m_Keys.Contains(key))
                {
                    m_Keys.Remove(key);
                }
            }
        }

        #endregion // LookPoint
        
        #region class LookAtKeyBase

        /// <summary>
        /// Key of a top-level look-at point. Equality and hash code depend only on Key, so keys
        /// created separately for the same enum value find the same entry in hash-based
        /// collections.
        /// </summary>
        public class LookAtKeyBase : IComparable, IDebugInformationFLDDebugValueKey
        {
            #region ctor

            /// <summary>
            /// Internal, so keys outside this assembly come from the static factories, which add
            /// their own checks before this constructor's Undef check.
            /// </summary>
            internal LookAtKeyBase(LookAtKeyEnum key)
            {
                if (key == LookAtKeyEnum.Undef)
                {
                    throw new ArgumentException("Argument can not be Undef", "key");
                }

                m_Key = key;
            }

            #endregion // ctor

            #region fields

            private LookAtKeyEnum m_Key;

            #endregion // fields

            #region properties

            /// <summary>
            /// Gets the key.
            /// </summary>
            public LookAtKeyEnum Key
            {
                get
                {
                    return m_Key;
                }
            }

            #endregion // properties

            #region methods

            /// <summary>
            /// keyAsInteger selects the numeric enum value instead of the EnumConverter text.
            /// GetLookAtKey(string) accepts either form.
            /// </summary>
            public virtual string GetString(bool keyAsInteger)
            {
                if (keyAsInteger)
                {
                    return ((int)this.Key).ToString();
                }

                return EnumConverter.ToString<LookAtKeyEnum>(this.Key);
            }

            /// <summary>
            /// Accepts any LookAtKeyBase, including a subclass instance, and compares only the Key
            /// field.
            /// </summary>
            public override bool Equals(object obj)
            {
                LookAtKeyBase item = obj as LookAtKeyBase;

                if (item == null)
                {
                    return false;
                }

                return this.m_Key.Equals(item.m_Key);
            }

            public override int GetHashCode()
            {
                return this.m_Key.GetHashCode();
            }

            public override string ToString()
            {
                string s = "ChildKey: Key = " + EnumConverter.ToString<LookAtKeyEnum>(this.m_Key);

                s += ", {" + this.GetType().ToString() + "}";

                return s;
            }

            /// <summary>
            /// A null argument sorts after this key (-1), and another LookAtKeyBase orders by enum
            /// value. An object of an unrelated type orders by the hash codes of the two types, the
            /// larger hash first, and equal type hashes give 0.
            /// </summary>
            public virtual int CompareTo(object obj)
            {
                int result = 0;

                if (obj == null)
                {
                    result = -1;
                }
                else
                {
                    if (obj is LookAtKeyBase)
                    {
                        LookAtKeyBase key = (LookAtKeyBase)obj;

                        if (this.Key < key.Key)
                        {
                            result = -1;
                        }
                        else if (this.Key > key.Key)
                        {
                            result = 1;
                        }
                    }
                    else if (this.GetType().GetHashCode() > obj.GetType().GetHashCode())
                    {
                        result = -1;
                    }
                    else if (this.GetType().GetHashCode() < obj.GetType().GetHashCode())
                    {
                        result = 1;
                    }
                }

                return result;
            }
            #endregion // methods
        }
        #endregion // class LookAtKeyBase

        #region class LookAtKeyNumber

        /// <seealso cref="Siemens.Simatic.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.DebugInformationFLDClassicV12_0.LookAtKeyBase" />
        internal class LookAtKeyNumber : LookAtKeyBase
        {
            #region ctor
            /// <summary>
            /// The number is stored unchecked; GetLookAtKey(key, number) limits the key to Jump,
            /// while GetLookAtKey(string) does not.
            /// </summary>
            internal LookAtKeyNumber(LookAtKeyEnum key, int number)
                : base(key)
            {
                m_Number = number;
            }

            #endregion // ctor

            #region fields

            private int m_Number;

            #endregion // fields

            #region properties

            /// <summary>
            /// Gets the number.
            /// </summary>
            public int Number
            {
                get
                {
                    return m_Number;
                }
            }

            #endregion // properties

            #region methods
            /// <summary>
            /// Writes the key and the number separated by one space, which GetLookAtKey(string)
            /// splits again. For example, Jump 5 with keyAsInteger true gives "8 5", which the
            /// digit branch parses back to LookAtKeyNumber(Jump, 5).
            /// </summary>
            public override string GetString(bool keyAsInteger)
            {
                string s = "";

                if (keyAsInteger)
                {
                    s += ((int)this.Key).ToString();
                }
                else
                {
                    s += EnumConverter.ToString<LookAtKeyEnum>(this.Key);
                }

                return s + " " + this.Number.ToString();
            }

            /// <summary>
            /// Matches only another LookAtKeyNumber with the same Key and the same number.
            /// </summary>
            public override bool Equals(object obj)
            {
                LookAtKeyNumber item = obj as LookAtKeyNumber;

                if (item == null)
                {
                    return false;
                }

                return base.Key.Equals(item.Key) && m_Number.Equals(item.m_Number);
            }

            public override int GetHashCode()
            {
                // Combines the hash of Key with the bitwise complement of the number's hash, so
                // keys with the same enum value but different numbers usually differ.
                return this.Key.GetHashCode() ^ ~m_Number.GetHashCode();
            }

            public override string ToString()
            {
                string s = "";
                s = s + "ChildKey: Key = " + EnumConverter.ToString<LookAtKeyEnum>(this.Key) + ", Number = " + this.m_Number.ToString();
                s = s + ", {" + this.GetType().ToString() + "}";

                return s;
            }

            /// <summary>
            /// Unlike the base class, a null argument throws. Against another numbered key, the
            /// enum value decides first and the number breaks a tie; any other type orders by type
            /// hash code, as in LookAtKeyBase.
            /// </summary>
            public override int CompareTo(object obj)
            {
                int result = 0;

                if (obj == null)
                {
                    throw new ArgumentNullException("obj");
                }

                if (obj is LookAtKeyNumber)
                {
                    LookAtKeyNumber key = (LookAtKeyNumber)obj;

                    if (this.Key == key.Key)
                    {
                        if (this.Number < key.Number)
                        {
                            result = -1;
                        }
                        else if (this.Number > key.Number)
                        {
                            result = 1;
                        }
                    }
                    else
                        if (this.Key < key.Key)
                        {
                            result = -1;
                        }
                        else
                            if (this.Key > key.Key)
                            {
                                result = 1;
                            }

                }
                else
                    if (this.GetType().GetHashCode() > obj.GetType().GetHashCode())
                    {
                        result = -1;
                    }
                    else
                        if (this.GetType().GetHashCode() < obj.GetType().GetHashCode())
                        {
                            result = 1;
                        }

                return result;
            }

            #endregion // methods
        }

        #endregion // class LookAtKeyNumber

        #region class ChildKeyBase

        /// <summary>
        /// Key of a child point in a LookAtPoint's child dictionary. As with LookAtKeyBase,
        /// equality and hash code depend only on Key.
        /// </summary>
        public class ChildKeyBase : IComparable, IDebugInformationFLDDebugValueKey
        {
            #region ctor

            /// <summary>
            /// Undef is refused here, so every child key, including one parsed from text, holds a
            /// real enum value.
            /// </summary>
            internal ChildKeyBase(ChildKeyEnum key)
            {
                if (key == ChildKeyEnum.Undef)
                {
                    throw new ArgumentException("Argument can not be Undef", "key");
                }

                m_Key = key;
            }

            #endregion // ctor

            #region fields

            private ChildKeyEnum m_Key;

            #endregion // fields

            #region properties

            /// <summary>
            /// Gets the key.
            /// </summary>
            public ChildKeyEnum Key
            {
                get
                {
                    return m_Key;
                }
            }

            #endregion // properties

            #region methods

            /// <summary>
            /// keyAsInteger selects the numeric enum value; GetChildKey(string) accepts both forms.
            /// GetXml always passes false.
            /// </summary>
            public virtual string GetString(bool keyAsInteger)
            {
                if (keyAsInteger)
                {
                    return ((int)this.Key).ToString();
                }

                return EnumConverter.ToString<ChildKeyEnum>(this.Key);
            }

            /// <summary>
            /// Accepts any ChildKeyBase, including a subclass instance, and compares only the Key
            /// field.
            /// </summary>
            public override bool Equals(object obj)
            {
                ChildKeyBase item = obj as ChildKeyBase;

                if (item == null)
                {
                    return false;
                }

                return this.m_Key.Equals(item.m_Key);
            }

            public override int GetHashCode()
            {
                return this.m_Key.GetHashCode();
            }

            public override string ToString()
            {
                string s = "ChildKey: Key = " + EnumConverter.ToString<ChildKeyEnum>(this.m_Key);

                s += ", {" + this.GetType().ToString() + "}";

                return s;
            }

            /// <summary>
            /// A null argument sorts after this key, and another ChildKeyBase orders by enum value.
            /// Objects of other types order by the hash codes of their types, the larger first.
            /// </summary>
            public virtual int CompareTo(object obj)
            {
                int result = 0;

                if (obj == null)
                {
                    result = -1;
                }
                else
                {
                    if (obj is ChildKeyBase)
                    {
                        ChildKeyBase key = (ChildKeyBase)obj;

                        if (this.Key < key.Key)
                        {
                            result = -1;
                        }
                        else if (this.Key > key.Key)
                        {
                            result = 1;
                        }
                    }
                    else if (this.GetType().GetHashCode() > obj.GetType().GetHashCode())
                    {
                        result = -1;
                    }
                    else if (this.GetType().GetHashCode() < obj.GetType().GetHashCode())
                    {
                        result = 1;
                    }
                }

                return result;
            }
            #endregion // methods
        }

        #endregion // class ChildKeyBase

        #region class ChildKeyNumber

        internal class ChildKeyNumber : ChildKeyBase
        {
            #region ctor

            /// <summary>
            /// Holds the key together with an integer. The number is not checked here;
            /// GetChildKey(key, number) limits the key to Operand, RLO or UId.
            /// </summary>
            internal ChildKeyNumber(ChildKeyEnum key, int number)
                : base(key)
            {
                this.m_Number = number;
            }

            #endregion // ctor

            #region fields

            private int m_Number;

            #endregion // fields

            #region properties

            /// <summary>
            /// Gets the number.
            /// </summary>
            public int Number
            {
                get
                {
                    return m_Number;
                }
            }

            #endregion // properties

            #region methods
            /// <summary>
            /// Writes the key and the number separated by one space. For example, Operand 4 with
            /// keyAsInteger false gives the enum text followed by " 4", which GetChildKey(string)
            /// turns back into ChildKeyNumber(Operand, 4).
            /// </summary>
            public override string GetString(bool keyAsInteger)
            {
                string s = "";

                if (keyAsInteger)
                {
                    s += ((int)this.Key).ToString();
                }
                else
                {
                    s += EnumConverter.ToString<ChildKeyEnum>(this.Key);
                }

                return s + " " + this.Number.ToString();
            }

            /// <summary>
            /// Matches only another ChildKeyNumber with the same Key and the same number.
            /// </summary>
            public override bool Equals(object obj)
            {
                ChildKeyNumber item = obj as ChildKeyNumber;

                if (item == null)
                {
                    return false;
                }

                return base.Key.Equals(item.Key) && m_Number.Equals(item.m_Number);
            }

            public override int GetHashCode()
            {
                // ORs the two hash codes. Unequal keys may collide, which costs only lookup speed
                // because Equals settles each match.
                return this.Key.GetHashCode() | m_Number.GetHashCode();
            }

            public override string ToString()
            {
                string s = "";
                s = s + "ChildKey: Key = " + EnumConverter.ToString<ChildKeyEnum>(this.Key) + ", Number = " + this.m_Number.ToString();
                s = s + ", {" + this.GetType().ToString() + "}";

                return s;
            }

            /// <summary>
            /// A null argument throws. Against another numbered child key, the enum value decides
            /// first and the number breaks a tie; any other type orders by type hash code.
            /// </summary>
            public override int CompareTo(object obj)
            {
                int result = 0;

                if (obj == null)
                {
                    throw new ArgumentNullException("obj");
                }

                if (obj is ChildKeyNumber)
                {
                    ChildKeyNumber key = (ChildKeyNumber)obj;

                    if (this.Key == key.Key)
                    {
                        if (this.Number < key.Number)
                        {
                            result = -1;
                        }
                        else if (this.Number > key.Number)
                        {
                            result = 1;
                        }
                    }
                    else if (this.Key < key.Key)
                    {
                        result = -1;
                    }
                    else if (this.Key > key.Key)
                    {
                        result = 1;
                    }

                }
                else if (this.GetType().GetHashCode() > obj.GetType().GetHashCode())
                {
                    result = -1;
                }
                else if (this.GetType().GetHashCode() < obj.GetType().GetHashCode())
                {
                    result = 1;
                }

                return result;
            }

            #endregion // methods
        }

        #endregion // class ChildKeyNumber

        #region class ChildKeyPinID

        /// <summary>
        /// Child key of kind PinID that carries a pin identifier. A null identifier is refused, so
        /// the PinID getter and the methods below can use it without checks.
        /// </summary>
        internal class ChildKeyPinID : ChildKeyBase
        {
            #region ctor

            internal ChildKeyPinID(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId pinID)
                : base(ChildKeyEnum.PinID)
            {
                if (pinID == null)
                {
                    throw new ArgumentNullException("pinID");
                }

                this.m_PinID = pinID;
            }

            #endregion // ctor

            #region fields

            private Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId m_PinID;

            #endregion // fields

            #region properties

            public Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId PinID
            {
                get
                {
                    return m_PinID;
                }
            }

            #endregion // properties

            #region methods
            /// <summary>
            /// Appends the identifier's ToString text after one space. GetChildKey(string) reads
            /// that text back through PinID.FromString.
            /// </summary>
            public override string GetString(bool keyAsInteger)
            {
                string s = "";

                if (keyAsInteger)
                {
                    s += ((int)this.Key).ToString();
                }
                else
                {
                    s += EnumConverter.ToString<ChildKeyEnum>(this.Key);
                }

                s = s + " " + this.m_PinID.ToString();

                return s;
            }

            public override bool Equals(object obj)
            {
                ChildKeyPinID item = obj as ChildKeyPinID;

                if (item == null)
                {
                    return false;
                }

                // Matches only another ChildKeyPinID with an equal pin identifier, as decided by
                // the identifier's own Equals.
                return base.Key.Equals(item.Key) && m_PinID.Equals(item.m_PinID);
            }

            public override int GetHashCode()
            {
                // ORs the Key hash with the identifier's hash, in the same way as ChildKeyNumber.
                return this.Key.GetHashCode() | m_PinID.GetHashCode();
            }

            public override string ToString()
            {
                string s = "";
                s = s + "ChildKey: Key = " + EnumConverter.ToString<ChildKeyEnum>(this.Key) + ", PinID = " + this.m_PinID.ToString();
                s = s + ", {" + this.GetType().ToString() + "}";

                return s;
            }

            /// <summary>
            /// A null argument throws. Two PinID keys order by the identifiers' own CompareTo;
            /// other types order by type hash code, as in the other key classes.
            /// </summary>
            public override int CompareTo(object obj)
            {
                int result = 0;

                if (obj == null)
                {
                    throw new ArgumentNullException("obj");
                }

                if (obj is ChildKeyPinID)
                {
                    ChildKeyPinID key = (ChildKeyPinID)obj;

                    if (this.Key == key.Key)
                    {
                        result = this.PinID.CompareTo(key.PinID);
                    }
                    else if (this.Key < key.Key)
                    {
                        result = -1;
                    }
                    else if (this.Key > key.Key)
                    {
                        result = 1;
                    }
                }
                else if (this.GetType().GetHashCode() > obj.GetType().GetHashCode())
                {
                    result = -1;
                }
                else if (this.GetType().GetHashCode() < obj.GetType().GetHashCode())
                {
                    result = 1;
                }

                return result;
            }

            #endregion // methods
        }

        #endregion // class ChildKeyPinID
    }

}
