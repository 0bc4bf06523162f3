namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    public interface ICompileCacheBehavior : IBaseBehavior
    {
        /// <summary>Stores the compile data of the object (and of the objects its behavior stands for).</summary>
        void StoreData();
    }
}
