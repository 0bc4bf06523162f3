/*
 * Buffers XML written through the standard XmlWriter interface into a new CoreXmlBlob and passes
 * the finished blob once to a delegate supplied by the caller. Every write member and most
 * properties go through CheckAndGetInternalXmlWriter, which rejects use after disposal or after
 * the content has been handed over. Flush commits the buffer, Close flushes unless that already
 * happened, and Dispose closes and then marks the object disposed. A writer that received nothing
 * still commits, passing a fresh empty blob instead of the buffer.
 */
using System;
using System.Xml;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    internal class DebugInfoXmlWriter : XmlWriter
    {
        /// <summary>
        /// Invoked at most once per instance, because a second Flush throws and Close skips
        /// flushing once the internal writer is null.
        /// </summary>
        private WriteCoreXmlBlob m_WriteCoreXmlBlob;
        private bool m_Disposed;
        private CoreXmlBlob m_CoreXmlBlob;
        /// <summary>
        /// Non-null only while content can still be written; its becoming null is the only marker
        /// that the blob has been committed.
        /// </summary>
        private XmlWriter m_InternalXmlWriter;

        public DebugInfoXmlWriter(WriteCoreXmlBlob writeCoreXmlBlobMethod)
        {
            if (writeCoreXmlBlobMethod == null)
            {
                throw new ArgumentNullException("writeCoreXmlBlobMethod");
            }
            
            m_WriteCoreXmlBlob = writeCoreXmlBlobMethod;
            Init();
        }

        /// <summary>
        /// The blob and its writer are created in the constructor, so writing can start at once and
        /// the buffer belongs to this instance alone.
        /// </summary>
        private void Init()
        {
            m_CoreXmlBlob = new CoreXmlBlob();
            m_InternalXmlWriter = m_CoreXmlBlob.GetXmlWriter();
        }

        private void CheckAlreadyDisposed()
        {
            // Checked before the flushed state, so after disposal callers get
            // ObjectDisposedException rather than DebugInformationException.
            if (m_Disposed)
                throw new ObjectDisposedException("DebugInfoXmlWriter");
        }

        private bool FlushAlreadyDone()
        {
            return (m_InternalXmlWriter == null);
        }

        private XmlWriter CheckAndGetInternalXmlWriter()
        {
            CheckAlreadyDisposed();
            if (FlushAlreadyDone())
                throw new DebugInformationException("Content already flushed --> further access is imposible");
            return m_InternalXmlWriter;
        }

        private void DisposeInternal()
        {
            // Close runs before the flag is set because Close itself calls CheckAlreadyDisposed
            // and would throw otherwise; a repeated dispose skips Close and only sets the flag
            // again.
            if (!m_Disposed)
                this.Close();
            m_Disposed = true;
        }


        #region XmlWriter Members

        public override WriteState WriteState
        {
            get
            {
                // Reports Closed after the commit instead of throwing, so the state can still be
                // read once Flush, Close or Dispose has run.
                if (FlushAlreadyDone())
                    return WriteState.Closed;
                return CheckAndGetInternalXmlWriter().WriteState;
            }
        }

        public override XmlWriterSettings Settings
        {
            get
            {
                // Like XmlLang and XmlSpace below, this throws once content has been committed,
                // unlike WriteState.
                return CheckAndGetInternalXmlWriter().Settings;
            }
        }

        public override string XmlLang
        {
            get
            {
                return CheckAndGetInternalXmlWriter().XmlLang;
            }
        }

        public override XmlSpace XmlSpace
        {
            get
            {
                return CheckAndGetInternalXmlWriter().XmlSpace;
            }
        }

        public override void Close()
        {
            CheckAlreadyDisposed();
            // Close after Flush does nothing, so a using block can end cleanly after an explicit
            // Flush, while Flush after Close throws.
            if (!FlushAlreadyDone())
            {
                Flush();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the explicit dispose path commits the buffer; a call with disposing false does
            // nothing.
            if (disposing)
            {
                DisposeInternal();
            }
        }

        public override void Flush()
        {
            CheckAlreadyDisposed();
            // A second Flush throws, since the delegate has already received the blob.
            if (FlushAlreadyDone())
                throw new DebugInformationException("Content already flushed");

            // WriteState.Start means no node was written, so the delegate gets a new empty blob;
            // with the delegate from DebugInfoXmlAccess this clears the stored version. Example:
            // creating the writer and closing it at once stores an empty blob and version 0.0.0.0.
            if (m_InternalXmlWriter.WriteState == WriteState.Start)
            {
                // empty 
                m_WriteCoreXmlBlob( new CoreXmlBlob() );
                m_InternalXmlWriter.Flush();
                m_InternalXmlWriter.Close();
            }
            else
            {
                // The internal writer is flushed and closed before the blob is handed over, so the
                // delegate sees the complete content with all open elements closed.
                m_InternalXmlWriter.Flush();
                m_InternalXmlWriter.Close();
                m_WriteCoreXmlBlob(m_CoreXmlBlob);   
            }
            ((IDisposable)m_InternalXmlWriter).Dispose();
            // Dropping both references marks the commit; from here every checked member throws.
            m_InternalXmlWriter = null;
            m_CoreXmlBlob = null;
        }

        public override string LookupPrefix(string ns)
        {
            return CheckAndGetInternalXmlWriter().LookupPrefix(ns);
        }

        public override void WriteAttributes(XmlReader reader, bool defattr)
        {
            // All write members pass their arguments through unchanged, so argument checks and
            // output formatting are those of the blob's own writer.
            CheckAndGetInternalXmlWriter().WriteAttributes(reader, defattr);
        }

        public override void WriteBase64(byte[] buffer, int index, int count)
        {
            CheckAndGetInternalXmlWriter().WriteBase64(buffer, index, count);
        }

        public override void WriteBinHex(byte[] buffer, int index, int count)
        {
            CheckAndGetInternalXmlWriter().WriteBinHex(buffer, index, count);
        }

        public override void WriteCData(string text)
        {
            CheckAndGetInternalXmlWriter().WriteCData(text);
        }

        public override void WriteCharEntity(char ch)
        {
            CheckAndGetInternalXmlWriter().WriteCharEntity(ch);
        }

        public override void WriteChars(char[] buffer, int index, int count)
        {
            CheckAndGetInternalXmlWriter().WriteChars(buffer, index, count);
        }

        public override void WriteComment(string text)
        {
            CheckAndGetInternalXmlWriter().WriteComment(text);
        }

        public override void WriteDocType(string name, string pubid, string sysid, string subset)
        {
            CheckAndGetInternalXmlWriter().WriteDocType(name, pubid, sysid, subset);
        }

        public override void WriteEndAttribute()
        {
            CheckAndGetInternalXmlWriter().WriteEndAttribute();
        }

        public override void WriteEndDocument()
        {
            // Ending the document does not commit it; the blob reaches the delegate only on Flush,
            // Close or Dispose.
            CheckAndGetInternalXmlWriter().WriteEndDocument();
        }

        public override void WriteEndElement()
        {
            CheckAndGetInternalXmlWriter().WriteEndElement();
        }

        public override void WriteEntityRef(string name)
        {
            CheckAndGetInternalXmlWriter().WriteEntityRef(name);
        }

        public override void WriteFullEndElement()
        {
            CheckAndGetInternalXmlWriter().WriteFullEndElement();
        }

        public override void WriteName(string name)
        {
            CheckAndGetInternalXmlWriter().WriteName(name);
        }

        public override void WriteNmToken(string name)
        {
            CheckAndGetInternalXmlWriter().WriteNmToken(name);
        }

        public override void WriteNode(XmlReader reader, bool defattr)
        {
            // Copies the reader's current node and its subtree into the buffer, subject to the
            // same flushed and disposed checks.
            CheckAndGetInternalXmlWriter().WriteNode(reader, defattr);
        }

        public override void WriteNode(System.Xml.XPath.XPathNavigator navigator, bool defattr)
        {
            CheckAndGetInternalXmlWriter().WriteNode(navigator, defattr);
        }

        public override void WriteProcessingInstruction(string name, string text)
        {
            CheckAndGetInternalXmlWriter().WriteProcessingInstruction(name, text);
        }

        public override void WriteQualifiedName(string localName, string ns)
        {
            CheckAndGetInternalXmlWriter().WriteQualifiedName(localName, ns);
        }

        public override void WriteRaw(string data)
        {
            CheckAndGetInternalXmlWriter().WriteRaw(data);
        }

        public override void WriteRaw(char[] buffer, int index, int count)
        {
            CheckAndGetInternalXmlWriter().WriteRaw(buffer, index, count);
        }

        public override void WriteStartAttribute(string prefix, string localName, string ns)
        {
            CheckAndGetInternalXmlWriter().WriteStartAttribute(prefix, localName, ns);
        }

        public override void WriteStartDocument(bool standalone)
        {
            // Writing the declaration moves the internal state out of Start, so even a document
            // holding only a declaration is committed as the buffered blob rather than as an empty
            // one.
            CheckAndGetInternalXmlWriter().WriteStartDocument(standalone);
        }

        public override void WriteStartDocument()
        {
            CheckAndGetInternalXmlWriter().WriteStartDocument();
        }

        public override void WriteStartElement(string prefix, string localName, string ns)
        {
            CheckAndGetInternalXmlWriter().WriteStartElement(prefix, localName, ns);
        }

        public override void WriteString(string text)
        {
            CheckAndGetInternalXmlWriter().WriteString(text);
        }

        public override void WriteSurrogateCharEntity(char lowChar, char highChar)
        {
            CheckAndGetInternalXmlWriter().WriteSurrogateCharEntity(lowChar, highChar);
        }

        public override void WriteValue(bool value)
        {
            CheckAndGetInternalXmlWriter().WriteValue(value);
        }

        public override void WriteValue(DateTime value)
        {
            CheckAndGetInternalXmlWriter().WriteValue(value);
        }

        public override void WriteValue(decimal value)
        {
            CheckAndGetInternalXmlWriter().WriteValue(value);
        }

        public override void WriteValue(double value)
        {
            CheckAndGetInternalXmlWriter().WriteValue(value);
        }

        public override void WriteValue(float value)
        {
            CheckAndGetInternalXmlWriter().WriteValue(value);
        }

        public override void WriteValue(int value)
        {
            CheckAndGetInternalXmlWriter().WriteValue(value);
        }

        public override void WriteValue(long value)
        {
            CheckAndGetInternalXmlWriter().WriteValue(value);
        }

        public override void WriteValue(object value)
        {
            // Objects are converted to text by the blob's writer; no conversion rules are added
            // here.
            CheckAndGetInternalXmlWriter().WriteValue(value);
        }

        public override void WriteValue(string value)
        {
            CheckAndGetInternalXmlWriter().WriteValue(value);
        }

        public override void WriteWhitespace(string ws)
        {
            CheckAndGetInternalXmlWriter().WriteWhitespace(ws);
        }

        #endregion
    }
}
