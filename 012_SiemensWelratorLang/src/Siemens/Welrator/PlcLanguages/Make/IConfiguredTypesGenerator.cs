using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DataModel.PlcDataTypes;
using Siemens.Welrator.PlcLanguages.DataModel.PropertyPages.KnowHowProtect;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Make
{
    /// <summary>
    /// Builds binaries for configured types of a program, a data type or a protected type.
    /// </summary>
    public interface IConfiguredTypesGenerator
    {
        /// <summary>
        /// Return true if Configured types can be build otherwise false.
        /// </summary>
        /// <param name="dataSource">dataSource can be of type <see cref="IProgram"/>, <see cref="VelvoTroDataType"/>
        /// or <see cref="IKHType"/></param>
        /// <returns>true if conf. types can be build, otherwise false</returns>
        bool CanBuildConfiguredTypes(IIECPLObject dataSource);

        /// <summary>
        /// Builds the configured types for a given object (program or UDT)
        /// </summary>
        /// <param name="dataSource">An VELVOTRO program or VELVOTRO UDT </param>
        /// <param name="binaries">The binaries of the configured types</param>
        /// <returns>True, if all configured types could have been built, else false</returns>
        bool BuildConfiguredTypes(IIECPLObject dataSource, out List<byte[]> binaries);
    }
}
