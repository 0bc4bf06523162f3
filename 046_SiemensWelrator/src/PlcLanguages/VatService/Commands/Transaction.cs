/*
 * Binds a flushable handler to one command so that the object to flush can be looked up and
 * flushed after the command's changes succeed.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    internal sealed class Transaction
    {
        private readonly IFlushableCommandHandler m_Flushable;
        private readonly ICommand m_Command;

        public Transaction(IFlushableCommandHandler flushable, ICommand command)
        {
            m_Flushable = flushable;
            m_Command = command;
        }

        public void Flush()
        {
            // The lookup happens at flush time, and a null result skips the flush.
            var objectToFlush = m_Flushable.GetObjectToFlush(m_Command);
            objectToFlush?.Flush();
        }
    }
}
