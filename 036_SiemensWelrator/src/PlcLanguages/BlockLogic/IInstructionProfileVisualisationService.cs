namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Optional services which will only called if a UI is necessary.
    /// </summary>
    public interface IInstructionProfileVisualisationService
    {
        /// <summary>
        /// Gets the view root instruction element.
        /// </summary>
        /// <param name="deviceFamilyName">Name of the device family.</param>
        /// <param name="progLanguage">The prog language.</param>
        /// <param name="globalInstructionDictionary">The global instruction dictionary.</param>
        /// <returns></returns>
        IInstructionElement GetViewRootInstructionElement(string deviceFamilyName, string progLanguage, System.Collections.Generic.IDictionary<string, IInstructionElement> globalInstructionDictionary);

        /// <summary>
        /// Sets the event sign ups for the indicated instruction.
        /// </summary>
        /// <param name="instruction">The instruction.</param>
        // ReSharper disable once UnusedMember.Global
        void SetEventSignUps(IInstructionElement instruction);
    }
}
