#pragma warning disable 1591


namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// The elements reflected by the UIDs are accesses as parameters,
    /// access to the values are value type specific.
    /// </summary>
    public enum UIdMeaning
    {
        /// <summary>
        /// Tells the supplier whether a uid is an element, an in or out parameter, or a conversion.
        /// </summary>
        Element,
        InParameter,
        OutParameter,
        Conversion,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ActualPinNumber = 4,
        CopyIn = 5,
        CopyOut = 6,
        DateandTime = 7,
        InValue = 8,
        Info = 9,
        OperationResult = 10,
        OutValue = 11,
        Pointer32 = 12,
        STA_REG_DEST_VAL = 13,
        STA_REG_SRC_VAL = 14,
        cConvertedValue = 15,
    }

    /// <summary>
    /// Value supplier for FBD and LAD statuses.
    /// </summary>
    public interface IDebugValueSupplierFLD : IDebugValueSupplier
    {
        /// <summary>
        /// Add a uid to the list of UIDs that need to be exchanged (DB accesses etc).
        /// This is an BRIVOBEX specific methods because the parameters and elements are
        /// referenced by UID that normally can not be accessed even if called
        /// within the same code block!
        /// </summary>
        AppendJobResult AppendJob(IDebugJob job, UIdMeaning meaning, int uid, int position, out IDebugValueFLD statusValue);
    }

    /// <summary>
    /// Supplies register values that were already collected for a uid.
    /// </summary>
    public interface ISpecialRegisterProvider
    {
        IDebugValue GetCollectedRegisterValue(int uid);
    }

    /// <summary>
    /// Value supplier for STL statuses.
    /// </summary>
    public interface IDebugValueSupplierSTX : IDebugValueSupplier
    {
        /// <summary>
        /// Add a uid to the list of UIDs that need to be exchanged (DB #, IN, OUT access, RLO, etc...).
        /// </summary>
        /// <param name="statementUid">Uid of the statement where the operand is used, 0 if the operand is a register</param>
        /// <param name="operandRefId">Can be a absolute uid or an index to a register</param>
        /// <param name="requestMask">The content of the register</param>
        /// <param name="statusValues">Resulting DebugValue objects</param>
        AppendJobResult AppendJob(IDebugJob job, int statementUid, int operandRefId, AwlRequestFlags requestMask, out IDebugValueSTX[] statusValues);

        /// <summary>
        /// Add a uid to the list of UIDs that need to be exchanged (DB #, IN, OUT access, RLO, etc...).
        /// </summary>
        /// <param name="meaning">One of the 4 types an element can have (Element, InParameter, OutParameter or Conversion)</param>
        /// <param name="statementUid">Uid of the statement where the operand is used, 0 if the operand is a register</param>
        /// <param name="actualParameterUid">Can be a absolute uid or an index to a register</param>
        /// <param name="parameterPosition">Position of the element in a parameter list</param>
        /// <param name="statusValue">Resulting DebugValue object</param>
        AppendJobResult AppendJob(IDebugJob job, UIdMeaning meaning, int statementUid, int actualParameterUid, int parameterPosition, out IDebugValueSTX statusValue);
    }
}
