namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03 
{
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;

    internal class ControllerArea : Load.DOL.Online.Plus.Download.Transform.ASOM_v02.ControllerArea
    {
                /// <summary>
        /// Initializes a new instance of the <see cref="ControllerArea"/> class.
        /// </summary>
        /// <param name="areaName">The name of the area.</param>
        public ControllerArea(string areaName)
            : base(areaName)
        {
            // Every controller area chains to the data-interface mapping.
            this.Parent = new DataInterface();
        }

        /// <summary>
        /// At this level the initial value is never copied into the actual value; success is always
        /// returned.
        /// </summary>
        internal override IDataAccessResult SetValueInitialAsValueActual(IControllerAreaWriter controllerAreaWriter)
        {
            // Do nothing
            return DataAccessResult.Success();
        }
    }
}
