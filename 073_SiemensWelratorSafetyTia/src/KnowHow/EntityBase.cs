using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// arbitrary entity base class providing serialization and file i/o
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class EntityBase<T>
    {
        /// <summary>
        /// Deserializes <paramref name="obj"/> using an <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="xml">the input for the parser</param>
        /// <param name="obj">[out] the deserialized object</param>
        /// <param name="exception">[out] always set to null</param>
        /// <returns></returns>
        public static bool Deserialize(XmlReader xml, out T obj, out System.Exception exception)
        {
            // No exception is caught here, so a parse failure throws to the caller instead of
            // returning false.
            exception = null;
            obj = Deserialize(xml);
            return true;
        }

        private static T Deserialize(XmlReader xmlReader) 
        {
            T obj;

            // The cast relies on the serializer being built for T, so it cannot fail for a
            // successful parse.
            obj = (T)Serializer.Deserialize(xmlReader);

            return obj;
        }

        /// <summary>
        /// One serializer per closed generic type is built once and shared. Building an
        /// XmlSerializer generates code, so it is costly to repeat per call.
        /// </summary>
        private static readonly XmlSerializer s_Serializer = new XmlSerializer(typeof(T));

        private static XmlSerializer Serializer
        {
            get { return s_Serializer; }
        }

        /// <summary>
        /// Serializes this entity into string using <see cref="XmlSerializer"/>
        /// </summary>
        /// <returns></returns>
        public virtual string Serialize()
        {
            MemoryStream stream = null;
            StreamReader reader = null;
            try
            {
                stream = new MemoryStream();
                // The serializer writes the runtime type of this, so a derived entity must be
                // known to the serializer built for T.
                Serializer.Serialize(stream, this);

                // The stream must be rewound after writing, or ReadToEnd returns an empty string.
                stream.Seek(0, SeekOrigin.Begin);
                reader = new StreamReader(stream);

                string text = reader.ReadToEnd();
                
                return text;
            }
            finally
            {
                // Disposing the reader also disposes the stream it wraps, so only one of the two
                // is disposed.
                if (stream != null)
                {
                    if (reader != null)
                        reader.Dispose();
                    else
                        stream.Dispose();
                }
            }
        }

        /// <summary>
        /// Deserializes <paramref name="obj"/> using <see cref="TextReader"/> created from <paramref name="xml"/>.
        /// Returns false and <paramref name="obj"/> is null if <paramref name="xml"/> is null.
        /// Throws <see cref="System.InvalidOperationException"/> if serialization fails. Could be reason why deserialization was not possible. Hint: Declaration of a dedicated constructor?
        /// </summary>
        /// <param name="xml">xml text representing instance of entity<typeparamref name="T"/></param>
        /// <param name="obj">the deserialized instance of entity<typeparamref name="T"/> or null on error</param>
        /// <param name="exception">[out] set to reported <see cref="System.ArgumentNullException"/> on invalid input <paramref name="xml"/></param>
        /// <returns><code>true</code> if deserialization was successfull, <code>false</code> otherwise.</returns>
        public static bool Deserialize(string xml, out T obj, out System.ArgumentNullException exception)
        {
            // Only ArgumentNullException is turned into false. Malformed XML still throws
            // InvalidOperationException out of this method.
            exception = null;
            obj = default(T);
            try
            {
                // A null xml makes the StringReader constructor throw ArgumentNullException, which
                // is the false path documented above.
                obj = Deserialize(xml);
                return true;
            }
            catch (System.ArgumentNullException e)
            {
                exception = e;
                return false;
            }
        }

        /// <summary>
        /// Deserializes this entitybase class using the serialized input text <paramref name="xml"/>
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool Deserialize(string xml, out T obj)
        {
            System.ArgumentNullException exception = null;

            return Deserialize(xml, out obj, out exception);
        }

        /// <summary>
        /// Deserializes an instance of type <typeparamref name="T"/> from <paramref name="xml"/>.
        /// </summary>
        /// <param name="xml">text holding xml representation of <typeparamref name="T"/></param>
        /// <returns></returns>
        public static T Deserialize(string xml)
        {
            StringReader stringReader = null;
            try
            {
                // The XmlReader created here is not disposed separately. Disposing the
                // StringReader ends its input.
                stringReader = new StringReader(xml);
                return (T)Serializer.Deserialize(XmlReader.Create(stringReader));
            }
            finally
            {
                if (stringReader != null)
                    stringReader.Dispose();
            }
        }

        /// <summary>
        /// Serializes this objects into string and creates a new file named <paramref name="fileName"/> containing this text.
        /// Returns false if exception encountered/reported.
        /// </summary>
        /// <param name="fileName">the name of file to create</param>
        /// <param name="exception">[out] set to <see cref="System.ArgumentNullException"/> if <paramref name="fileName"/> invalid </param>
        /// <returns><code>true</code> if <paramref name="fileName"/> was successfully written; <code>false</code> otherwise.</returns>
        public virtual bool SaveToFile(string fileName, out System.ArgumentNullException exception)
        {
            // Only a null file name gives false. IO errors such as a missing directory or a denied
            // path still throw.
            exception = null;
            try
            {
                SaveToFile(fileName);
                return true;
            }
            catch (System.ArgumentNullException e)
            {
                exception = e;
            }
            return false;
        }

        /// <summary>
        /// Serializes this objects into string and creates a new file named <paramref name="fileName"/> containing this text.
        /// Throws <see cref="System.ArgumentNullException"/> in fileName not specified.
        /// </summary>
        /// <param name="fileName"></param>
        public virtual void SaveToFile(string fileName)
        {
            System.IO.StreamWriter streamWriter = null;
            try
            {
                // The object is serialized before the file is opened, so a serialization failure
                // leaves any existing file untouched.
                string text = Serialize();

                System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
                // CreateText overwrites an existing file.
                streamWriter = fileInfo.CreateText();
                // WriteLine appends a line break after the XML text.
                streamWriter.WriteLine(text);
            }
            finally
            {
                if (streamWriter != null) streamWriter.Dispose();
            }
        }

        /// <summary>
        /// Deserializes an instance of type <typeparamref name="T"/> from the contents of <paramref name="fileName"/>.
        /// Returns false and <paramref name="obj"/> is null if <paramref name="fileName"/> is not available.
        /// </summary>
        /// <param name="fileName">the file containing the serialized object</param>
        /// <param name="obj">[out] the deserialized instance of type <typeparamref name="T"/> or null on error</param>
        /// <param name="exception">[out] set to <see cref="System.ArgumentNullException"/> if <paramref name="fileName"/> invalid</param>
        /// <returns></returns>
        public static bool LoadFromFile(string fileName, out T obj, out System.ArgumentNullException exception)
        {
            // A missing file throws FileNotFoundException rather than returning false. Only a null
            // name is reported through the out parameter.
            exception = null;
            obj = default(T);
            try
            {
                obj = LoadFromFile(fileName);
                return true;
            }
            catch (System.ArgumentNullException e)
            {
                exception = e;
            }
            return false;
        }

        public static bool LoadFromFile(string fileName, out T obj)
        {
            System.ArgumentNullException exception = null;

            return LoadFromFile(fileName, out obj, out exception);
        }

        /// <summary>
        /// Deserializes an instance of type <typeparamref name="T"/> from the contents of <paramref name="fileName"/>.
        /// Throws <see cref="System.ArgumentNullException"/> in <paramref name="fileName"/> not specified.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static T LoadFromFile(string fileName)
        {
            System.IO.FileStream fileStream = null;
            System.IO.StreamReader streamReader = null;
            try
            {
                // FileMode.Open requires the file to exist.
                fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                streamReader = new System.IO.StreamReader(fileStream);

                // The whole file is read into memory and then parsed through the string overload.
                return Deserialize(streamReader.ReadToEnd());
            }
            finally
            {
                if (fileStream != null)
                {
                    if (streamReader != null)
                        streamReader.Dispose();
                    else
                        fileStream.Dispose();
                }
            }
        }
    }
}
