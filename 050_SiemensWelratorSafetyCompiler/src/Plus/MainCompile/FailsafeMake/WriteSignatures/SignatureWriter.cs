/*
 * Writes signature values into the system info data block. Three CPU-level signatures go into
 * fixed-named members. Then, for each entry in the coded tree's system info storage, it writes a
 * folder's hash name, group name or recalculated signature, depending on the member's name. Every
 * write goes through WriteToSystemInfoDB. That method gets or creates the data block's evtalinble
 * in the coded tree and sets the value in its value database as the Current value.
 */
using System.Linq;
using System.Text.RegularExpressions;

using Siemens.Automation.Basics.Types.Checked;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.WriteSignatures
{
    internal class SignatureWriter : ISignatureWriter
    {
        #region Members

        private readonly IFSystemInfoDb m_SystemInfoDb;
        private readonly ICodedTree m_CodedTree;

        #endregion

        #region Constructors

        public SignatureWriter(IFSystemInfoDb systemInfoDb, ICodedTree codedTree)
        {
            this.m_SystemInfoDb = systemInfoDb;
            this.m_CodedTree = codedTree;
        }

        #endregion

        #region Methods

        public void WriteSignaturesToSystemInfoDb()
        {
            var fCpu = this.m_SystemInfoDb.FBlock.FCpu;

            this.WriteSignatureToSystemInfoDb("SoftwareSignature", fCpu.FunctionalSoftwareSignatureActual);
            this.WriteSignatureToSystemInfoDb("HardwareSignature", fCpu.FunctionalHardwareSignatureActual);
            this.WriteSignatureToSystemInfoDb("CommunicationaddressSignature", fCpu.CommunicationAddressSignature);

            this.WriteGroupSignatures();
        }

        private void WriteGroupSignatures()
        {
            // Each entry pairs a compile interface member with a folder. Entries whose member name
            // is not one of the three cases are ignored.
            foreach (var pair in this.m_CodedTree.SystemInfoDbStorage.Values)
            {
                switch (pair.Key.Name)
                {
                    case "HashName":
                        this.SetHashName(pair.Key, pair.Value);
                        break;
                    case "Name":
                        this.SetGroupName(pair.Key, pair.Value);
                        break;
                    case "Signature":
                        this.SetGroupSignature(pair.Key, pair.Value);
                        break;
                }
            }
        }


        private void WriteSignatureToSystemInfoDb(string memberName, uint signature)
        {
            // The member is matched by an exact FullName comparison. First throws
            // InvalidOperationException if the data block has no member with that name.
            var signatureMember = this.m_SystemInfoDb.DataBlock.CompileInterface.AllMembers.First(t => t.FullName == memberName);
            // The uint signature is widened to long and written through the long-typed value
            // instance.
            this.WriteToSystemInfoDB<long>(signatureMember, signature, ValueDatabaseType.Current);
        }

        private void SetHashName(Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember key, Interface.FOM.IFolder folder)
        {
            string saveFood = folder.GetSupplement<IFolderSignatureSupplement>().HashName;
            // The hash name is wrapped in single quotes so it is stored as a string literal.
            this.WriteToSystemInfoDB(key, "'" + saveFood + "'", ValueDatabaseType.Current);
        }

        private void SetGroupSignature(Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember signatureMember, Interface.FOM.IFolder folder)
        {
            IFSignatureValue<uint> signature = folder.GetSupplement<IFolderSignatureSupplement>().RecalculateFolderSignature();
            // A folder signature with no value is written as 0.
            long signatureValue = 0L;
            if (signature.HasValue)
            {
                signatureValue = signature.Value;
            }

            this.WriteToSystemInfoDB(signatureMember, signatureValue, ValueDatabaseType.Current);
        }

        private void SetGroupName(Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember nameMember, Interface.FOM.IFolder folder)
        {
            // Each character the class does not match is replaced by '#'. For example, the folder
            // name "Group 1.A" becomes "Group#1#A" before it is quoted.
            Regex regex = new Regex("[^a-zA-Z0-9-_]");
            var groupName = regex.Replace(folder.Name, "#");

            this.WriteToSystemInfoDB(nameMember, "'" + groupName + "'", ValueDatabaseType.Current);
        }

        private void WriteToSystemInfoDB<T>(Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember member, T value,
            ValueDatabaseType databaseType)
        {
            // Gets the existing evtalinble for the data block in the coded tree, or creates it,
            // before each write.
            var sidbBlockTree = this.m_CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(this.m_SystemInfoDb.DataBlock);
            // T selects the typed value instance: long for signatures, string for the quoted
            // names.
            var cpuSignatureBlockValue = sidbBlockTree.ValueDatabase.GetTypeInstance<T>();
            cpuSignatureBlockValue.SetValue(member, value, databaseType);
        }

        #endregion
    }
}
