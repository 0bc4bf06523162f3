/*
 * A name-keyed store of attribute values: the AddValue overloads take integers, strings, flags,
 * bytes and arrays of some of them, and IsExist and the generic ReadValue look a value up by the
 * same name.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject
{
    /// <summary>
    /// The attributes an IPI export collects by name, and whether one is there.
    /// </summary>
    public interface IAttributes
    {
        void AddValue(string name, int value);

        void AddValue(string name, long value);

        void AddValue(string name, string value);

        void AddValue(string name, bool value);

        /// <summary>
        /// Separate byte, sbyte and uint overloads let the argument's static type choose which one
        /// is called.
        /// </summary>
        void AddValue(string name, byte value);

        void AddValue(string name, byte[] value);

        void AddValue(string name, int[] value);

        void AddValue(string name, uint value);

        void AddValue(string name, sbyte value);

        void AddValue(string name, sbyte[] value);

        void AddValue(string name, uint[] value);

        bool IsExist(string name);

        T ReadValue<T>(string name);
    }
}
