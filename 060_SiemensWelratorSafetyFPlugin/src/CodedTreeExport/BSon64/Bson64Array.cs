/*
 * Array frame for Bson64Writer. On creation it writes '[' with a length placeholder. It writes
 * each value as a tagged item in place and pushes nested arrays and objects. On End it writes ']'
 * and pops itself, so the writer patches its length.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.BSon64
{
  using System;

  internal class Bson64Array : Bson64Element
  {
    public Bson64Array(IStandardInternalBSonValueWriter writer, long startposition)
      : base(writer, startposition)
    {
      writer.WriteWithLength((byte)'[');
    }

    public override void Null()
    {
      Writer.WriteNull();
    }

    /// <summary>
    /// Arrays hold values only, so keys are rejected.
    /// </summary>
    public override void AddKey(string key)
    {
      throw new NotSupportedException();
    }

    public override void AddValue(string value)
    {
      ((IInternalBsonValueWriter<string>)Writer).WriteValue(value);
    }

    public override void AddValue(bool value)
    {
      ((IInternalBsonValueWriter<bool>)Writer).WriteValue(value);
    }

    public override void AddValue(int value)
    {
      ((IInternalBsonValueWriter<int>)Writer).WriteValue(value);
    }

    public override void AddValue(long value)
    {
      ((IInternalBsonValueWriter<long>)Writer).WriteValue(value);
    }

    public override void BeginArray()
    {
      Writer.Push(new Bson64Array(Writer, Writer.Position));
    }

    public override void BeginObject()
    {
      Writer.Push(new Bson64Object(Writer, Writer.Position));
    }

    public override void End()
    {
      Writer.Write((byte)']');
      Writer.FinishAndPop();
    }

    public override bool NeedsLengthCorrection => true;
    /// <summary>
    /// Content starts nine bytes in: one tag byte plus the eight-byte length slot.
    /// </summary>
    protected override long Offset => 9;
  }
}
