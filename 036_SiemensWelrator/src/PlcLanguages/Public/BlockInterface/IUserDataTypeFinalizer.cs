using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{   
    /// <summary>
    /// Gives clients one opportunity to repair the composition of a user-defined data type
    /// immediately before it is used for the initialization of a object-interface on tag table,
    /// global-DB or constant tag level.
    /// </summary>
    public interface IUserDataTypeFinalizer
    {
        /// <summary>
        /// This method is called before the reference data instance ("BlockInterface") is created for the passed object.
        /// The object can still be altered while it's handed over to this interface.
        /// </summary>
        /// <param name="dataType">datatype</param>
        /// <returns></returns>
        bool TryPrepareDataTypeForTagTable(ICoreObject dataType);
    }
}
