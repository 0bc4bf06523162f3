/*
 * Pairs a coded interface member with an optional plain member. A separate default tuple carries
 * neither member and is the only one with IsDefault set. Callers check HasPlainDataMember before
 * reading PlainDataMember, which throws when no plain member was given.
 */
using System;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    internal class DataMemberTuple
    {
        private readonly ICompileInterfaceMember m_PlainDataMember;

        public ICompileInterfaceMember CodedDataMember { get; }
        public bool HasPlainDataMember => m_PlainDataMember != null;

        /// <summary>
        /// The only way to get a tuple with IsDefault true. Its members stay null.
        /// </summary>
        public static DataMemberTuple CreateDefaultTuple()
        {
            return new DataMemberTuple(true);
        }

        private DataMemberTuple(bool isDefault)
        {
            IsDefault = isDefault;
        }

        public bool IsDefault { get; }

        public ICompileInterfaceMember PlainDataMember
        {
            get
            {
                if (!HasPlainDataMember)
                {
                    // The message names the coded member so the missing pairing can be traced.
                    throw new InvalidOperationException("The coded data member " + $"'{CodedDataMember.Name}'" + " has no plain data member.");
                }
                return m_PlainDataMember;
            }
        }

        /// <summary>
        /// The coded member is mandatory. Omitting the plain member gives a tuple where
        /// HasPlainDataMember is false.
        /// </summary>
        public DataMemberTuple(ICompileInterfaceMember codedDataMember, ICompileInterfaceMember plainDataMember = null)
            : this(false)
        {
            if (codedDataMember == null)
            {
                throw new ArgumentNullException(nameof(codedDataMember));
            }
            CodedDataMember = codedDataMember;
            m_PlainDataMember = plainDataMember;
        }
    }
}
