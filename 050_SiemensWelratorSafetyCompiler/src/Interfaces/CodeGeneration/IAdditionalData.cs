/*
 * Declares a cloneable data holder that is read, written and tested by generic type argument, and
 * can be cleared.
 */
using System;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration
{
    internal interface IAdditionalData: ICloneable
    {
        bool HasData<T>();

        T GetData<T>();

        void SetData<T>(T value);

        void Clear();
    }
}
