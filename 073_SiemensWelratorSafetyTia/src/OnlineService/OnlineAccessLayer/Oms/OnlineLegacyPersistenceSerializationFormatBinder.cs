/*
 * Restricts and redirects type resolution while BinaryFormatter reads legacy data. BindToType
 * first maps four fixed old type names straight to their current types. For any other name,
 * GetChangedName rewrites the assembly and type names, and the type is looked up among the
 * assemblies already loaded in the AppDomain. Every resolved type, whether mapped or looked up,
 * must be in the whitelist built in the constructor, or a SecurityException is thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Tia.KnowHow;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks.Attributes;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    ///     Handles the renaming of the data types serialized by the legacy F-Plus driver implementation.
    /// </summary>
    internal class OnlineLegacyPersistenceSerializationFormatBinder : SerializationBinder
    {
        /// <summary>
        /// Holds the exact types that may be deserialized; generic lists are listed separately
        /// because a List&lt;T&gt; of a whitelisted T is a different Type.
        /// </summary>
        private readonly HashSet<Type> m_WhitelistType;
        /// <summary>
        /// These are full type names as written in old data; they are compared case-sensitively
        /// against the incoming name, so only an exact match is mapped.
        /// </summary>
        private const string OldFailsafeProgramInfo = "Siemens.Simatic.FPlus.FEngine.GlobalServices.OnlineService.Blocks.Attributes.FailsafeProgramInfo";
        private const string OldIoChannelDriverInfo = "Siemens.Simatic.FPlus.FEngine.GlobalServices.KnowHow.IoChannelDriverInfo";
        private const string OldAckOpInfo = "Siemens.Simatic.FPlus.FEngine.GlobalServices.KnowHow.AckOpInfo";
        private const string OldOperandRange = "Siemens.Simatic.PlcLanguages.Model.OperandRange";

        public OnlineLegacyPersistenceSerializationFormatBinder()
        {
            m_WhitelistType = new HashSet<Type>()
            {
                typeof(FailsafeProgramInfo),
                typeof(IIoChannelDriverInfo),
                typeof(List<IIoChannelDriverInfo>),
                typeof(SafetyModeBlockInfo),
                typeof(ISafetyModeBlockInfo),
                typeof(List<ISafetyModeBlockInfo>),
                typeof(BlockNumberAssignment),
                typeof(List<string>),
                typeof(List<int>),
                typeof(IoChannelDriverInfo),
                typeof(ProfisafeDataType),
                typeof(OperandRange)};
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (OldFailsafeProgramInfo.Equals(typeName, StringComparison.InvariantCulture))
            {
                return SecurityCheck(typeof(FailsafeProgramInfo));
            }
            if (OldIoChannelDriverInfo.Equals(typeName, StringComparison.InvariantCulture))
            {
                return SecurityCheck(typeof(IoChannelDriverInfo));
            }
            if (OldAckOpInfo.Equals(typeName, StringComparison.InvariantCulture))
            {
                return SecurityCheck(typeof(SafetyModeBlockInfo));
            }
            if (OldOperandRange.Equals(typeName, StringComparison.InvariantCulture))
            {
                return SecurityCheck(typeof(OperandRange));
            }

            var assembly = GetAssemblyByName(assemblyName);
            // For example, a name containing FPlus.FEngine and IAckOpInfo is looked up with Safety
            // and ISafetyModeBlockInfo instead. A name the assembly lacks yields null, which
            // SecurityCheck rejects.
            var typeToDeserialize = assembly.GetType(GetChangedName(typeName));

            return SecurityCheck(typeToDeserialize);
        }

        /// <summary>
        /// Any type outside the whitelist, including null, ends deserialization with a
        /// SecurityException that names the type.
        /// </summary>
        private Type SecurityCheck(Type typeToDeserialize)
        {
            if (!(m_WhitelistType.Contains(typeToDeserialize)))
            {
                throw new SecurityException(string.Format("Invalid Type: {0}.", typeToDeserialize));
            }
            return typeToDeserialize;
        }

        private Assembly GetAssemblyByName(string fullName)
        {
            // Only the simple name before the first comma is used: for "A.FPlus.FEngine.B,
            // Version=..., Culture=..." the lookup name becomes "A.Safety.B", so the stored
            // version and culture are ignored.
            var assemblyName = GetChangedName(fullName.Split(',')[0].Trim());
            // SingleOrDefault throws InvalidOperationException if two loaded assemblies share the
            // name; the assembly is never loaded from disk here.
            var assemblySet =
                AppDomain.CurrentDomain.GetAssemblies().SingleOrDefault(assembly => assembly.GetName().Name == assemblyName);
            if (assemblySet == null)
            {
                throw new FileNotFoundException("the assembly " + assemblyName + " was not found.");
            }

            return assemblySet;
        }

        /// <summary>
        /// Both replacements apply wherever the substrings occur, and the method serves for
        /// assembly names as well as type names.
        /// </summary>
        internal static string GetChangedName(string assemblyName)
        {
            return
                assemblyName.Replace("IAckOpInfo", "ISafetyModeBlockInfo")
                    .Replace("FPlus.FEngine", "Safety");
        }
    }
}
