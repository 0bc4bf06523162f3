namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice._Interfaces
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>Updates the constant tags of a module when its shared assignment changes.</summary>
    internal interface IUpdateConstantTagProvider
    {
        void FireUpdateConsantTagCommand(IConfigBase module, IConfigBase deviceInterface, SharedIoAssignment assignmentValue);
    }
}
