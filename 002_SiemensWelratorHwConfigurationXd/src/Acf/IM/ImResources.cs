/*
 * Declares an internal class with no fields or behaviour; its only member is an empty public
 * parameterless constructor.
 */
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    internal class ImResources
    {
        public ImResources()
        {
        }
    }
}
