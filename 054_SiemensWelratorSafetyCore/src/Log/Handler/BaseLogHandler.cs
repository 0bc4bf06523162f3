/*
 * Gives every handler its runtime class name as Name, which LogPublisher uses to reject duplicates
 * and to skip inactive handlers.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.Log.Handler
{
    public abstract class BaseLogHandler : ILogHandler
    {
        public string Name
        {
            get { return this.GetType().Name; }
        }

        public abstract void Publish(ILogMessage logMessage);
    }
}
