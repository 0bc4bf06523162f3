using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// This class describes a target that supplys by a value.
    /// </summary>
    public class ValueSupplyTarget : IValueSupplyTarget
    {
        #region Properties
        #region Public
        /// <summary>
        /// Name of the target safety function
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// Name of member, that is the target of the propagated control
        /// </summary>
        public string MemberName { get; set; }
        #endregion
        #endregion
    }
}
