/*
 * Base for data block init protectors that handle only one evtalinble type T. Protect validates
 * both arguments and checks that the evtalinble has a data block. It then calls OnProtect only
 * when the argument is a T and NeedsProtection allows it; an argument of any other type is ignored
 * without error.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal abstract class DataBlockInitProtectorBase<T> : IDataBlockInitProtector where T:class,IBlockEvtalinble
    {
        #region Implementation of interface IDataBlockInitProtector

        /// <inheritdoc/>
        public void Protect(IBlockEvtalinble dataBlockEvtalinble, ICodedTree codedTree)
        {
            if (dataBlockEvtalinble == null)
            {
                throw new ArgumentNullException(nameof(dataBlockEvtalinble));
            }
            if(codedTree == null)
            {
                throw new ArgumentNullException(nameof(codedTree));
            }
            // Checked before the type test, so an evtalinble without a data block throws even when
            // it is not a T.
            if (!dataBlockEvtalinble.HasDataBlock)
            {
                throw new ArgumentException("dataBlockEvtalinble has no data block!");
            }
            var evtalinble = dataBlockEvtalinble as T;
            if (evtalinble != null && NeedsProtection(evtalinble))
            {
                OnProtect(evtalinble, codedTree);
            }
        }

        #endregion

        #region Methods

        protected abstract void OnProtect(T dataBlockEvtalinble, ICodedTree codedTree);

        /// <summary>
        /// Defaults to true; subclasses override it to skip some blocks of type T.
        /// </summary>
        protected virtual bool NeedsProtection(T dataBlockEvtalinble)
        {
            return true;
        }

        #endregion
    }
}
