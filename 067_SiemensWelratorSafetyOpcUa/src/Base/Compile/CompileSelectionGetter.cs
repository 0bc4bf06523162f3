using System.Collections.Generic;

using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    /// <summary>
    /// Maps the current compile selection onto the cases the OPC UA extensions handle; anything
    /// else is reported as unsupported.
    /// </summary>
    internal static class CompileSelectionGetter
    {
        /// <summary>
        /// Gets the compile selection type.
        /// </summary>
        /// <param name="fCompileData"></param>
        /// <param name="failsafeObjectFactory"></param>
        /// <returns>
        /// Returns the selection when a single object is selected.
        /// Returns <see cref="CompileSelection.Unsupported"/> if no object or multiple objects are selected.
        /// </returns>
        public static CompileSelection GetSelection(IFCompileData fCompileData, IFailsafeObjectFactory failsafeObjectFactory)
        {
            IList<Automation.ObjectFrame.ICoreObject> objectsToCompile = fCompileData.CompileData.SelectedObjectsToCompile;

            // Zero or several selected objects fall through to Unsupported, as does a single
            // object that is neither a program folder nor a CPU.
            if (objectsToCompile.Count == 1)
            {
                IFObject selectedObject = failsafeObjectFactory.Create<IFObject>(objectsToCompile[0]);

                if (selectedObject is IProgramFolder)
                {
                    return CompileSelection.ProgramBlocksFolder;
                }
                if (selectedObject is IUnspecificCpu)
                {
                    return CompileSelection.Cpu;
                }
            }

            return CompileSelection.Unsupported;
        }
    }
}
