/*
 * Builds a multi-line text description of one ident for debugging. DumpSingleIdent first writes a
 * header with the runtime type name and display text. It then walks the class chain of the ident's
 * data object from the topmost base class down, printing the public properties each class
 * declares, and finally appends the text produced by DumpVisitor. All output goes into one
 * StringBuilder owned by a fresh dumper instance per call, so calls share no state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAL.PlainContainerD;
using Siemens.Welrator.Lang.IdentManager.DACPrivate;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;

using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Data;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

using Siemens.Welrator.PlcLanguages.SpecialCharacters;

using Siemens.Automation.Basics.DataConversion;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    /// <summary>
    /// Purpose: Collection of methods to dump ident data for debugging purposes
    /// </summary>
    internal sealed class IdentDataDumper
    {
        #region Construction and Destruction

        /// <summary>
        /// Starts with room for 64 * 1024 = 65536 characters; the builder grows past that if a dump
        /// is longer.
        /// </summary>
        public IdentDataDumper()
        {
            m_IdentData = new StringBuilder(64 * 1024);
        }

        #endregion

        #region Public interface
        
        public static string DumpSingleIdent(IIdentPrivate ident)
        {
            IdentDataDumper identDumper = new IdentDataDumper();

            // ident type
            identDumper.m_IdentData.AppendLine(ident.GetType().FullName + ", Display=" + ident.Display());
            identDumper.m_IdentData.AppendLine();

            // ident data (via reflection)
            identDumper.WriteByReflection(ident.IdentData, ident.IdentData.GetType());

            // specific interface implementations (via dump visitor)
            identDumper.WriteByInterface(ident);

            return identDumper.m_IdentData.ToString();
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Recurses before writing, so sections come out base first: for data of class C deriving
        /// from B, the B section precedes the C section, and object is never printed. A null data
        /// object writes nothing at all.
        /// </summary>
        private void WriteByReflection(TempIdentData data, Type currentType)
        {
            if (data == null)
            {
                return;
            }

            Type baseType = currentType.BaseType;
            if (baseType != null && baseType != typeof(object))
            {
                WriteByReflection(data, baseType);
            }

            m_IdentData.AppendLine("   ===   " + currentType.Name + "   ===   ");
            WriteByReflection_OnlyThisType(data, currentType);
            m_IdentData.AppendLine();
        }

        private void WriteByReflection_OnlyThisType(TempIdentData data, Type type)
        {
            foreach (PropertyInfo pi in GetDataProperties(type))
            {
                // Reads each property through its public getter on the data object, and
                // Dump.Object_StringEmptyForNull turns the value into text.
                string value = Dump.Object_StringEmptyForNull(pi.GetGetMethod().Invoke(data, null));
                m_IdentData.AppendLine("\t" + pi.Name + " =  " + value);
            }
        }

        private static IEnumerable<PropertyInfo> GetDataProperties(Type T)
        {
            // DeclaredOnly keeps each property in the section of the class that declares it,
            // because the recursion already visits every base class separately.
            return T.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Where(PropertyIsDataProperty).Where(pi => !IsBlacklisted(pi));
        }

        private static bool IsBlacklisted(PropertyInfo pi)
        {
            if (pi.Name == "DBRefId")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Besides CoreObject and StorageId, this drops properties whose type TempIdentData can be
        /// assigned to. That means TempIdentData itself or one of its base types or interfaces, so
        /// a property typed object is skipped too.
        /// </summary>
        private static bool PropertyIsDataProperty(PropertyInfo pi)
        {
            if (pi.Name == "CoreObject")
            {
                return false;
            }
            if (pi.Name == "StorageId")
            {
                return false;
            }

            return !pi.PropertyType.IsAssignableFrom(typeof(TempIdentData));
        }

        /// <summary>
        /// Separates the reflection sections from the visitor output with two empty lines and a
        /// heading.
        /// </summary>
        private void WriteByInterface(IIdentPrivate ident)
        {
            m_IdentData.AppendLine();
            m_IdentData.AppendLine();
            m_IdentData.AppendLine("Interface specific content");

            m_IdentData.Append(DumpVisitor.IdentToString(ident));
        }

        #endregion        
        #region Data members

        private readonly StringBuilder m_IdentData;
        #endregion
    }
}
