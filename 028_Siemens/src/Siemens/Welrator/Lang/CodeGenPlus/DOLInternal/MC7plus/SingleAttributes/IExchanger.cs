namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.SingleAttributes
{
    /// <summary>
    /// Takes single attributes of a block by id.
    /// </summary>
    public interface IExchanger
    {
        void AddBooleanAttribute(uint id);
        void AddIntAttribute(uint id, int value);
    }
}
