/*
 * Edits one tag, obtained through ITagService.GetTagModifier; the type can be set by ISplSwType or
 * by name, and only SetName returns a bool.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Tag
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    public interface ITagModifier
    {
        void SetAddress(string address);

        void SetComment(string comment);

        void SetHmiAccessible(bool accessible);

        void SetHmiReadOnly(bool readOnly);

        void SetHmiVisible(bool visible);

        void SetIsRetain(bool isRetain);

        bool SetName(string name);

        void SetType(ISplSwType type);

        void SetType(string typeName);
    }
}
