/*
 * Wraps one client named pipe to the local machine, sending and receiving newline-delimited text
 * messages. The writer and reader share the pipe stream, and CreateConnection must succeed before
 * Get or Post can work. Pipe and connection failures are rethrown as Desktop SSO exceptions, which
 * the layers above translate into error codes. The listener reads broken-pipe failures as end of
 * stream.
 */
using System;
using System.IO;
using System.IO.Pipes;

using Siemens.UMC.PSLSSO.Client.ServiceProvider.Interfaces;
using Siemens.UMC.PSLSSO.Client.Exception;

namespace Siemens.UMC.PSLSSO.Client.ServiceProvider
{
    internal class NamedPipeCommunicationServiceProvider : INetworkCommunicationServiceProvider, IDisposable
    {
        readonly NamedPipeClientStream m_PipeClient;
        readonly StreamWriter m_StreamWriter;
        readonly StreamReader m_StreamReader;

        internal NamedPipeCommunicationServiceProvider()
        {
            // The server "." means the local machine. No connection is made until
            // CreateConnection.
            m_PipeClient = new NamedPipeClientStream(".", "umc_dsso", PipeDirection.InOut);
            m_StreamWriter = new StreamWriter(m_PipeClient);
            m_StreamReader = new StreamReader(m_PipeClient);
        }

        public void CreateConnection()
        {
            try
            {
                // Waits up to 2000 ms for the server. A timeout becomes
                // DesktopSsoConnectionTimedOutException, which DesktopSsoApplication maps to
                // ErrorCode.NoConnection.
                m_PipeClient.Connect(2000);
            }
            catch (TimeoutException timeOutException)
            {
                throw new DesktopSsoConnectionTimedOutException(timeOutException.Message, timeOutException);
            }
            catch (UnauthorizedAccessException unAuthorizedException)
            {
                throw new DesktopSsoUnauthorizedAccessException(unAuthorizedException.Message, unAuthorizedException);
            }
        }

        public void CloseConnection()
        {
            // After closing, IsConnected reports false, which ends the listener loop that polls
            // it.
            m_PipeClient.Close();
        }

        public string Get()
        {
            try
            {
                // ReadLine returns null at the end of the stream, when the other end has closed.
                // Each message is one line.
                return m_StreamReader?.ReadLine();
            }
            catch (IOException ioException)
            {
                throw new DesktopSsoPipeBrokenException(ioException.Message, ioException);
            }           
            catch (ObjectDisposedException disposedException)
            {
                // A read that a Dispose cuts off finds the pipe closed: it is broken as well.
                throw new DesktopSsoPipeBrokenException(disposedException.Message, disposedException);
            }
        }

        public void Post(string postMsg)
        {
            try
            {
                // The flush pushes the buffered line into the pipe at once, so the server has the
                // request before the caller starts waiting for a reply.
                m_StreamWriter.WriteLine(postMsg);
                m_StreamWriter.Flush();
            }
            catch (IOException ioException)
            {
                throw new DesktopSsoPipeBrokenException(ioException.Message, ioException);
            }
            catch (ObjectDisposedException objDisposedException)
            {
                // A disposed writer is reported as a general DesktopSsoException rather than
                // PipeBroken.
                throw new DesktopSsoException(objDisposedException.Message, objDisposedException);
            }
        }

        public bool IsConnected
        {
            get { return m_PipeClient.IsConnected; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the writer flushes it and closes the shared pipe stream. It is skipped
                // once the pipe is disconnected, leaving the pipe's own Dispose to release the
                // stream.
                if (m_PipeClient.IsConnected && m_StreamWriter != null)
                {
                    m_StreamWriter.Dispose();
                }

                if (m_StreamReader != null)
                {
                    m_StreamReader.Dispose();
                }

                if (m_PipeClient != null)
                {
                    m_PipeClient.Dispose();
                }
            }
        }
    }
}
