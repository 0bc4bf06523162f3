using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.ProgUnit
{
    /// <summary>
    /// The type of a software unit of the offline model (its attributes are the general unit data). The meta
    /// model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    public static class UnitData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232409);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.ProgUnit.UnitData";
    }
}
