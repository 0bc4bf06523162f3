using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Public; a value of 0 reads as Undefined.
    /// </summary>
    public enum ValueDatabaseType
    {
        Undefined,
        Plain,
        CodedLibConstant,
        PreCoded,
        Coded,
        // The names the data member init elements use: pre-coded target system code, coded library constant.
        Targetsystemcode = PreCoded,
        Codedlibconstant = CodedLibConstant,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CodedConstantLibrary = 5,
        Constant = 6,
        Current = 7,
        DIntType = 8,
        DataMember = 9,
        FSafeActual = 10,
        INITIAL = 11,
        InitialValueDatabase = 12,
        MODULATED = 13,
    }

    internal interface IValueDatabase
    {
        bool HasValues { get; }
        /// <summary>
        /// Returns the instance for one value type T.
        /// </summary>
        IValueDatabaseInstance<T> GetTypeInstance<T>();
    }

    internal interface IValueDatabaseInstance
    {
        IValueDatabase Database { get; }
        bool HasValues { get;}
    }

    internal interface IValueDatabaseInstance<T> : IValueDatabaseInstance
    {
        /// <summary>
        /// The out valueType reports which kind of source supplied the value.
        /// </summary>
        bool TryGetValue(ICompileInterfaceMember dataMember, out T plainValue, out ValueDatabaseType valueType);
        void SetValue(ICompileInterfaceMember dataMember, T value, ValueDatabaseType valueType);
        /// <summary>
        /// Default values are set through a separate call from SetValue.
        /// </summary>
        void SetDefaultValue(ICompileInterfaceMember dataMember, T value, ValueDatabaseType valueType);
        IEnumerable<KeyValuePair<ICompileInterfaceMember, T>> Values { get; }
    }
}
