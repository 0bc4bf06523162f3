/*
 * Pairs an error code with the resolved context. A success always carries Error None.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class OpenBlockResult
    {
        public OpenBlockError Error { get; private set; }

        public OpenBlockContext Context { get; private set; }

        public static OpenBlockResult Success(OpenBlockContext context)
        {
            return new OpenBlockResult
            {
                Context = context,
                Error = OpenBlockError.None,
            };
        }

        /// <summary>
        /// Context stays null here, so only Error carries information for a failure.
        /// </summary>
        public static OpenBlockResult Failure(OpenBlockError error)
        {
            return new OpenBlockResult
            {
                Error = error,
            };
        }
    }
}
