/*
 * Reports a check message with its text, preferred section, device limit and the amount exceeded.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces
{
    public interface IMessageLogger
    {
        void CreateCCMessage(string errorText, string preferredSection, int pnIoMaxDevices, int exceededWithHowMany);
    }
}
