/*
 * Low-level BSON writer that joins the typed value writers with single-byte writes, key-index
 * writes and null writes, plus an element stack and a stream position.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.BSon64
{
	internal interface IStandardInternalBSonValueWriter : IInternalBsonValueWriter<long>, IInternalBsonValueWriter<int>, IInternalBsonValueWriter<bool>, IInternalBsonValueWriter<string>
	{
		void FinishAndPop();

		void Write(byte c);

		void WriteWithLength(byte c);

		void WriteKeyIndex(string key);

		void WriteNull();

		/// <summary>
		/// Push and FinishAndPop work as a pair on the element stack, and Position reports as a
		/// long where the writer is.
		/// </summary>
		void Push(Bson64Element newElement);

		long Position { get; }
	}
}
