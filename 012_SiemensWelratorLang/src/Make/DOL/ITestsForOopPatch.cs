namespace Siemens.Welrator.Lang.Make.DOL
{
    /// <summary>
    /// Interface for testing purpose above KHP builds to set up test environment for OOP patch checks.
    /// </summary>
    internal interface ITestsForOopPatch
    {
        /// <summary>
        /// Replaces the OOP patcher with another instance.
        /// </summary>
        void SetOopPatcher(IOopPatcher mockedPatcher);
    }
}
