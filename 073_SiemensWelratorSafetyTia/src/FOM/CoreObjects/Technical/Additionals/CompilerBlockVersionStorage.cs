/*
 * A plain mutable holder for seven version and identity strings: product versions, safety system
 * version, target PLC family, and the compiler assembly's version, name and description. Each is
 * null until set; CompilerBlockVersionConverter creates and fills it, and also turns it back into
 * the storage contract form.
 */
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    public class CompilerBlockVersionStorage : ICompilerBlockVersion
    {
        public string SafetyProductVersion
        {
            get;
            set;
        }

        public string Step7ProductVersion
        {
            get;
            set;
        }

        public string SafetySystemVersion
        {
            get;
            set;
        }

        public string TargetPlcFamily
        {
            get;
            set;
        }

        public string CompilerAssemblyVersion
        {
            get;
            set;
        }

        public string CompilerAssemblyName
        {
            get;
            set;
        }

        public string CompilerAssemblyDescription
        {
            get;
            set;
        }
    }
}
