using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FDriver
{
    /// <summary>
    /// IFDriverService is a private interface.<br/>
    /// Do not use the IFDriverService!<br/>
    /// Use instead the <see cref="Siemens.Welrator.Safety.Implementation.FDriver.F900DriverService"/>.
    /// </summary>
    internal interface IFDriverService
    {
        /// <summary>
        /// Adds the required <see cref="IFModule" />
        /// </summary>
        /// <param name="fCpu">F-CPU</param>
        /// <param name="periphery">The module of the F-Cpu <see cref="IFModule" /></param>
        void AddPeriphery(IFCpu fCpu, IFModule periphery);

        /// <summary>
        /// Removes the <see cref="IFModule" />
        /// </summary>
        /// <param name="fCpu">F-CPU</param>
        /// <param name="periphery">The module of the F-Cpu <see cref="IFModule" /></param>
        void RemovePeriphery(IFCpu fCpu, IFModule periphery);

        /// <summary>
        /// Exchanges the <see cref="IFModule" />, by exchanging the <see cref="IFProgram"/> and <see cref="IFModule"/>
        /// </summary>
        /// <param name="fCpu">F-CPU</param>
        /// <param name="newPeriphery">The module of the F-Cpu <see cref="IFModule" /></param>
        void ExchangePeriphery(IFCpu fCpu, IFModule newPeriphery);

        /// <summary>
        /// Update the F-Drivers on attribute change
        /// </summary>
        /// <param name="fCpu">F-CPU</param>
        /// <param name="periphery">The module of the F-Cpu <see cref="IFModule" /></param>
        /// <param name="attributeName">Name of the attribute</param>
        void UpdateAttribute(IFCpu fCpu, IFModule periphery, string attributeName);

        /// <summary>
        /// Repairs the instance data name of the F-PERIPHERY in the ODK <br/>
        /// This method is only used by the migration of V6/V7 projects.
        /// </summary>
        /// <param name="fCpu">F-CPU</param>
        /// <param name="periphery">The module of the F-Cpu <see cref="IFModule" /></param>
        void RepairPeripheryInstanceDataBlockName(IFCpu fCpu, IFModule periphery);

        /// <summary>
        /// Update the F-Drivers
        /// </summary>
        /// <param name="failsafeProgram">The failsafe program <see cref="IFProgram"/> of an <see cref="IFCpu" /></param>
        /// <param name="modules">A list of modules <see cref="IFModule" /></param>
        /// <param name="isSoftwareCompile">
        /// True if the compile is a software compile 
        /// false if the compile is a full compile.
        /// </param>
        /// <returns>
        /// A flag whether the update was successful or not
        /// </returns>
        bool Update(IFProgram failsafeProgram, IEnumerable<IFModule> modules, bool isSoftwareCompile);
    }

    /// <summary>
    /// Builds the default instance data block name for a module; the isShadow flag selects the name
    /// of the shadow instance data block.
    /// </summary>
    public interface IPeripheryBlockNameGenerator
    {
        /// <summary>
        /// Generates the default instance or shadow idb name based on a given module and shadow 
        /// </summary>
        /// <param name="module">Some module</param>
        /// <param name="isShadow">If the module is a shadow this should be true, else false</param>
        /// <returns></returns>
        string CreateDefaultIdbName(IFModule module, bool isShadow);
    }

}
