namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces
{
    /// <summary>
    /// Placement data of one module in a rack; width and position are settable, while the unplugged
    /// state is read only.
    /// </summary>
    interface IModuleRole
    {
        /// <summary>
        /// return device item width with/without reserved slots. 
        /// </summary>
        int DeviceItemWidth
        {
            get;
            set;
        }

        /// <summary>
        /// return position number of module
        /// </summary>
        int PositionNumber
        {
            get;
            set;
        }
   
        /// <summary>
        /// Return the actual width in slot units without reserving empty slot
        /// In case of no actualWidth attribute is defined: the actualWidth = DeviceItemWidth
        /// </summary>
        int ModuleWidth
        {
            // Unlike DeviceItemWidth, this width never counts reserved empty slots, so it can be
            // smaller than DeviceItemWidth but falls back to it when no actual width is given.
            get; 
        }
        
        /// <summary>
        /// Is device item pulled of slot
        /// </summary>
        bool IsUnplugged
        {
            get;
        }        
    }
}
