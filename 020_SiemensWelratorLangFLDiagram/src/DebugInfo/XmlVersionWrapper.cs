namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    using System;
    using System.Text;
    
    /// <summary>
    /// Three-part version A.B.C. A null array means no valid version. Ordering goes by array length
    /// first and then by each part.
    /// </summary>
    internal class XmlVersionWrapper : IComparable
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public XmlVersionWrapper()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="versionWrapper">The version that should be copied</param>
        public XmlVersionWrapper(XmlVersionWrapper versionWrapper)
        {
            if (versionWrapper == null)
            {
                throw new ArgumentNullException("versionWrapper");
            }
            // A null or empty source leaves this copy null. Otherwise the array is copied, so the
            // two objects do not share it.
            if (versionWrapper.m_Version != null
                && versionWrapper.m_Version.Length > 0)
            {
                m_Version = new int[versionWrapper.m_Version.Length];
                for (int i = 0; i < versionWrapper.m_Version.Length; i++)
                {
                    m_Version[i] = (int)(versionWrapper.m_Version[i]);
                }
            }
        }

        /// <summary>
        /// Constructor with version string
        /// </summary>
        /// <param name="s"></param>
        public XmlVersionWrapper(string s)
        {
            // The parse result is dropped; an invalid string simply leaves the version null.
            this.SetString(s);
        }

        /// <summary>
        /// Constructor with 3 version numbers
        /// </summary>
        /// <param name="major">Major version A</param>
        /// <param name="minor">Minor version B</param>
        /// <param name="subMinor">Sub minor version C</param>
        public XmlVersionWrapper(int major, int minor, int subMinor)
        {
            m_Version = new int[] { major, minor, subMinor };
        }

        /// <summary>
        /// Returns the major version number (A)
        /// </summary>
        /// <returns>The major version number</returns>
        private int GetMajorVersion()
        {
            // Returns -1 when there is no version, so -1 also means "not set".
            if ((m_Version != null) && (m_Version.Length >= 1))
            {
                return m_Version[0];
            }
            return -1;
        }

        /// <summary>
        /// Sets the major version number (A)
        /// </summary>
        /// <param name="majorVersion">The major version number to set</param>
        private void SetMajorVersion(int majorVersion)
        {
            // On a null or wrong-length array, every setter builds a new array with its value in
            // its own slot.
            if ((m_Version == null) || (m_Version.Length != 3))
            {
                m_Version = new int[] { majorVersion, 0, 0 };
            }
            else
            {
                m_Version[0] = majorVersion;
            }
        }

        /// <summary>
        /// Gets the minor version number (B)
        /// </summary>
        /// <returns>The minor version number</returns>
        private int GetMinorVersion()
        {
            if ((m_Version != null) && (m_Version.Length >= 2))
            {
                return m_Version[1];
            }
            return -1;
        }

        /// <summary>
        /// Sets the minor version (B)
        /// </summary>
        /// <param name="minorVersion">The minor version number to set</param>
        private void SetMinorVersion(int minorVersion)
        {
            if ((m_Version == null) || (m_Version.Length != 3))
            {
                // The value lands in slot 1. For example, setting Minor = 5 on a null
                // version gives 0.5.0.
                m_Version = new int[] { 0, minorVersion, 0 };
            }
            else
            {
                m_Version[1] = minorVersion;
            }
        }

        /// <summary>
        /// Gets the sub-minor version number (C)
        /// </summary>
        /// <returns>The sub-minor version number</returns>
        private int GetSubMinorVersion()
        {
            if ((m_Version != null) && (m_Version.Length >= 3))
            {
                return m_Version[2];
            }
            return -1;
        }

        /// <summary>
        /// Sets the sub-minor version number (C)
        /// </summary>
        /// <param name="subMinorVersion">The sub-minor version number to set</param>
        private void SetSubMinorVersion(int subMinorVersion)
        {
            if ((m_Version == null) || (m_Version.Length != 3))
            {
                // The value lands in slot 2. For example, setting C = 7 on a null version
                // gives 0.0.7.
                m_Version = new int[] { 0, 0, subMinorVersion };
            }
            else
            {
                m_Version[2] = subMinorVersion;
            }
        }

        /// <summary>
        /// Override the ToString method.
        /// </summary>
        /// <returns>Returns the string representation of the version</returns>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("Version: " + GetString() + ", ");
            stringBuilder.Append("{" + this.GetType().ToString() + "}");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Interprets the version number. The valid string has the format A.B.C 
        /// this version has always 3 digits, so a minimum string incl. points looks contains 5 characters
        /// </summary>
        /// <param name="s">The version string. Expected format is A.B.C</param>
        /// <returns>TRUE, if all is ok, otherwise FALSE</returns>
        public bool SetString(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                m_Version = null;
            }
            else
            {
                string[] arrVersion = s.Split(new char[] { '.' });
                if (arrVersion != null && arrVersion.Length == 3)
                {
                    m_Version = new int[3];
                    for (int c = 0; c < arrVersion.Length; c++)
                    {
                        int i;
                        // A single part that does not parse, for example "1.x.3", clears the whole
                        // version. int.TryParse accepts signs and surrounding spaces, so " -1.2.3"
                        // is valid.
                        if (!(int.TryParse(arrVersion[c], out i)))
                        {
                            m_Version = null;
                            break;
                        }
                        m_Version[c] = i;
                    }
                }
                else
                {
                    m_Version = null;
                }
            }
            return (m_Version != null);
        }

        /// <summary>
        /// Returns the string representation of the version number in 
        /// Format=AAA.BBB.CCC (A= major, B=minor, C=subminor)
        /// </summary>
        /// <returns>The version as string</returns>
        public string GetString()
        {
            // Without a valid three-part version this returns "0.0.0", so null and 0.0.0 print the
            // same.
            if (m_Version != null && m_Version.Length == 3)
            {
                return m_Version[0].ToString() + '.' + m_Version[1].ToString() + '.' + m_Version[2].ToString();
            }
            return "0.0.0";
        }

        /// <summary>
        /// The complete version as array with three digits
        /// </summary>
        public int[] Version
        {
            get
            {
                // Returns the internal array itself, so changes made through it change this
                // object.
                return m_Version;
            }
            set
            {
                m_Version = value;
            }
        }
        /// <summary>
        /// Version: Major version number A
        /// is synonym to the Prop "Major"
        /// Format = AAA.BBB.CCC
        /// </summary>
        /// <remarks>
        /// Syntactic sugar for property Major
        /// </remarks>
        public int A
        {
            get
            {
                return GetMajorVersion();
            }
            set
            {
                SetMajorVersion(value);
            }
        }
        /// <summary>
        /// Version: Minor version number B
        /// is synonym to the Prop "Minor"
        /// Format = AAA.BBB.CCC
        /// </summary>
        /// <remarks>
        /// Syntactic suger for property Minor
        /// </remarks>
        public int B
        {
            get
            {
                return GetMinorVersion();
            }
            set
            {
                SetMinorVersion(value);
            }
        }
        /// <summary>
        /// Version: Sub-minor version number C
        /// is synonym to the Prop "SubMinor"
        /// Format = AAA.BBB.CCC
        /// </summary>
        /// <remarks>
        /// Syntactic suger for property SubMinor
        /// </remarks>
        public int C
        {
            get
            {
                return GetSubMinorVersion();
            }
            set
            {
                SetSubMinorVersion(value);
            }
        }

        /// <summary>
        /// Major version number A.
        /// Is synonym to the prop "A".
        /// </summary>
        public int Major
        {
            get
            {
                return GetMajorVersion();
            }
            set
            {
                SetMajorVersion(value);
            }
        }

        /// <summary>
        /// Minor version number B.
        /// Is a synonym to the prop "B"
        /// </summary>
        public int Minor
        {
            get
            {
                return GetMinorVersion();
            }
            set
            {
                SetMinorVersion(value);
            }
        }

        /// <summary>
        /// Subminor version number
        /// is a synonym for prop "C"
        /// </summary>
        public int SubMinor
        {
            get
            {
                return GetSubMinorVersion();
            }
            set
            {
                SetSubMinorVersion(value);
            }
        }

        #region IComparable Members

        /// <summary>
        /// Compares this instance with the specified object
        /// </summary>
        /// <param name="obj">The object to compare against</param>
        /// <returns>
        /// result less 0 : this instance is less than obj
        /// result equals 0 : this instance is the same as ojb
        /// result greater 0 : this instance greater than obj
        /// </returns>
        public int CompareTo (Object obj)
        {
            // A null argument sorts after this instance, and any other type sorts before it.
            if (obj == null)
            {
                return -1;
            }
            else if (!(obj is XmlVersionWrapper))
            {
                return 1;
            }
            else if (this == obj)
            {
                return 0;
            }
            else if ((this.Version == null && ((XmlVersionWrapper)obj).Version == null) || this.Version == ((XmlVersionWrapper)obj).Version)
            {
                return 0;
            }
            else if (this.Version == null)
            {
                return -1;
            }
            else if (((XmlVersionWrapper)obj).Version == null)
            {
                return 1;
            }
            else if (this.Version.Length < ((XmlVersionWrapper)obj).Version.Length)
            {
                return -1;
            }
            else if (this.Version.Length > ((XmlVersionWrapper)obj).Version.Length)
            {
                return 1;
            }
            else
            {
                // Compares part by part. For example, 1.10.0 is greater than 1.9.5 because 10 > 9
                // in the second part.
                for (int index = 0; index < this.Version.Length; index++)
                {
                    if (this.Version[index] < ((XmlVersionWrapper)obj).Version[index])
                    {
                        return -1;
                    }
                    else if (this.Version[index] > ((XmlVersionWrapper)obj).Version[index])
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }

        #endregion

        #region Members

        /// <summary>
        /// m_Version from this XML file.
        /// The version is supported like [AAA].[BBB].[CCC] with 
        /// AAA = major version
        /// BBB = minor version
        /// CCC = sub-minor version
        /// Leading '0' are irrelevant for the version check, 
        /// because the version will be interpreted on an 'int' value
        /// </summary>
        int[] m_Version;
        #endregion
    }
}
