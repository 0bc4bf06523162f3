/*
 * Object frame for Bson64Writer. It writes '{' with a length placeholder and accepts only keys and
 * End, so every value or nested container must follow a key.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.BSon64
{
  using System;

  internal class Bson64Object : Bson64Element
  {
    public Bson64Object(IStandardInternalBSonValueWriter writer, long startposition)
      : base(writer, startposition)
    {
      writer.WriteWithLength((byte)'{');
    }

    public override void Null()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// The index is written first, then the key frame waits on the stack for the value.
    /// </summary>
    public override void AddKey(string key)
    {
      Writer.WriteKeyIndex(key);
      Writer.Push(new Bson64Key(Writer, Writer.Position));
    }

    public override void AddValue(string value)
    {
      throw new NotSupportedException();
    }

    public override void AddValue(bool value)
    {
      throw new NotSupportedException();
    }

    public override void AddValue(int value)
    {
      throw new NotSupportedException();
    }

    public override void AddValue(long value)
    {
      throw new NotSupportedException();
    }

    public override void BeginArray()
    {
      throw new NotSupportedException();
    }

    public override void BeginObject()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// This must come after the last key's value, because a pending key frame would still be on top
    /// and would reject End.
    /// </summary>
    public override void End()
    {
      Writer.Write((byte)'}');
      Writer.FinishAndPop();
    }

    public override bool NeedsLengthCorrection => true;
    protected override long Offset => 9;
  }
}
