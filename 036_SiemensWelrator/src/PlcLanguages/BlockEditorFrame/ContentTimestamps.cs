namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public class ContentTimestamps : IContentTimestamps
    {
        /// <summary>
        /// Tells if the code of the content has been modified.
        /// </summary>
        public bool IsCodeModified { get; private set; }

        /// <summary>
        /// Marks the code as modified.
        /// </summary>
        public void SetCodeModified()
        {
            // Only a flag, no time is recorded; it stays set until ResetCodeModified.
            this.IsCodeModified = true;
        }

        /// <summary>
        /// Resets the code modification mark.
        /// </summary>
        public void ResetCodeModified()
        {
            this.IsCodeModified = false;
        }
    }
}
