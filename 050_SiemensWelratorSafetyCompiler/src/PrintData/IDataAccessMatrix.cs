using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.PrintData
{
    /// <summary>
    /// Provides the access to a collection of cross reference bitaccesses resolved upon idents.
    /// Only failsafe alarms will be included to the matrix using its underlying implementation.
    /// No other identents will be listed.
    /// </summary>
    /// <remarks>
    /// The module entry is encapsulated within the datasets. You can ask, if the matrix contains a dataset with this module.
    /// Works also in reverse order. 
    /// </remarks>
    internal class DataAccessDataset : IDataAccessDataset
    {
        /// <summary>
        /// Both names default to empty strings, so a null ident gives a dataset with empty names
        /// rather than null ones.
        /// </summary>
        internal DataAccessDataset(IFRuntimegroup fRtg, int network, IIdent ident, IFBlock fBlock)
        {
            Runtimegroup = fRtg;
            Network = network;
            AbsolutName = string.Empty;
            SymbolicName = string.Empty;
            FBlock = fBlock;
            if (ident != null)
            {
                SymbolicName = ident.Display();
                var opIdent = ident as ISimaticStorage;
                if(opIdent!=null)
                {
                    // AbsolutName is set only for storage idents. Other idents keep an empty
                    // absolute name.
                    AbsolutName = opIdent.AbsDispString;
                    // for non constant reads we remove the leading % -> it represents the FC name -> only valid for non constants...
                    if(ident is ISimpleAccess) AbsolutName = RemoveLeadingSign(AbsolutName);
                }
            }
        }

        /// <summary>
        /// Gets the alarm name as symbol string.
        /// </summary>
        public string SymbolicName { get; }

        /// <summary>
        /// Returns the alarm as absolute string.
        /// </summary>
        public string AbsolutName { get; }

        /// <summary>
        /// Gets the runtime group.
        /// </summary>
        public IFRuntimegroup Runtimegroup { get; }

        /// <summary>
        /// Gets the network nr. of the entry.
        /// </summary>
        public int Network { get; }

        /// <summary>
        /// Returns the block of the dataset, if AOF can localize it.
        /// Otherwise null.
        /// Please use HasFBlock to check, if a non null element contains also valid data.
        /// </summary>
        public IFBlock FBlock { get; }

        /// <summary>
        /// Returns true if FBlock contains valid data.
        /// </summary>
        public bool HasFBlock
        {
            get
            {
                // A non-null block can still be invalid, so both checks are needed before FBlock
                // is used.
                return FBlock != null && FBlock.IsValid;
            }
        }

        /// <summary>
        /// Returns a string representation of the object, for debugging and display only.
        /// </summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("SymbolicName=");
            builder.Append(this.SymbolicName);
            builder.AppendLine();

            builder.Append("AbsolutName=");
            builder.Append(this.AbsolutName);
            builder.AppendLine();

            builder.Append("Runtimegroup=");
            builder.Append(this.Runtimegroup);
            builder.AppendLine();

            builder.Append("Network=");
            builder.Append(this.Network);
            builder.AppendLine();

            return builder.ToString();
        }

        private string RemoveLeadingSign(string absoluteAddress)
        {
            // remove the leading %
            if (!string.IsNullOrEmpty(absoluteAddress) && absoluteAddress[0] == '%')
            {
                absoluteAddress = absoluteAddress.Substring(1);
            }
            return absoluteAddress;
        }
    }

    /// <summary>
    /// Provides the access to a collection of cross reference bitaccesses resolved upon idents.
    /// Only failsafe alarms will be included to the matrix using its underlying implementation.
    /// No other identents will be listed.
    /// </summary>
    /// <remarks>
    /// The module entry is encapsulated within the datasets. You can ask, if the matrix contains a dataset with this module.
    /// Works also in reverse order. 
    /// </remarks>
    public class DataAccessMatrix : IDataAccessMatrix
    {
        private readonly List<IDataAccessDataset> m_DataAccesses;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public DataAccessMatrix()
        {
            m_DataAccesses = new List<IDataAccessDataset>();
        }

        /// <summary>
        /// Adds a new module with its datasets.
        /// </summary>
        /// <param name="dataAccessDataset">The dataset that belongs to an alarm message.</param>
        public void AddDataAccess(IDataAccessDataset dataAccessDataset)
        {
            // DataAccessDataset does not override Equals, so this check drops only the very same
            // instance. Two separate datasets with equal values are both kept.
            if (!m_DataAccesses.Contains(dataAccessDataset))
            {
                m_DataAccesses.Add(dataAccessDataset);
            }
        }

        /// <summary>
        /// Gets all alarm datasets.
        /// </summary>
        public List<IDataAccessDataset> DataAccesses
        {
            get
            {
                // The internal list itself is returned, so callers can change it directly and skip
                // the duplicate check.
                return m_DataAccesses;
            }
        }

        /// <summary>
        /// Returns a string representation of the object, for debugging and display only.
        /// </summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            for (int index = 0; index < m_DataAccesses.Count; ++index)
            {
                builder.AppendLine(m_DataAccesses[index].ToString());
            }

            return builder.ToString();
        }
    }
}
