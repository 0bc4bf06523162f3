namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    /// <summary>
    /// Supported module type in NoDil
    /// </summary>
    public enum ModuleFamily
    {
        /// <summary>
        /// The unrestricted
        /// </summary>
        Unrestricted,

        /// <summary>
        /// The e t200 al
        /// </summary>
        ET200AL
    }
}
