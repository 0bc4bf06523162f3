/*
 * Keeps a map, owned by each instance, from a plus statement UId to an array element count. Adding
 * the same UId twice throws, because Dictionary.Add rejects duplicate keys. A lookup of an unknown
 * UId returns false with a count of zero.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class ArrayElementNumberInfoServiceImpl : IArrayElementNumberInfoService
    {
        private readonly System.Collections.Generic.IDictionary<int, int> m_ArrayLengthInfoMoveStruct = new System.Collections.Generic.Dictionary<int, int>();

        public void AddArrayElementNumberInfoMoveStruct(int plusStatementUId, int numArrayElements)
        {
            m_ArrayLengthInfoMoveStruct.Add(plusStatementUId, numArrayElements);
        }

        public bool GetArrayElementNumberInfoMoveStruct(int plusStatementUId, out int numArrayElements)
        {
            return m_ArrayLengthInfoMoveStruct.TryGetValue(plusStatementUId, out numArrayElements);
        }
    }
}
