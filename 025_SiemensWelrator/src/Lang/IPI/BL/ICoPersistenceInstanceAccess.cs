using Siemens.Automation.DomainObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.Lang.IPI.BL
{
    /// <summary>
    /// Access to the co-persistence instance of an object; the out parameter lets a more derived
    /// instance type be used where a base type is expected.
    /// </summary>
    public interface ICoPersistenceInstanceAccess<out TCoPersistenceInstance>
    {
        /// <summary>
        /// gets an Existing (or optionaly creates a new) co persistence instance
        /// </summary>
        /// <param name="createNew">if set a new one will be created</param>
        /// <returns>retuns the access to the co persistence instance</returns>
        TCoPersistenceInstance GetCoPersistenceInstance(bool createNew);

        /// <summary>
        /// Access to the Co Persistence Instance
        /// </summary>
        /// <returns>The Corepersistence instance</returns>
        ICoreObject GetCoPersistenceInstanceOrTRef();
    }
}
