using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides services to register and retrieve information about array element numbers
    /// </summary>
    public interface IArrayElementNumberInfoService
    {
        /// <summary>
        /// Adds information about the number of array elements for a MoveArray(Struct) statement.
        /// </summary>
        /// <param name="plusStatementUId">The UID of the MoveArray(Struct) statement.</param>
        /// <param name="numArrayElements">The number of array elements.</param>
        void AddArrayElementNumberInfoMoveStruct(int plusStatementUId, int numArrayElements);

        /// <summary>
        /// Returns information about the number of array elements for a MoveArray(Struct) statement, if available.
        /// </summary>
        /// <param name="plusStatementUId">The UID of the MoveArray(Struct) statement.</param>
        /// <param name="result">The number of array elements.</param>
        /// <returns>True if the number of elements was available, false otherwise.</returns>
        bool GetArrayElementNumberInfoMoveStruct(int plusStatementUId, out int result);
    }
}
