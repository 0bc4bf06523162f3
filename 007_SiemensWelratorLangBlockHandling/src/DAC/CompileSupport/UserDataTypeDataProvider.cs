using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
    /// <summary>
    /// Data provider for user data types.
    /// </summary>
    public class UserDataTypeDataProvider : BlockDataProvider, IUserDataTypeDataProvider
    {
        /// <summary>
        /// Initializes a new instance of the UserDataTypeDataProvider class.
        /// </summary>
        /// <param name="blockData">Instance of the BlockData class</param>
        public UserDataTypeDataProvider(BlockData blockData)
            : base(blockData)
        {
        }
    }
}
