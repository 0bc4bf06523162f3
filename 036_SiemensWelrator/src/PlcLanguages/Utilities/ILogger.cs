/*
 * Logging contract: overloads pair logged content with user feedback, a message class, or a
 * command result.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
  public interface ILogger
  {
    void Log(string content);
    void LogAndFeedback(string content, string feedBack);
    void LogAndFeedback(string content, string feedBack, MessageClass messageClass);
    void Log(string content, CommandResult commandResult);
  }
}
