/*
 * Describes a device that holds a program as an IFObject. It carries type and family data, two
 * identifier strings, entry points to its program block, user data type and project common
 * folders, and its CPU model.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents a device that holds a program.
    /// </summary>
    public interface IProgrammableDevice : IFObject
    {
        ITypeInformation TypeInformation { get; }

        string TargetFamily { get; }

        string ObjectId { get; }

        string UniqueId { get; }

        IProgramFolder ProgamBlockFolder { get; }

        IUserDataTypeFolder UserDataTypeFolder { get; }

        IProjectCommonFolder ProjectCommonFolder { get; }

        IFCpuModel CpuModel { get; }
    }
}
