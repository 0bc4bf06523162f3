namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    /// <summary>
    /// Interface for user data type data provider: the block data a user data type is compiled with.
    /// </summary>
    public interface IUserDataTypeDataProvider : IBlockDataProvider
    {
    }
}
