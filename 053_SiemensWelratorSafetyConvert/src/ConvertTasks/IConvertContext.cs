/*
 * The smallest context shared by convert tasks: it only gives the log.
 */
namespace Siemens.Welrator.Safety.Convert.ConvertTasks
{
    internal interface IConvertContext
    {
        IConvertLog Log { get; }
    }
}
