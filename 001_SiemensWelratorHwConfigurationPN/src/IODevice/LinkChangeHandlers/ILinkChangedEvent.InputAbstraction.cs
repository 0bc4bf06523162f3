/*
 * Gives the link-changed handler four read-only event facts: the relation, whether it arose during
 * undo, the engineering system state, and the affected config object.
 */
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.LinkChangeHandlers
{
    /// <summary>     
    /// Input abstraction for the LinkChangedEventHandler.     
    /// </summary>     
    internal interface ILinkChangedEvent
    {
        IRelationInfo Relation { get; }
        bool CreatedDuringUndo { get; }
        EngineeringSystemStates EngineeringSystemState { get; }
        IConfigBase ConfigObject { get; }
    }
}
