using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>Adds an ACF to a configuration object, or removes it, by the name its <see cref="AcfAttribute"/> gives.</summary>
    public static class AcfUtility
    {
        /// <summary>Gives the object the ACF of the attribute's name unless it has it already.</summary>
        public static void AddAcf(IConfigBase item, AcfAttribute acfAttribute)
        {
            if (item?.ConfigObject is ConfigObject configObject && acfAttribute != null && configObject.GetAcfByName(acfAttribute.Name) == null)
            {
                IAcf acf = HwcnBasicsFacade.CreateAcf(acfAttribute.Name);
                if (acf != null)
                {
                    configObject.AddAcf(acfAttribute.Name, acf);
                }
            }
        }

        /// <summary>Takes the ACF of the attribute's name from the object.</summary>
        public static void RemoveAcf(IConfigBase item, AcfAttribute acfAttribute)
        {
            if (item?.ConfigObject is ConfigObject configObject && acfAttribute != null)
            {
                configObject.RemoveAcf(acfAttribute.Name);
            }
        }
    }
}
