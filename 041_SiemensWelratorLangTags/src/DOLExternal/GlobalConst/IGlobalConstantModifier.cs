/*
 * Edits one global constant from text values; only SetName returns a bool.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst
{
    public interface IGlobalConstantModifier
    {
        void SetComment(string comment);

        void SetDataType(string typeName);

        bool SetName(string name);

        void SetValue(string constValue);
    }
}
