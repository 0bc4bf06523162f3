/*
 * Identity converter for storages whose stored class and exposed type are the same: Convert
 * returns its argument unchanged, and CreateNew calls the factory given to the constructor, which
 * must not be null.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation {
  internal class DefaultStorageConverter<TType> : IStorageConverter<TType, TType> {
    private readonly Func<TType> m_CreateNewFunc;

    public DefaultStorageConverter(Func<TType> createNewFunc) {
      if (createNewFunc == null) {
        throw new ArgumentNullException("createNewFunc");
      }
      m_CreateNewFunc = createNewFunc;
    }

    public TType Convert(TType instance) {
      return instance;
    }

    public TType CreateNew() {
      return m_CreateNewFunc();
    }
  }
}
