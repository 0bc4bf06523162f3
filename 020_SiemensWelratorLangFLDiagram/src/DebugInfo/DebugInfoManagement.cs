using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    #region general DI element management
    // in contrast to the old design approach the new approach of centralized management is much better understandable
    //
    internal abstract class DebugInformationManagerBasic : IDebugInformationManager
    {
        private ICompileUnit m_CompileUnit;

        public Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit CompileUnit
        {
            get { return m_CompileUnit; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                m_CompileUnit = value;
            }
        }

        protected Siemens.Automation.Basics.IWorkingContext WorkingContext
        {
            get
            {
                if (this.CompileUnit?.Parent != null)
                {
                    return this.CompileUnit.Parent.DlcLocater().WorkingContext;
                }

                return null;
            }
        }


        internal DebugInformationManagerBasic() { }

        public DebugInformationManagerBasic(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            m_CompileUnit = compileUnit;
        }

        #region IDebugInformationManager Members
        /// <see cref="IDebugInformationManager.LoadDI(System.Xml.XmlReader, IDictionary{DIInfoPair, IDebugInformationCollectionKeyProvider})"/>
        public bool LoadDI(System.Xml.XmlReader xmlReader, IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> diElements)
        {
            if (xmlReader != null)
            {
                xmlReader.MoveToContent();
            }

            return ParseXML(xmlReader, diElements);
        }

        public bool LoadDIXmlString(String diXml, IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> diElements)
        {
            return ParseXML(diXml, diElements);
        }

        /// <see cref="IDebugInformationManager.SaveDI(ICollection{IDebugInformationCollectionKeyProvider})"/>
        public void SaveDI(ICollection<IDebugInformationCollectionKeyProvider> diElements)
        {
            SaveDI(diElements, GetCurrentVersionString());
        }

        /// <see cref="IDebugInformationManager.SaveDI(ICollection{IDebugInformationCollectionKeyProvider}, string)"/>
        public void SaveDI(ICollection<IDebugInformationCollectionKeyProvider> diElements, string xmlVersion)
        {
            // The version string goes through new Version(...), so a null or non-numeric string
            // such as "undef" from GetCurrentVersionString throws before anything is written.
            using (XmlWriter debugInformationWriter = m_CompileUnit.GetDebugUnitInformation(true).WriteToXmlWriter(new Version(xmlVersion)))
            {
                ExtractXML(diElements, xmlVersion, debugInformationWriter);
            }
        }

        /// <see cref="IDebugInformationManager.SaveDI(ICollection{IDebugInformationCollectionKeyProvider}, XmlVersionWrapper)"/>
        public void SaveDI(ICollection<IDebugInformationCollectionKeyProvider> diElements, XmlVersionWrapper xmlVersionWrapper)
        {
            SaveDI(diElements, ConvertXmlVersionWrapperToXmlVersionString(xmlVersionWrapper));
        }

        /// <see cref="IDebugInformationManager.SaveDIXmlString(ICollection{IDebugInformationCollectionKeyProvider})"/>
        public String SaveDIXmlString(ICollection<IDebugInformationCollectionKeyProvider> diElements)
        {
            return SaveDIXmlString(diElements, GetCurrentVersionString());
        }

        /// <see cref="IDebugInformationManager.SaveDIXmlString(ICollection{IDebugInformationCollectionKeyProvider}, XmlVersionWrapper)"/>
        public String SaveDIXmlString(ICollection<IDebugInformationCollectionKeyProvider> diElements, XmlVersionWrapper xmlVersionWrapper)
        {
            return SaveDIXmlString(diElements, ConvertXmlVersionWrapperToXmlVersionString(xmlVersionWrapper));
        }

        /// <see cref="IDebugInformationManager.SaveDIXmlString(ICollection{IDebugInformationCollectionKeyProvider}, string)"/>
        public String SaveDIXmlString(ICollection<IDebugInformationCollectionKeyProvider> diElements, string xmlVersion)
        {
            return ExtractXML(diElements, xmlVersion);
        }

        //////////////////////
        // controller funcs //
        //////////////////////

        private string ExtractXML(ICollection<IDebugInformationCollectionKeyProvider> diElements, String xmlVersionString)
        {
            using (System.IO.TextWriter contentWriter = new System.IO.StringWriter())
            {
                using (XmlTextWriter xmlWriter = new XmlTextWriter(contentWriter))
                {
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.Indentation = 2;
                    //extract xml
                    ExtractXML(diElements, xmlVersionString, xmlWriter);
                    //check xml was written
                    if (xmlWriter.WriteState == WriteState.Start)
                    {
                        return null;
                    }
                    return contentWriter.ToString();
                }
            }
        }

        private void ExtractXML(ICollection<IDebugInformationCollectionKeyProvider> diElements, string xmlVersionString, System.Xml.XmlWriter contentWriter)
        {
            //check parameters
            if (contentWriter == null)
            {
                throw new ArgumentNullException("contentWriter");
            }
            //data might be not valuable or simply inconsistent?
            if (diElements == null || diElements.Count == 0)
            {
                // An empty or null element list writes nothing at all, not even the header, so the
                // stored debug information then has no root element.
                return;
            }

            //write
            //    1. filter xml element
            //    2. write xml
            ICollection<IDebugInformationCollectionKeyProvider> filteredElements = this.FilterListOfDebugInformationElementsToWrite(xmlVersionString, diElements);

            // The filter may drop every element, for example when all are empty or belong to the
            // other target family; then nothing is written either.
            if (filteredElements == null || filteredElements.Count == 0)
            {
                return;
            }
            //  2
            ExtractXMLInternal(filteredElements, xmlVersionString, contentWriter);
        }

        private bool ParseXML(string content, IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> diElements)
        {
            //reset ri's out variable
            bool isParsingOk = true;
            //check if there is data which must be parsed
            if (!String.IsNullOrEmpty(content))
            {
                using (XmlTextReader contentReader = new XmlTextReader(new System.IO.StringReader(content), new NameTable()))
                {
                    contentReader.DtdProcessing = DtdProcessing.Prohibit;
                    // The first Read positions the reader on the XML declaration or the root;
                    // MoveToContent then skips to the root element, which the derived ParseXML
                    // expects as the current node.
                    contentReader.Read();
                    contentReader.MoveToContent();
                    isParsingOk = ParseXML(contentReader, diElements);
                }
            }
            else
            {
                //there is nothing we need to do. We have no DI and so we can't load anything.
                diElements.Clear();
            }

            return isParsingOk;
        }

        #endregion

        protected void PrintInvalidDIVerisonErrorMessage()
        {
            if (this.CompileUnit != null && this.CompileUnit.Parent != null)
            {
                DebugInformationCommonHelper.PrintInvalidDIVerisonErrorMessage(this.CompileUnit.Parent);
            }
        }

        /// <summary>
        /// This virtual method is called within saveDIXmlString(diElements).
        /// Derived classes - which are responsible to extract the DI elements - have to implement the method, e.g.
        ///		1. initialiing an XML file
        ///		2. going through the underlying (generic) DI structure and extracting the required data
        /// </summary>
        /// <param name="diElementList"></param>
        /// <exception cref="ArgumentException">if the derived class can't handle the given type of debug inf</exception>
        /// <exception cref="IndexOutOfRangeException">if the derived class can't handle the given type of debug info</exception>
        /// <exception cref="InvalidProgramException">if the algorithm for extracting the debug info fails (on its own risk)</exception>
        /// <exception cref="InvalidOperationException">if there are generic debug information problems</exception>
        protected abstract ICollection<IDebugInformationCollectionKeyProvider> FilterListOfDebugInformationElementsToWrite(String xmlVersionString, ICollection<IDebugInformationCollectionKeyProvider> diElementList);

        protected abstract void ExtractXMLInternal(ICollection<IDebugInformationCollectionKeyProvider> diElements, String xmlVersionString, System.Xml.XmlWriter contentWriter);

        protected abstract bool ParseXML(System.Xml.XmlReader contentReader, IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> diElements);

        public XmlVersionWrapper GetXmlVersionWrapper(string diXml)
        {
            string versionString = this.GetXmlVersionString(diXml);
            XmlVersionWrapper version = this.ConvertXmlVersionStringToXmlVersionWrapper(versionString);

            if (version == null)
            {
                this.PrintInvalidDIVerisonErrorMessage();
            }

            return version;
        }

        public XmlVersionWrapper GetXmlVersionWrapper(XmlReader diXmlReader)
        {
            string versionString = this.GetXmlVersionString(diXmlReader);
            XmlVersionWrapper version = this.ConvertXmlVersionStringToXmlVersionWrapper(versionString);

            if (version == null)
            {
                this.PrintInvalidDIVerisonErrorMessage();
            }

            return version;
        }

        public string GetXmlVersionString(string diXml)
        {
            string versionString = null;

            if (!string.IsNullOrEmpty(diXml))
            {
                // The reader created here is never disposed; it wraps only an in-memory
                // StringReader.
                XmlReader xmlReader = Siemens.Automation.Basics.Xml.SecureXmlTextReader.Create(new System.IO.StringReader(diXml), new NameTable());

                versionString = this.GetXmlVersionString(xmlReader);
            }

            return versionString;
        }

        public string GetXmlVersionString(XmlReader reader)
        {
            string versionString = null;

            if (reader != null && !reader.EOF)
            {
                reader.MoveToContent();

                // Only a root named "DebugInfo" yields a version; any other root leaves the reader
                // untouched and returns null.
                if ((reader.Name == "DebugInfo"))
                {
                    versionString = reader.GetAttribute("Version");

                    // Skip moves past the whole root element, so after reading the version the
                    // reader is positioned beyond the debug information and cannot be reused to
                    // load elements.
                    reader.Skip();
                    reader.MoveToContent();
                    reader.Read();
                }
            }

            return versionString;
        }

        /// <summary>
        /// This method converts an versionstring into an xml version.
        /// If the list of valid version as string objects does not
        /// contain the given version. In that case null will be the
        /// returned value.
        /// </summary>
        /// <param name="xmlVersion">
        /// Defines the xml version which shell be converted into an version object.
        /// </param>
        /// <returns>
        /// returns an xml version object. If the given parameter could not be
        /// converted to an xml version object, null will be returned.
        /// </returns>
        private XmlVersionWrapper ConvertXmlVersionStringToXmlVersionWrapper(string xmlVersion)
        {
            XmlVersionWrapper res = null;

            if ((!string.IsNullOrEmpty(xmlVersion)))
            {
                // This is the only version string that maps to a wrapper; every other string,
                // including "undef", yields null and makes GetXmlVersionWrapper print the invalid
                // version message.
                if (xmlVersion == "13.0.1.0")
                {
                    res = DebugInfo.V12_0.DebugInformation.DebugInformationXmlStringsV12_0.VersionWrapper;
                }
            }

            return res;
        }

        /// <summary>
        /// This method converts an xml version object into its belongig
        /// version string. If there is no versionstring for the
        /// given version null will be the returned value.
        /// </summary>
        /// <param name="xmlVersionWrapper">
        /// Defines the xml version object which shell be converted into its string representation.
        /// </param>
        /// <returns>
        /// returns an xml version as string. If the given parameter could not be
        /// converted to a string, null will be returned.
        /// </returns>
        private string ConvertXmlVersionWrapperToXmlVersionString(XmlVersionWrapper xmlVersionWrapper)
        {
            string res = null;

            if (xmlVersionWrapper != null)
            {
                // The reverse mapping of ConvertXmlVersionStringToXmlVersionWrapper; both must be
                // changed together so that a saved version can be read back.
                if (xmlVersionWrapper.CompareTo(DebugInfo.V12_0.DebugInformation.DebugInformationXmlStringsV12_0.VersionWrapper) == 0)
                {
                    res = "13.0.1.0";
                }
            }

            return res;
        }

        public virtual String GetCurrentVersionString()
        {
            // The base returns "undef", which new Version cannot parse, so SaveDI without a
            // version only works in derived classes that override this.
            return "undef";
        }
    }

    #endregion

    #region generic debug information manager
    internal class DebugInformationManagerGeneral : DebugInformationManagerBasic
    {
        protected DebugInformationManagerGeneral() : base() { }

        public DebugInformationManagerGeneral(ICompileUnit compileUnit) : base(compileUnit) { }

        /// <summary>
        ///  This method analzes every debug information (DI) object in the glocal list of DI elements
        ///	   whether to extract the element or not using the underlying XML string. Only the valid DI elements appended
        ///      to the returned filtered list of DI elements.
        ///  <remarks>
        ///  It depends on the compiler settinmgs wheter or not to extract a specific DI element (e.g. a structured variable):
        ///  Even if the selected compiler version is S7-300/400, the compiler must extract any element used with the
        ///  extended data types.
        ///  On the other hand, for S7-1500 any element not contained in an extended data type is not extracted.
        ///  </remarks>
        /// </summary>
        protected override ICollection<IDebugInformationCollectionKeyProvider> FilterListOfDebugInformationElementsToWrite(String xmlVersionString, ICollection<IDebugInformationCollectionKeyProvider> dIElements)
        {
            // The capacity is the input count, the upper bound after filtering.
            List<IDebugInformationCollectionKeyProvider> filteredElements = new List<IDebugInformationCollectionKeyProvider>(dIElements.Count);
            if (dIElements.Count > 0)
            {
                // The target family is read once for all elements, so every element is judged
                // against the same target.
                DOL.CompilerSettings.TargetType target = DOL.CompilerSettings.CompilerSettingsFLD.GetTargetType(CompileUnit.Parent, CompileUnit.ProgrammingLanguage);
                // check for each di whether we need to write it out for the actually selected language version:
                // some elements will not be written in S7-300/400 for S7-1500 specific features
                // some elemnts will not be written in S7-1500 for S7-300/400 specific features
                foreach (IDebugInformationCollectionKeyProvider di in dIElements)
                {
                    // The order of the conditions matters: the serializable check must come first
                    // because the later cast to IDebugInformationObjectSerializable relies on it.
                    if (di is IDebugInformationObjectSerializable && // no interface implemented then we cannot extract any xml!
                        this.WriteElementForCurrentLanguage(di, target, xmlVersionString) &&
                        !((IDebugInformationObjectSerializable)di).IsEmpty()
                        ) // filter any empty elements
                    {
                        filteredElements.Add(di);
                    }
                }

                // Sorting happens after filtering, so CompareInc only ever sees serializable,
                // non-empty elements of the current target. The base CompareInc throws for any
                // pair, so a derived class must override it or SortDIList whenever more than one
                // element remains.
                this.SortDIList(filteredElements);
            }


            return filteredElements;
        }

        protected override void ExtractXMLInternal(ICollection<IDebugInformationCollectionKeyProvider> diElements, String xmlVersionString, System.Xml.XmlWriter contentWriter)
        {
            // The target is computed again here instead of being passed from filtering; both calls
            // use the same compile unit and language, so writer and filter agree.
            string targetSystem = DOL.CompilerSettings.CompilerSettingsFLD.GetTargetType(CompileUnit.Parent, CompileUnit.ProgrammingLanguage).ToString();
            this.WriteProlog(contentWriter, targetSystem, xmlVersionString);
            this.WriteContent(diElements, contentWriter);
            this.WriteEpilog(contentWriter);
        }
        /// <summary>
        /// Writes the prolog of the debug information XML:
        /// the root element and its attributes.
        /// </summary>
        protected void WriteProlog(System.Xml.XmlWriter contentWriter, string targetSystem, string xmlVersionString)
        {
            //check parameter
            if (contentWriter == null)
            {
                throw new ArgumentNullException("contentWriter");
            }
            if (targetSystem == null)
            {
                throw new ArgumentNullException("targetSystem");
            }
            //write root tag
            WritePrologWriteRootTag(contentWriter);
            WritePrologWriteVersionAttribute(contentWriter, xmlVersionString);
            // The attribute order here is expected to match the order in which ReadProlog checks
            // them when reading back.
            WritePrologWriteTimeStampAttribute(contentWriter, GetCompileTime());
            WritePrologWriteTargetSystemAttribute(contentWriter, targetSystem);
            WritePrologWriteMC7LengthAttribute(contentWriter, GetMC7LengthFromLoadableBinary());
            WritePrologWriteLanguageAttribute(contentWriter);
        }

        /// <summary>
        /// Write the target system attribute.
        /// Implementors has to implement this method 
        /// supporting different XML versions.
        /// </summary>
        /// <param name="contentWriter">
        /// Defines the xml writer object used to write the target system.
        /// </param>
        /// <param name="targetSystem">
        /// Defines the target system which will be written.
        /// </param>
        protected virtual void WritePrologWriteTargetSystemAttribute(System.Xml.XmlWriter contentWriter, string targetSystem)
        {
            // All WriteProlog steps throw in this class, so only derived classes that override
            // each of them can write debug information.
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        /// <summary>
        /// Write the XML version attribute.
        /// Implementors has to implement this method 
        /// supporting different XML versions.
        /// </summary>
        /// <param name="contentWriter">
        /// Defines the xml writer object used to write the version.
        /// </param>
        /// <param name="xmlVersionString">
        /// Defines the string to be written to the version attribute.
        /// </param>
        protected virtual void WritePrologWriteVersionAttribute(System.Xml.XmlWriter contentWriter, string xmlVersionString)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        /// <summary>
        /// Write the debug inforomation xml root element.
        /// Implementors has to implement this method 
        /// supporting different XML versions.
        /// </summary>
        protected virtual void WritePrologWriteRootTag(System.Xml.XmlWriter contentWriter)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        protected virtual void WritePrologWriteMC7LengthAttribute(System.Xml.XmlWriter contentWriter, int currentMC7Length)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        protected virtual void WritePrologWriteLanguageAttribute(System.Xml.XmlWriter contentWriter)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        protected virtual void WritePrologWriteTimeStampAttribute(System.Xml.XmlWriter contentWriter, Int64 ts_UTC)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }
        
        private Int64 GetCompileTime()
        {
            Siemens.Welrator.PlcLanguages.BlockLogic.IBlock parentCopy = this.CompileUnit?.Parent;

            // In case of an invalid timestamp (year below 1601), the current time
            //  in Coordinated Universal Time (UTC) is used instead,
            // see also description of DateTime.ToFileTime() as basis for ToFileTimeUtc():
            //		"... A Coordinated Universal Time (UTC) file time is based on the number of 
            //           100-nanosecond intervals that have elapsed since 12:00 midnight, January 1, 1601 UTC."
            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLTimeStamps timestamps = parentCopy?.TimeStamps;
            // FILETIME counts 100-nanosecond ticks from 1601, so an earlier year cannot be
            // converted; for such a stamp, or when there are no timestamps, the current UTC time
            // is used. For example, a default DateTime of year 1 falls back to now.
            Int64 resultTick = timestamps != null && timestamps.CompileTime.Year >= 1601 ? 
                timestamps.CompileTime.ToFileTimeUtc() : Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.EnhancedUtcNow.ToFileTimeUtc(); 
            return resultTick;
        }
        /// <summary>
        /// Writes all values of the Debug information in the XML file.
        /// Each value element is represented by an object implementing IDebugInformationObject interface.
        /// </summary>
        protected void WriteContent(ICollection<IDebugInformationCollectionKeyProvider> diElements, System.Xml.XmlWriter contentWriter)
        {
            foreach (IDebugInformationCollectionKeyProvider currentDebugInformationObject in diElements)
            {
                // Non-serializable elements are skipped silently, although filtering has already
                // removed them on the normal save path.
                if (currentDebugInformationObject is IDebugInformationObjectSerializable)
                {
                    ((IDebugInformationObjectSerializable)currentDebugInformationObject).GetXml(contentWriter);
                }
            }
        }

        protected virtual void SortDIList(List<IDebugInformationCollectionKeyProvider> dIElements)
        {
            dIElements.Sort(CompareInc);
        }

        protected virtual int CompareInc(IDebugInformationCollectionKeyProvider x, IDebugInformationCollectionKeyProvider y)
        {
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }
            if (y == null)
            {
                throw new ArgumentNullException("y");
            }

            // Reached for every pair of non-null elements: the base class defines no ordering, so
            // this must be overridden.
            throw new NotImplementedException("Unkown type of x: " + x.GetType());
        }
        /// <summary>
        /// Decides whether the item shall be saved for the given compile version.
        /// In some cases di elements contain information which is ambigous once you store intrernal debug related infromation for one specific target
        /// CPU and differnt one via different switch setting specified by the user. This is the case e.g. with structured variables and their subcomponents
        /// and with extendded data types, extende dlibrary calls and structured variables.
        /// 
        /// These cases are mutually exclusive. Therefore, we basically need to implement a logical black list here for good performance:
        /// 
        /// s7_300_400: accept everything unless it isused with exteened data types or exended library calls or concerns structured variables
        /// s7_1500   : accept everything if it pertains to one of these groups but this group only mutually exclusive with the group most old compiler settings
        ///             contain: e.g. accept extended data types or calls only and reject everything using ordinary functions and stuff like this
        /// </summary>
        protected virtual bool WriteElementForCurrentLanguage(IDebugInformationCollectionKeyProvider diElement, DOL.CompilerSettings.TargetType target, String xmlVersionString)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }
        protected override bool ParseXML(System.Xml.XmlReader contentReader, IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> diElements)
        {
            //ret. val.
            bool isParsingOk = false;
            //clear ri's elements
            diElements.Clear();
            //check if there is data to parse
            if (contentReader != null)
            {
                //read prolog and check version string
                string xmlVersionString;
                // The target is taken from the current compiler settings, so debug information
                // written for another target family fails the prolog check.
                if (ReadProlog(contentReader, DOL.CompilerSettings.CompilerSettingsFLD.GetTargetType(this.CompileUnit.Parent, CompileUnit.ProgrammingLanguage).ToString(), out xmlVersionString))
                {
                    //move to next real element (skip newline(s) and whitespaces)
                    contentReader.Read();
                    contentReader.MoveToContent();
                    //read yet known (minimum) number of elements in any cases
                    isParsingOk = this.readContent(contentReader, diElements, xmlVersionString);
                    //read epilog
                    if (isParsingOk == true)
                    {
                        // The epilog is read only after successful content reading; on failure the
                        // reader stays wherever readContent stopped.
                        ReadEpilog(contentReader);
                    }
                }
                else
                {
                    //unknown version
                    contentReader.Skip();
                    contentReader.MoveToContent();
                }
            }

            return isParsingOk;
        }
        /// <summary>
        /// Reads the xml prolog and checks the version string.
        /// 
        /// This method sets the out variable to null if an error while reading occured!
        /// </summary>
        /// <param name="contentReader"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        protected bool ReadProlog(System.Xml.XmlReader contentReader, string targetSystem, out string versionString)
        {
            if (contentReader == null)
            {
                throw new ArgumentNullException("contentReader");
            }
            // Set to null before any check, so it is defined even when the root tag check fails
            // and the version check never runs.
            versionString = null;
            //read
            bool isReadingOk = true;
            // Each check runs only when all earlier ones succeeded; the order follows the
            // attribute order used by WriteProlog.
            if (isReadingOk)
            {
                isReadingOk = ReadPrologCheckRootTag(contentReader);
            }
            if (isReadingOk)
            {
                isReadingOk = ReadPrologCheckVersionString(contentReader, out versionString);
            }
            if (isReadingOk)
            {
                isReadingOk = ReadPrologCheckTimeStamp(contentReader);
            }
            if (isReadingOk == true)
            {
                isReadingOk = ReadPrologCheckTargetSystem(contentReader, targetSystem);
            }
            if (isReadingOk)
            {
                isReadingOk = ReadPrologCheckMC7Length(contentReader);
            }
            if (isReadingOk)
            {
                isReadingOk = ReadPrologCheckLanguage(contentReader);
            }
            if (!isReadingOk)
            {
                // A single message covers every kind of prolog failure, whether root tag, version,
                // time stamp, target, length or language.
                PrintInvalidDIVerisonErrorMessage();
            }

            return isReadingOk;
        }

        protected virtual bool ReadPrologCheckLanguage(XmlReader contentReader)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        /// <summary>
        /// Read MC7 binary length attribute.
        /// Implementors has to implement this method 
        /// supporting different XML versions.
        /// </summary>
        /// <param name="contentReader">
        /// Defines the xml reader object used to read the length.
        /// </param>
        protected virtual bool ReadPrologCheckMC7Length(XmlReader contentReader)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        protected virtual bool ReadPrologCheckTargetSystem(System.Xml.XmlReader contentReader, string expectedTargetSystem)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }
        /// <summary>Checks the time stamp</summary>
        protected virtual bool ReadPrologCheckTimeStamp(System.Xml.XmlReader contentReader)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        protected virtual bool ReadPrologCheckVersionString(System.Xml.XmlReader contentReader, out string versionString)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        protected virtual bool ReadPrologCheckRootTag(XmlReader contentReader)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        protected virtual bool IsDebugInformationXMLVersionValid(String versionString)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        /// <summary>
        /// Get length of the MC7 binary from the Compile unit.
        /// </summary>
        /// <returns>
        /// returns the length.
        /// If the length could not be readed -1 will be the return value.
        /// </returns>
        protected int GetMC7LengthFromLoadableBinary()
        {
            // -1 means the block has no loadable binary, or one of neither known kind.
            int mc7Length = -1;
            // ILoadableBinary is tested first, so a binary implementing both interfaces reports
            // MC7Length rather than MC7PlusLength.
            if (LoadableBinary is ILoadableBinary)
            {
                mc7Length = ((ILoadableBinary)LoadableBinary).MC7Length;
            }
            else if (LoadableBinary is IPlusLoadableCodeBlockBinary)
            {
                mc7Length = ((IPlusLoadableCodeBlockBinary)LoadableBinary).MC7PlusLength;
            }

            return mc7Length;
        }

        /// <summary>
        /// Reads the end of the debug information xml.
        /// </summary>
        /// <param name="contentReader"></param>
        /// <exception cref="ArgumentNullException"></exception>
        protected void ReadEpilog(XmlReader contentReader)
        {
            //parameter check
            if (contentReader == null)
            {
                throw new ArgumentNullException("contentReader");
            }
            // NodeType None means the reader has nothing left, as after reading to the end of the
            // input; then there is no end tag to consume.
            if (contentReader.NodeType != XmlNodeType.None)
            {
                // ReadEndElement throws an XmlException if the current node is not the closing
                // root tag, for example when unread child elements remain.
                contentReader.ReadEndElement();
                contentReader.MoveToContent();
            }
        }

        ////////////////////////////////////////////////////////////
        // according to the old-fuashioned write and read methods
        /// <summary>
        /// Writes the end of the debug information xml by closing the root element.
        /// </summary>
        protected void WriteEpilog(System.Xml.XmlWriter contentWriter)
        {
            //check parameter
            if (contentWriter == null)
            {
                throw new ArgumentNullException("contentWriter");
            }

            contentWriter.WriteEndElement();
        }

        /// <summary>
        /// Reads all values of the Debug information in an XML file.
        /// The values will be represented by objects implementing 
        /// IDebugInformationObject interface.
        /// </summary>
        /// <param name="contentReader"></param>
        /// <param name="diElements"></param>
        /// <param name="versionString"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        protected bool readContent(System.Xml.XmlReader contentReader, IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> diElements, string versionString)
        {
            //ret. val.
            bool isReadingOk = true;

            //check parameter
            if (contentReader == null)
            {
                throw new ArgumentNullException("contentReader");
            }

            string nodeElementTagName = ReadContentGetNodeElementTagName();
            // Reading stops at the first node that is not an element with the expected tag name,
            // compared case-insensitively; that node is left for ReadEpilog, which then requires
            // it to be the root end tag.
            while (isReadingOk
                    && !contentReader.EOF //stream terminated?
                    && (string.Compare(contentReader.Name, nodeElementTagName, true, System.Globalization.CultureInfo.InvariantCulture) == 0) //correct element tag?
                    && (contentReader.NodeType == XmlNodeType.Element))
            {
                // the programming language for the debug information is determined from the compile unit;
                // if that fails, the compile unit's own programming language is used instead
                IDebugInformationObjectSerializable dIObject;
                // The language and target are determined again for every element although they do
                // not change inside the loop.
                Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage programmingLanguage = CompileUnit.ProgrammingLanguage;
                Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage debugInformationProgrammingLanguage;
                try
                {
                    debugInformationProgrammingLanguage = DebugInformationCommonHelper.GetProgrammingLanguageForDebugInfo(this.CompileUnit);
                }
                catch (DebugInformationException)
                {
                    debugInformationProgrammingLanguage = programmingLanguage;
                }
                // The target comes from the compile unit's own language, whereas the object is
                // created for the debug information language, which may differ.
                DOL.CompilerSettings.TargetType target = DOL.CompilerSettings.CompilerSettingsFLD.GetTargetType(CompileUnit.Parent, programmingLanguage);
                isReadingOk = this.CreateDeserializeableDIObject(versionString, debugInformationProgrammingLanguage, target, out dIObject);

                if (isReadingOk == true && dIObject != null)
                {
                    // SetXml is expected to advance the reader past its element; if it did not,
                    // the loop would meet the same element again.
                    if (dIObject.SetXml(contentReader) == false)
                    {
                        //this method handles error related stuff by its own using the errorhandler
                        isReadingOk = false;
                    }
                    if (isReadingOk && dIObject is IDebugInformationCollectionKeyProvider)
                    {
                        // Dictionary.Add throws on a duplicate UId and Type pair, so two stored
                        // elements with the same key abort loading with an exception, not with
                        // false.
                        diElements.Add(new DIInfoPair(((IDebugInformationCollectionKeyProvider)dIObject).UId, ((IDebugInformationCollectionKeyProvider)dIObject).Type), (IDebugInformationCollectionKeyProvider)dIObject);
                    }
                }
                else
                {
                    //an error occured, the function returns an 'empty' di object.
                    //so terminate the reading
                    //(the function has handled the error by its own calling the error handler.
                    //(there is no need to call is here once again...))
                    return false;
                }

            }
            return isReadingOk;
        }

        protected virtual String ReadContentGetNodeElementTagName()
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        /// <summary>
        ///  This virtual method creates the serializable DI object - based on the parameters passed from ReadContent (which know all relevant compiler settings).
        /// </summary>
        protected virtual bool CreateDeserializeableDIObject(String versionString, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage debugInformationProgrammingLanguage, DOL.CompilerSettings.TargetType targetType, out IDebugInformationObjectSerializable dIObject)
        {
            throw new System.NotImplementedException("to be overriden by derived classes");
        }

        /// <summary>
        /// A property simplifieing the use of the compile unit's loadable binary.
        /// </summary>
        protected virtual IBaseLoadableBinary LoadableBinary
        {
            get
            {
                // Null when there is no compile unit or parent block, which makes
                // GetMC7LengthFromLoadableBinary return -1.
                if (CompileUnit == null)
                {
                    return null;
                }
                else if (CompileUnit.Parent == null)
                {
                    return null;
                }

                return CompileUnit.Parent.LoadableBinary;
            }
        }
    }

    #endregion
}
