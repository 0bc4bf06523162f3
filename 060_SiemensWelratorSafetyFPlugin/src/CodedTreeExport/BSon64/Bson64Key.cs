/*
 * Key frame that an object pushes after writing a key index. It accepts exactly one value and then
 * removes itself from the stack.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.BSon64
{
  using System;

  internal class Bson64Key : Bson64Element
  {
    public Bson64Key(IStandardInternalBSonValueWriter writer, long startposition)
      : base(writer, startposition)
    {
    }

    public override void Null()
    {
      Writer.WriteNull();
      Writer.FinishAndPop();
    }

    public override void AddKey(string key)
    {
      throw new NotSupportedException();
    }

    public override void AddValue(string value)
    {
      ((IInternalBsonValueWriter<string>)Writer).WriteValue(value);
      Writer.FinishAndPop();
    }

    public override void AddValue(bool value)
    {
      ((IInternalBsonValueWriter<bool>)Writer).WriteValue(value);
      Writer.FinishAndPop();
    }

    public override void AddValue(int value)
    {
      ((IInternalBsonValueWriter<int>)Writer).WriteValue(value);
      Writer.FinishAndPop();
    }

    public override void AddValue(long value)
    {
      ((IInternalBsonValueWriter<long>)Writer).WriteValue(value);
      Writer.FinishAndPop();
    }

    /// <summary>
    /// The key pops itself before pushing the container, so the new array sits directly on the
    /// object and the array's own End returns control there.
    /// </summary>
    public override void BeginArray()
    {
      Writer.FinishAndPop();
      Writer.Push(new Bson64Array(Writer, Writer.Position));
    }

    public override void BeginObject()
    {
      Writer.FinishAndPop();
      Writer.Push(new Bson64Object(Writer, Writer.Position));
    }

    /// <summary>
    /// A key cannot end its object before it has received a value.
    /// </summary>
    public override void End()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Keys have no header or length slot, so Offset is 0 and nothing is patched.
    /// </summary>
    public override bool NeedsLengthCorrection => false;

    protected override long Offset => 0;
  }
}
