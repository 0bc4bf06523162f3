/*
 * Defines a one-method contract shared by check-and-repair steps.
 */
namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common
{
    internal interface ICheckAndRepair
    {
        /// <summary>
        /// Each implementation decides what its returned flag signals.
        /// </summary>
        bool CheckAndRepair();
    }
}
