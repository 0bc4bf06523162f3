/*
 * Serializes a tree of arrays, objects, keys and scalar values to a seekable stream in a tagged
 * binary layout with 64-bit length fields. Bson64Writer keeps a stack of Bson64Element frames and
 * forwards each public call to the top frame. That frame writes bytes back through this writer's
 * explicit interface members and pushes or pops frames. Arrays and objects begin with a tag and an
 * eight-byte zero placeholder, which is patched with the real length when the frame is popped.
 * Object keys are written as four-byte indices into a key table, and that table is appended after
 * the root array closes.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.BSon64
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;

  /// <summary>
  /// The constructor creates only the root array. Callers must close it with a matching End, or its
  /// length and the key table are never written. After that the stack is empty, so any further call
  /// makes Stack.Peek throw InvalidOperationException.
  /// </summary>
  internal class Bson64Writer : IStandardBSonValueAdders,
                                IStandardInternalBSonValueWriter,
                                IInternalBsonValueWriter<long>,
                                IInternalBsonValueWriter<int>,
                                IInternalBsonValueWriter<bool>,
                                IInternalBsonValueWriter<string>
  {
    public Bson64Writer(Stream writerStream)
    {
      if (writerStream == null)
      {
        throw new ArgumentNullException(nameof(writerStream));
      }

      // Seeking is required to go back and patch the length placeholders.
      if ((writerStream.CanSeek == false) || (writerStream.CanWrite == false))
      {
        throw new ArgumentOutOfRangeException(nameof(writerStream));
      }

      m_BaseStream = writerStream;
      // The root array's start is recorded as the stream length, so its length patch lines up only
      // when writing begins at the end of the stream.
      m_Stack.Push(new Bson64Array(this, m_BaseStream.Length));
    }

    private void WriteAll(byte[] data)
    {
      if (data == null)
      {
        throw new ArgumentNullException(nameof(data));
      }

      m_BaseStream.Write(data, 0, data.Length);
    }

    public void BeginObject()
    {
      m_Stack.Peek().BeginObject();
    }

    public void BeginArray()
    {
      m_Stack.Peek().BeginArray();
    }

    public void End()
    {
      m_Stack.Peek().End();
    }

    public void Null()
    {
      m_Stack.Peek().Null();
    }

    public void AddKey(string key)
    {
      m_Stack.Peek().AddKey(key);
    }

    public void AddKeyValue(string key, string value)
    {
      AddKey(key);
      AddValue(value);
    }

    public void AddKeyValue(string key, int value)
    {
      AddKey(key);
      AddValue(value);
    }

    public void AddKeyValue(string key, long value)
    {
      AddKey(key);
      AddValue(value);
    }

    /// <summary>
    /// A 64-bit signature: BSON has no unsigned 64-bit value, so its bits are written as the int64.
    /// </summary>
    public void AddKeyValue(string key, ulong value)
    {
      AddKey(key);
      AddValue(unchecked((long)value));
    }

    public void AddKeyValue(string key, bool value)
    {
      AddKey(key);
      AddValue(value);
    }

    public void AddValue(long value)
    {
      m_Stack.Peek().AddValue(value);
    }

    public void AddValue(int value)
    {
      m_Stack.Peek().AddValue(value);
    }

    public void AddValue(bool value)
    {
      m_Stack.Peek().AddValue(value);
    }

    public void AddValue(string value)
    {
      m_Stack.Peek().AddValue(value);
    }

    /// <summary>
    /// Pops the top frame and patches its length. Popping the root array also appends the key
    /// table.
    /// </summary>
    void IStandardInternalBSonValueWriter.FinishAndPop()
    {
      FinishCurrentStackItem();

      if (m_Stack.Count == 0)
      {
        WriteFinalKeyLookup();
      }
    }

    /// <summary>
    /// Writes 'K' with a placeholder, then every key as a string value in first-use order, so a
    /// key's index is its position in this table. The placeholder is then patched with the byte
    /// count of the strings, the same way FinishCurrentStackItem does it.
    /// </summary>
    private void WriteFinalKeyLookup()
    {
      ((IStandardInternalBSonValueWriter)this).WriteWithLength((byte)'K');
      long startPos = m_BaseStream.Position;
      foreach (var key in m_Keys)
      {
        ((IInternalBsonValueWriter<string>)this).WriteValue(key);
      }

      long length = m_BaseStream.Position - startPos;
      m_BaseStream.Seek(-length - sizeof(long), SeekOrigin.Current);
      WriteAll(BitConverter.GetBytes(length));
      m_BaseStream.Seek(length, SeekOrigin.Current);
    }

    private void FinishCurrentStackItem()
    {
      var top = m_Stack.Pop();
      top.EndPosition = m_BaseStream.Position;
      if (top.NeedsLengthCorrection)
      {
        // The length runs from just after the placeholder to the current position, closing bracket
        // included. Example: a root at 0 holds '[' and placeholder bytes 1 to 8, so StartPosition
        // is 9. One int takes bytes 9 to 13 and ']' takes byte 14, leaving position 15 and a
        // length of 6.
        long length = top.EndPosition - top.StartPosition;
        // Seeking back by the length plus eight lands on the placeholder (15 - 6 - 8 = 1). Writing
        // it leaves the position at StartPosition, and the forward seek returns to EndPosition.
        m_BaseStream.Seek(-length - sizeof(long), SeekOrigin.Current);
        WriteAll(BitConverter.GetBytes(length));
        m_BaseStream.Seek(length, SeekOrigin.Current);
      }
    }

    void IStandardInternalBSonValueWriter.Write(byte c)
    {
      WriteAll(new[] { c });
    }

    void IStandardInternalBSonValueWriter.WriteWithLength(byte c)
    {
      WriteAll(new[] { c });
      // These eight zero bytes reserve the length slot that is overwritten later.
      WriteAll(BitConverter.GetBytes((long)0));
    }

    void IStandardInternalBSonValueWriter.WriteNull()
    {
      ((IStandardInternalBSonValueWriter)this).Write((byte)'N');
    }

    void IStandardInternalBSonValueWriter.Push(Bson64Element newElement)
    {
      if (newElement == null)
      {
        throw new ArgumentNullException(nameof(newElement));
      }

      m_Stack.Push(newElement);
    }

    void IInternalBsonValueWriter<long>.WriteValue(long value)
    {
      WriteAll(new[] { (byte)'L' });
      WriteAll(BitConverter.GetBytes(value));
    }

    void IInternalBsonValueWriter<int>.WriteValue(int value)
    {
      WriteAll(new[] { (byte)'I' });
      WriteAll(BitConverter.GetBytes(value));
    }

    void IInternalBsonValueWriter<bool>.WriteValue(bool value)
    {
      WriteAll(new[] { (byte)'B' });
      // BitConverter writes in the platform's byte order, and a bool becomes a single byte.
      WriteAll(BitConverter.GetBytes(value));
    }

    void IInternalBsonValueWriter<string>.WriteValue(string value)
    {
      // A null string is written as the one-byte 'N' marker, not as an empty string.
      if (value == null)
      {
        ((IStandardInternalBSonValueWriter)this).WriteNull();
        return;
      }

      WriteAll(new[] { (byte)'S' });
      byte[] bytes = Encoding.UTF8.GetBytes(value);
      // The prefix is the UTF-8 byte count as a four-byte int, not the character count.
      WriteAll(BitConverter.GetBytes(bytes.Length));
      WriteAll(bytes);
    }

    void IStandardInternalBSonValueWriter.WriteKeyIndex(string key)
    {
      if (key == null)
      {
        throw new ArgumentNullException(nameof(key));
      }

      // Keys that differ only in case share one index, and the table keeps the first spelling
      // seen. For example, "Name" then "name" both write 0.
      if (!m_KeyIndex.TryGetValue(key, out int ofkey))
      {
        ofkey = m_Keys.Count;
        m_KeyIndex.Add(key, ofkey);    // NOFORMAT
        m_Keys.Add(key);               // NOFORMAT
      }

      WriteAll(BitConverter.GetBytes(ofkey));
    }

    long IStandardInternalBSonValueWriter.Position => m_BaseStream.Position;

    private readonly Stream m_BaseStream;
    private readonly Stack<Bson64Element> m_Stack = new Stack<Bson64Element>();
    private readonly Dictionary<string, int> m_KeyIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    private readonly List<string> m_Keys = new List<string>();
  }
}
