/*
 * Answers, as a boolean, whether one shared core object is relevant.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness.Abstraction
{
    internal interface IPisidRelevanceChecker
    {
        bool IsRelevant(ICoreObject sharedObject);
    }
}
