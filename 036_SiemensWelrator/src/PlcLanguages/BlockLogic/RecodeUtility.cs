using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Util class for recoding
    /// </summary>
    public class RecodeUtility
    {
        /// <summary>
        /// Returns if the given block is already recoded with the given targets id.
        /// The saved target id is also calculated and returned.
        /// </summary>
        /// <param name="block">Block you want to ask about</param>
        /// <param name="targetSeed">Target in question</param>
        /// <param name="savedTargetSeed">Target to which the block is recoded</param>
        /// <returns>If block is already recoded</returns>
        public static bool IsRecoded(IBlock block, byte[] targetSeed, out byte[] savedTargetSeed)
        {
            Automation.ObjectFrame.CoreBlob tid = GetLibraryCodeBlockTargetID(block);
            // A block without the target id expando gives a null saved seed and is reported as not
            // recoded.
            savedTargetSeed = tid?.ReadToArray();
            // SequenceEqual throws if targetSeed is null while a saved seed exists.
            return savedTargetSeed != null && savedTargetSeed.SequenceEqual(targetSeed);
        }

        /// <summary>
        /// Returns if the given block is already recoded with the given targets id.
        /// </summary>
        /// <param name="block">Block you want to ask about</param>
        /// <param name="targetSeed">Target in question</param>
        /// <returns>If block is already recoded</returns>
        public static bool IsRecoded(IBlock block, byte[] targetSeed)
        {
            return IsRecoded(block, targetSeed, out _);
        }

        private static Automation.ObjectFrame.CoreBlob GetLibraryCodeBlockTargetID(IBlock block)
        {
            return (Automation.ObjectFrame.CoreBlob)((IExpandoAttributeAccess)block).GetExpandoBlockAttribute("LibraryCodeBlockTargetID");
        }
    }
}
