using System;
using System.IO;
using System.Globalization;
using System.Text;
using System.Security.Cryptography;
using System.Xml;
using System.Windows.Forms;
using Siemens.Automation.Basics.Xml;

namespace Siemens.Welrator.PlcLanguages.Utilities.XmlUtilities
{
	/// <summary>
	/// Creates and verifies a hash in a xml file.
	/// </summary>
	public static class XmlHashing
	{
        private const string NODENAME_S7PROGRAM = "S7PROGRAM";
        private const string NODENAME_S7TYPE = "S7TYPE";
        private const string NODENAME_S7CODEBLOCK = "S7CODEBLOCK";
        private const string NODENAME_S7DATABLOCK = "S7DATABLOCK";
        private const string NODENAME_S7TODATABLOCK = "S7TODATABLOCK";
        private const string NODENAME_S7LIBDATA = "S7LIBDATA";
        private const string NODENAME_HASH = "IECPLToolSignature";
        private const string NODENAME_HASH_OLD = "Signature";
        private const string GUID = "2282881E-7D01-4D39-B334-EAB64457FEF6";

		#region XmlFile based

        public static void HashXmlFile(String filename)
		{
            // allow disabeling Xml Signing creation
            string env = Environment.GetEnvironmentVariable("TIASkipXmlSigningCreation");
            if (!string.IsNullOrEmpty(env) && env.ToLower(CultureInfo.InvariantCulture) == "true")
            {
                return;
            }


            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename");
            }

            if (!FileContainsValidXMLData(filename))
            {
                return;
            }

            String tempname = CreateTempFileName(filename);
            try
            {
                string foundhashvalue;
                CreateAndFillTempXmlFile(filename, tempname, out foundhashvalue);

                String hashstring = BuildHashString(tempname);
                if (!String.IsNullOrEmpty(hashstring))
                {
                    AppendHashStringToFile(filename, hashstring);
                }
            }
            finally
            {
                File.Delete(tempname);
            }
        }

        public static bool VerifyXmlFileHash(String filename)
        {
            if (SkipXmlSigningVerification())
            {
                return true;
            }

            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename");
            }

            if (!FileContainsValidXMLData(filename))
            {
                return true;
            }

