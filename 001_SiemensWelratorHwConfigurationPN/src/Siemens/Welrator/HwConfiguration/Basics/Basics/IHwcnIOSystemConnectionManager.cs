/*
 * Gives access to the creator that builds IO system connections.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem.CommonInterface;
namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public interface IHwcnIOSystemConnectionManager
    {
        IIOSystemConnectionCreator ConnectionCreator { get; }
    }
}
