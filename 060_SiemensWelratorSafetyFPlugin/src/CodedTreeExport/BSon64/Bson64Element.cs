/*
 * Abstract frame on Bson64Writer's stack. Each subclass decides which calls it allows and what
 * bytes they write. When the writer pops a frame, it reads StartPosition, sets EndPosition and
 * checks NeedsLengthCorrection.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.BSon64
{
  using System;

  internal abstract class Bson64Element : IStandardBSonValueAdders
  {
    protected Bson64Element(IStandardInternalBSonValueWriter writer, long startposition)
    {
      if (writer == null)
      {
        throw new ArgumentNullException(nameof(writer));
      }

      Writer = writer;
      m_StartPosition = startposition;
    }

    public abstract void AddValue(long value);
    public abstract void AddValue(int value);
    public abstract void AddValue(bool value);
    public abstract void AddValue(string value);

    public abstract void BeginObject();

    public abstract void BeginArray();

    public abstract void End();

    public abstract void Null();

    public abstract void AddKey(string key);

    public abstract bool NeedsLengthCorrection { get; }

    protected IStandardInternalBSonValueWriter Writer { get; }

    /// <summary>
    /// The position where content begins, past any header: the constructor argument plus Offset.
    /// </summary>
    public long StartPosition => m_StartPosition + Offset;

    public long EndPosition { get; set; }

    protected abstract long Offset { get; }

    readonly long m_StartPosition;
  }
}
