using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Toolbox.Tia.ExpandoAttributeSets.DataAccess
{
    /// <summary>
    /// An object's core attributes as the expando data access reaches them.
    /// </summary>
    public static class CoreObjectDataAccessExtensions
    {
        public static CoreAttributesDataAccess GetAttributeSetAsICoreAttributes(this ICoreObject coreObject)
        {
            return new CoreAttributesDataAccess(coreObject);
        }
    }
}
