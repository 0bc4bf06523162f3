using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Marks opns import contract (named by AlarmSettingsTOpns, AlarmSubcategoryTOpns, AlarmTextOpns).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class OpnsImportContractAttribute : Attribute
    {
    }
}
