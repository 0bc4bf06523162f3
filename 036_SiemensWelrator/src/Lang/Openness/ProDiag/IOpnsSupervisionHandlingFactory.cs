using Siemens.Automation.ObjectFrame;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Openness.ProDiag
{
    /// <summary>
    /// The handler returned depends on the target CPU of the given instance DB or TagTable.
    /// </summary>
    public interface IOpnsSupervisionHandlingFactory
    {
        /// <summary>
        /// Returns the IOpnsSupervisionHandling instance the instance DB/TagTable from the aktual target CPU
        /// </summary>
        /// <param name="blockOrTagTable">The instance DB / TagTable core_object</param>
        IOpnsSupervisionHandling CreateOpnsSupervisionHandling(ICoreObject blockOrTagTable);
    }
}
