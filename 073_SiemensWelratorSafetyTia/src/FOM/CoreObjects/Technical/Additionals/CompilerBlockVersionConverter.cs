/*
 * Converts between the storage contract form of a compiler block version and the in-memory
 * CompilerBlockVersionStorage, copying the same seven strings in each direction. Storage to memory
 * goes through the instance's Accept with this converter as dispatcher, which leads to the
 * explicit Visit. Memory to storage builds a CompilerBlockVersionInformationStorage directly.
 */
using System;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class CompilerBlockVersionConverter : IStorageConverter<ICompilerBlockVersion, CompilerBlockVersionStorageBase>, ICompilerBlockVersionDispatcher<bool, ICompilerBlockVersion>
    {
        public ICompilerBlockVersion Convert(CompilerBlockVersionStorageBase instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // The true passed as dispatch data is not used by Visit.
            return instance.Accept(this, true);
        }

        public CompilerBlockVersionStorageBase Convert(ICompilerBlockVersion instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // The arguments are positional strings, so reordering them still compiles but changes
            // which value lands in each field.
            return new CompilerBlockVersionInformationStorage(
                instance.SafetyProductVersion,
                instance.Step7ProductVersion,
                instance.SafetySystemVersion,
                instance.TargetPlcFamily,
                instance.CompilerAssemblyVersion,
                instance.CompilerAssemblyName,
                instance.CompilerAssemblyDescription);
        }

        public ICompilerBlockVersion CreateNew()
        {
            // Every property of the new object starts as null.
            return new CompilerBlockVersionStorage();
        }

        ICompilerBlockVersion ICompilerBlockVersionDispatcher<bool, ICompilerBlockVersion>.Visit(CompilerBlockVersionInformationStorage instance, bool data)
        {
            // Copies by property name, so the result does not depend on argument order.
            return new CompilerBlockVersionStorage
            {
                CompilerAssemblyDescription = instance.CompilerAssemblyDescription,
                CompilerAssemblyName = instance.CompilerAssemblyName,
                CompilerAssemblyVersion = instance.CompilerAssemblyVersion,
                SafetyProductVersion = instance.SafetyProductVersion,
                SafetySystemVersion = instance.SafetySystemVersion,
                Step7ProductVersion = instance.Step7ProductVersion,
                TargetPlcFamily = instance.TargetPlcFamily,
            };
        }
    }
}
