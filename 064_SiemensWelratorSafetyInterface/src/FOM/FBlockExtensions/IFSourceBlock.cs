namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// The block extension of an F-library source block (073's plain source block and data block builders build it
    /// with IFBlockExtension as base; 054's coded source analyzer reads its FBlock and know-how state).
    /// </summary>
    public interface IFSourceBlock : IFBlockExtension
    {
    }
}