            String tempname = CreateTempFileName(filename);
            try
            {
                string hashstringcontained;
                bool cointainshash = CreateAndFillTempXmlFile(filename, tempname, out hashstringcontained);
                if (cointainshash)
                {
                    cointainshash = BuildHashString(tempname) == hashstringcontained;
                }

                return cointainshash;
            }
            finally
            {
                File.Delete(tempname);
            }
        }

        private static bool SkipXmlSigningVerification()
        {
            string env = Environment.GetEnvironmentVariable("TIASkipXmlSigningVerification");
            return !string.IsNullOrEmpty(env) && string.Equals(
                // allow disabeling of Xml signing verification
                env,
                "true",
                StringComparison.InvariantCultureIgnoreCase
            );
        }

		public static void TryReformatIndentsOfXmlFile(String filename)
		{
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename");
            }

            if (!FileContainsValidXMLData(filename))
            {
                return;
            }

            String tempname = CreateTempFileName(filename);
            try
            {
                SecureXmlDocument xmlDocument = new SecureXmlDocument();
                xmlDocument.Load(filename);
                xmlDocument.Normalize();
                xmlDocument.Save(tempname);

                MoveFileOverwriting(tempname, filename);
            }
            catch (XmlException)
            {
                // Ignore that, it just means that it does not reform at all;
                File.Delete(tempname);
            }
        }

        public static void ShowFileHashWarningMessage(string filename)
        {
            MessageBox.Show(string.Format("{0}\nThe xml file does not contain a valid signature!\nThis is no recommended proceeding!\nImport is continued now, but this will be forbidden not later than final release of V14\n", filename), "XML import", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        #endregion

        #region XmlString based

        /// <summary>
        /// Creates a hash from a string containing xml data
        /// </summary>
        /// <param name="xmldata">the xml string</param>
        /// <returns>the string containing xml data with the hash</returns>
        public static string HashXmlString(string xmldata)
        {
            //************************************************
            // allow disabeling Xml Signing creation
            string env = Environment.GetEnvironmentVariable("TIASkipXmlSigningCreation");
            if (!string.IsNullOrEmpty(env) && env.ToLower(CultureInfo.InvariantCulture) == "true")
            {
                return xmldata;
            }

            //************************************************

            if (string.IsNullOrEmpty(xmldata))
            {
                throw new ArgumentNullException("xmldata");
            }

            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xmldata)))
            {
                string hashstring = BuildHashStringFromStream(stream);
                if (!string.IsNullOrEmpty(hashstring))
                {
                    return AppendHashStringToString(xmldata, hashstring);
                }
            }

            return xmldata;
        }

        #endregion

        #region XmlStream based

        /// <summary>
        /// Creates a hash from a given stream
        /// </summary>
        /// <param name="xmldata">stream containing the xml data</param>
        /// <returns>stream containing the xml data with the hash</returns>
        public static Stream HashXmlStream(this Stream xmldata)
        {
            if (xmldata == null)
            {
                throw new ArgumentNullException("xmldata");
            }

            return StringToStream(HashXmlString(StreamToString(xmldata)));
        }

        /// <summary>
        /// Removes the hash from a xml data stream
        /// </summary>
        /// <param name="xmldata">stream having the xml data and the hash</param>
        /// <param name="hashvalue">contains the removed hash</param>
        /// <returns>stream strandalone xml data</returns>
        public static Stream RemoveHashFromXmlStream(Stream xmldata, out string hashvalue)
        {
            if (xmldata == null)
            {
                throw new ArgumentNullException("xmldata");
            }

            return StringToStream(RemoveHashFromXmlString(StreamToString(xmldata), out hashvalue));
        }

        /// <summary>
        /// Removes the hash from a xml data stream
        /// </summary>
        /// <param name="xmldata">stream having the xml data and the hash</param>
        /// <returns>stream strandalone xml data</returns>
        public static string RemoveHashFromXmlString(string xmldata)
        {
            if (string.IsNullOrEmpty(xmldata))
            {
                throw new ArgumentNullException("xmldata");
            }

            string hashvalue;
            return RemoveHashFromXmlString(xmldata, out hashvalue);
        }

        /// <summary>
        /// Removes the hash from a xml data stream
        /// </summary>
        /// <param name="xmldata">stream having the xml data and the hash</param>
        /// <param name="hashvalue">contains the removed hash</param>
        /// <returns></returns>
        private static string RemoveHashFromXmlString(string xmldata, out string hashvalue)
        {
            hashvalue = String.Empty;

            if (xmldata[xmldata.Length - 1] == '>')
            {
                // search backwards for '<' and work out the element name.
                bool elementfound = false;
                int index = xmldata.Length - 2;
                for (; index > -1; index--)
                {
                    if (xmldata[index] == '<')
                    {
                        if (index - 1 <= -1) // don't search below zero index.
                        {
                            break;
                        }

                        index -= 1;
                        elementfound = true;
                        break;
                    }
                }

                // element found
                if (elementfound)
                {
                    string mystring = "</" + NODENAME_HASH + ">";

                    // check for namespace
                    int NamespaceLength = 0;
                    if (index >= mystring.Length)
                    {
                        if (xmldata.Substring(index - mystring.Length + 1, mystring.Length) == mystring)
                        {
                            // search namespace
                            for (int j = index - mystring.Length; j > -1; j--)
                            {
                                if (xmldata[j] == '<')
                                {
                                    if (j - 1 <= -1) // don't search below zero index.
                                    {
                                        break;
                                    }

                                    j -= 1;
                                    NamespaceLength = index - j;
                                    break;
                                }
                            }
                        }
                    }

                    if (NamespaceLength == 0)
                    {
                        return xmldata;
                    }

                    // remove hash
                    int StartIndex = index - NamespaceLength + 1;
                    int EndIndex = index + 1;

                    string part1 = xmldata.Substring(0, StartIndex);
                    string part2 = xmldata.Substring(EndIndex);

                    // save hash, first to normal positions then from the beginning of the string.
                    hashvalue = xmldata.Remove(EndIndex - mystring.Length);
                    hashvalue = hashvalue.Remove(0, StartIndex + mystring.Length - 1);

                    // build the string without the hash
                    StringBuilder sb = new StringBuilder();
                    sb.Append(part1);
                    sb.Append(part2);
                    return sb.ToString();
                }
            }

            return xmldata;
        }

        /// <summary>
        /// Verfies the hash of a given xml stream
        /// </summary>
        /// <param name="xmldata">stream containing xml data with hash</param>
        /// <param name="retStream">same stream but without the hash</param>
        /// <returns>the result of the comparison</returns>
        public static bool VerifyXmlStreamHash(Stream xmldata, out Stream retStream)
        {
            if (xmldata == null)
            {
                throw new ArgumentNullException("xmldata");
            }

            string foundhashstring;
            string calchashstring;
            using (MemoryStream inputStream = new MemoryStream())
            {
                xmldata.CopyTo(inputStream);
                xmldata.Position = 0;

                retStream = RemoveHashFromXmlStream(inputStream, out foundhashstring);

                if (string.IsNullOrEmpty(foundhashstring))
                {
                    return false;
                }
            }

            calchashstring = BuildHashStringFromStream(retStream);
            retStream.Position = 0;

            return foundhashstring == calchashstring;
        }

        #endregion

        /// <summary>
        /// Converts a given stream into a string
        /// </summary>
        /// <param name="stream">the stream containing a string</param>
        /// <returns>the string</returns>
        private static string StreamToString(Stream stream)
        {
            // we need to do that because there are callers, which do have no clue about positions
            stream.Position = 0;
            System.IO.MemoryStream clone = new MemoryStream();
            stream.CopyTo(clone);
            stream.Position = 0;
            clone.Position = 0;

            using (StreamReader reader = new StreamReader(clone, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Converts a given string into a stream
        /// </summary>
        /// <param name="src">the source string</param>
        /// <returns>stream containing the source string</returns>
        private static Stream StringToStream(string src)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(src));
        }

        /// <summary>
        /// Simply verifies that a file contains valid xml data.
        /// </summary>
        /// <param name="filename">the filename of the xml file</param>
        /// <returns>the result of the comparison</returns>
        private static bool FileContainsValidXMLData(String filename)
        {
            if (File.Exists(filename))
            {
                using (XmlReader reader = SecureXmlReader.Create(filename))
                {
                    try
                    {
                        reader.MoveToContent();
                        return true;  // MoveToContent does not throw an exception if the file has no content.
                    }
                    catch (XmlException)
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Creates a temporary xml file from a given xml source file but excluding
        /// the hash value if there is one.
        /// Then retrieves the hash value.
        /// </summary>
        /// <param name="sourcefilename">source filename/filepath</param>
        /// <param name="tempfilename">temporary filepath</param>
        /// <param name="foundhashvalue">if there was a hash it will be here.</param>
        /// <returns>true if there was a hash in the source file, false if not</returns>
        private static bool CreateAndFillTempXmlFile(String sourcefilename, String tempfilename, out string foundhashvalue)
        {
            bool containshash = false;
            foundhashvalue = String.Empty;

            // secure reading
            Encoding encoding = GetEncodingFromXmlFile(sourcefilename);
            using (XmlReader reader = SecureXmlTextReader.Create(sourcefilename))
            using (XmlWriter writer = new XmlTextWriter(tempfilename, encoding))
            {
                while (reader.Read())
                {
                    // Start hash removal
                    if (reader.Name == NODENAME_HASH && reader.Depth == 1)
                    {
                        using (XmlReader hashSubTreeReader = reader.ReadSubtree())
                        {
                            hashSubTreeReader.MoveToContent();
                            hashSubTreeReader.Read();
                            if (!String.IsNullOrEmpty(foundhashvalue = hashSubTreeReader.Value))
                            {
                                containshash = true;
                            }
                        }

                        continue;
                    }
                    else if (reader.Name == NODENAME_HASH_OLD) // hash removal
                    {
                        using (var _ = reader.ReadSubtree())
                        {
                            continue;
                        }
                    }
                    // End hash removal

                    WriteShallowNode(reader, writer);
                }
            }

            return containshash;
        }

		/// <summary>
		/// ATTENTION: Copied from XmlWriter to add the attributes and still not jump over closing elements.
		/// using System.Xml; for the class XmlReader is assumed.
		/// 
		/// Writes the <see cref="XmlReader"/> current node to the given <see cref="XmlWriter"/>.
		/// </summary>
		/// <param name="reader"><see cref="XmlReader"/> to read the XML data from.</param>
		/// <param name="writer"><see cref="XmlWriter"/> to write the XML data to.</param>
        private static void WriteShallowNode(XmlReader reader, XmlWriter writer)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			switch (reader.NodeType)
			{
				case XmlNodeType.Element:
                    writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
					writer.WriteAttributes(reader, true); // this is where the namespace stuff is added
                    if (reader.IsEmptyElement)
					{
						writer.WriteEndElement();
					}
					break;
				case XmlNodeType.Text:
                    writer.WriteString(reader.Value);
					break;
        		case XmlNodeType.Whitespace:
				case XmlNodeType.SignificantWhitespace:
                    writer.WriteWhitespace(reader.Value);
					break;
				case XmlNodeType.CDATA:
                    writer.WriteCData(reader.Value);
					break;
				case XmlNodeType.EntityReference:
                    writer.WriteEntityRef(reader.Name);
					break;
				case XmlNodeType.ProcessingInstruction:
				case XmlNodeType.XmlDeclaration:
                    writer.WriteProcessingInstruction(reader.Name, reader.Value);
					break;
				case XmlNodeType.DocumentType:
                    writer.WriteDocType(reader.Name, reader.GetAttribute("PUBLIC"), reader.GetAttribute("SYSTEM"), reader.Value);
					break;
				case XmlNodeType.Comment:
                    writer.WriteComment(reader.Value);
					break;
				case XmlNodeType.EndElement:
                    writer.WriteFullEndElement(); // has the advantage to not merge header and body.
					break;
			}
		}

		/// <summary>
		/// Appends a hash to a file.
		/// The file must exist.
		/// </summary>
		/// <param name="filename">filename</param>
		/// <param name="hashvalue">the hash</param>
		private static void AppendHashStringToFile(String filename, String hashvalue)
		{
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename");
            }

            if (string.IsNullOrEmpty(hashvalue))
            {
                throw new ArgumentNullException("hashvalue");
            }

            if (File.Exists(filename))
            {
                String tempname = CreateTempFileName(filename);

                // The encoding should reflect the original encoding so it is retrieved from the original file.
                Encoding encoding = GetEncodingFromXmlFile(filename);

                // secure reading
                using (XmlReader reader = SecureXmlTextReader.Create(filename))
                using (XmlWriter writer = new XmlTextWriter(tempname, encoding))
                {
                    bool IsInsideProgram = false;

                    while (reader.Read())
                    {
                        if (reader.Name == NODENAME_S7PROGRAM)
                        {
                            if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // ensure that the hash will be the last s7-program child
                                AppendHashStringToWriter(writer, hashvalue);
                            }
                            else
                            {
                                IsInsideProgram = true;
                            }
                        }
                        else if (!IsInsideProgram && reader.NodeType == XmlNodeType.EndElement)
                        {
                            if (reader.Name == NODENAME_S7CODEBLOCK || reader.Name == NODENAME_S7DATABLOCK || reader.Name == NODENAME_S7TYPE || reader.Name == NODENAME_S7TODATABLOCK || reader.Name == "IECPLObject")
                            {
                                AppendHashStringToWriter(writer, hashvalue);
                            }
                        }
  
                        WriteShallowNode(reader, writer);
                    }
                }

                MoveFileOverwriting(tempname, filename);
            }
		}

        private static void AppendHashStringToWriter(XmlWriter writer, String hashvalue)
        {
            writer.WriteStartElement("", NODENAME_HASH, "");
            writer.WriteValue(hashvalue);
            writer.WriteEndElement();
        }

        private static String AppendHashStringToString(string xmldata, string hashvalue)
		{
            if (string.IsNullOrEmpty(xmldata))
            {
                throw new ArgumentNullException("xmldata");
            }

            if (string.IsNullOrEmpty(hashvalue))
            {
                throw new ArgumentNullException("hashvalue");
            }

            if (xmldata[xmldata.Length - 1] == '>')
            {
                // search backwards for '<' and work out the element name.
                bool elementfound = false;
                int index = xmldata.Length - 2;
                for (; index > -1; index--)
                {
                    if (xmldata[index] == '<')
                    {
                        if (index - 1 <= -1) // don't search below zero index.
                        {
                            break;
                        }

                        index -= 1;
                        elementfound = true;
                        break;
                    }
                }

                if (elementfound)
                {
                    String part1 = xmldata.Substring(0, index + 1);
                    String part2 = xmldata.Substring(index + 1);

                    StringBuilder sb = new StringBuilder();
                    sb.Append(part1);
                    sb.Append("<");
                    sb.Append(NODENAME_HASH);
                    sb.Append(">");
                    sb.Append(hashvalue);
                    sb.Append("</");
                    sb.Append(NODENAME_HASH);
                    sb.Append(">");
                    sb.Append(part2);

                    return sb.ToString();
                }
            }

			return xmldata;
		}

		/// <summary>
		/// Builds a hash string from a given file.
		/// </summary>
		/// <param name="filename">filename, file must exist</param>
		/// <returns>the hashstring</returns>
		private static String BuildHashString(String filename)
		{
			String hashstring = String.Empty;

			if (File.Exists(filename))
            {
                using (FileStream stream = new FileStream(filename, FileMode.Open))
                {
                    hashstring = BuildHashStringFromStream(stream);
                }
            }

			return hashstring;
		}

		/// <summary>
		/// Computes the hash value from a given stream.
		/// </summary>
		/// <param name="stream">stream from where the hash will be built</param>
		/// <returns>the hash</returns>
		private static String BuildHashStringFromStream(Stream stream)
		{
			String hashstring = String.Empty;
			using (MD5 MD5Crypt = MD5.Create())
			{
                // calculate hash from stream data.
				byte[] data = MD5Crypt.ComputeHash(stream);
                if (data.Length > 0)
				{
					String localIntermediateHashstring = BitConverter.ToString(data).Replace("-", "").ToLower(CultureInfo.InvariantCulture);
                    localIntermediateHashstring += GUID;

                    // calculate hash from hash string.
                    using (MemoryStream memStream = new MemoryStream(Encoding.UTF8.GetBytes(localIntermediateHashstring)))
                    {
                        data = MD5Crypt.ComputeHash(memStream);
                        if (data.Length > 0)
                        {
                            hashstring = BitConverter.ToString(data).Replace("-", "").ToLower(CultureInfo.InvariantCulture);
                        }
                    }
				}
			}

            return hashstring;
		}

        /// <summary>
        /// Get the Encoding of a given xmlfile
        /// </summary>
        /// <param name="filename">the xml file</param>
        /// <returns>the encoding</returns>
        private static Encoding GetEncodingFromXmlFile(String filename)
        {
            Encoding encoding = Encoding.UTF8;
            using (XmlTextReader xmlReader = SecureXmlTextReader.Create(filename))
            {
                if (xmlReader.Read())
                {
                    encoding = xmlReader.Encoding;
                }
            }

            return encoding;
        }

        /// <summary>
        /// Builds a temporary filename for a given filename.
        /// </summary>
        /// <param name="forFileName">filename</param>
        /// <returns>name of a temporary file</returns>
        private static String CreateTempFileName(String forFileName)
		{
            //**************************************************
			// HINT: The original Path.GetTempFileName() created an additional zero byte file
			// in the TEMP folder that HIDDEN/ARCHIVE (!?) files that cannot
			// be deleted without removing the attributes first...
			// So we take a random name in the same folder as the one that cannot be used directly.
			//**************************************************
			return Path.Combine(Path.GetDirectoryName(forFileName), Guid.NewGuid().ToString() + ".tmp");
		}

        /// <summary>
        /// Moves the content of a file into another one overwriting it.
        /// Security function the original Move() function fails to work if the
        /// destination file already exists. 
        /// </summary>
        /// <param name="sourceFileName">source filename</param>
        /// <param name="destFileName">destination filename</param>
        private static void MoveFileOverwriting(string sourceFileName, string destFileName)
        {
            if (File.Exists(destFileName))
            {
                // do not use the possibly existing tempfile nor the backup-file extension because there may be portential loss of files in case of failure
                // instead create a temporary file
                String tmpname = CreateTempFileName(destFileName);
                File.Move(destFileName, tmpname); // original file is now the temporary file
                File.Delete(tmpname);
            }

            File.Move(sourceFileName, destFileName);
        }
	}
}
