/*
 * Factory with a single method that produces a connection id generator.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    internal interface IConnectionIdGeneratorFactory
    {
        IConnectionIdGenerator CreateConnectionIdGenerator();
    }
}
