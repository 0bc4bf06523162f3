/*
 * Describes a user data type of the F-program with its type interface, compile interface,
 * underlying IUserDataType, folder and type library connection. It also looks up linked tags,
 * associated F-communications and the target CPU.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents a user data type.
    /// </summary>
    public interface IUdt : IFObject, IHasUnspecificCpu
    {
        bool UsedInFProgram { get; }

        ITypeInterface TypeInterface { get; }

        string AccessPath { get; }

        IUdtCompileInterface UdtCompileInterface { get; }

        IUserDataType TypeBlock { get; }

        bool IsFCommunicationCompliant { get; }

        IEnumerable<IFCommunication> AssociatedFCommunications { get; }

        string UdtName { get; }

        /// <summary>
        /// UdtName is read-only, so this setter method is the only way this interface offers to
        /// change the entity name.
        /// </summary>
        void SetEntityName(string entityName);

        IFolder Folder { get; }

        ITypeLibraryConnection TypeLibraryConnection { get; }

        bool IsInSystemLibrary { get; }

        IEnumerable<ITag> GetLinkedTags();

        bool TryGetTarget(out IFCpu fCpu);

        /// <summary>
        /// Returns a bool and hands out a member structural view with offsets through the out
        /// parameter.
        /// </summary>
        bool TryCreateMemberStructuralViewWithOffsets(out IMemberStructuralView memberStructuralView);
    }
}
