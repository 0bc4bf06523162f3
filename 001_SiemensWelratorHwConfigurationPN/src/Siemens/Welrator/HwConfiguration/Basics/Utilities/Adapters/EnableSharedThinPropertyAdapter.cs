using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters
{
    /// <summary>A thin property adapter that stays enabled on a shared device (see <see cref="EnableSharedAttribute"/>).</summary>
    [EnableShared]
    public class EnableSharedThinPropertyAdapter : ThinPropertyAdapter
    {
        public EnableSharedThinPropertyAdapter(object propertyOwner, ICoreObject coreObject)
            : base(propertyOwner, coreObject)
        {
        }

        /// <summary>The unit shown beside the value; the same as <see cref="ThinPropertyAdapter.UnitTextValueProvider"/>.</summary>
        public Func<MultiLanguageString> PropertyUnitTextValueProvider
        {
            get { return UnitTextValueProvider; }
            set { UnitTextValueProvider = value; }
        }
    }
}
