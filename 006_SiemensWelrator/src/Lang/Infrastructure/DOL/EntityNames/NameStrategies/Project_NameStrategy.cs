using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Linq;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    /// <summary>
    /// Name strategy for the absolute base name of a block and namespace.
    /// </summary>
    /// <seealso cref="Siemens.Simatic.Lang.Infrastructure.DOL.EntityNames.NameStrategies.INameStrategy" />
    internal class Project_NameStrategy : INameStrategy
    {
        /// <summary>
        /// The IEC PLC object to build the name of.
        /// </summary>
        private readonly IIECPLObject m_Block;

        /// <summary>
        /// The DAC project used to query some block-relevant data from the community if needed.
        /// </summary>
        private readonly IDacProject m_DacProject;
        

        /// <summary>
        /// Initializes a new instance of the <see cref="Project_NameStrategy" /> class.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="dacProject">The DAC project.</param>
        /// <exception cref="ArgumentNullException">The constructor parameter <paramref name="block" /> is null.
        /// The constructor parameter <paramref name="dacProject" /> is null.</exception>
        public Project_NameStrategy(IIECPLObject block, IDacProject dacProject)
        {
            // Both arguments are required; the project is used to find the parent of data types.
            m_Block = block ?? throw new ArgumentNullException("block");
            m_DacProject = dacProject ?? throw new ArgumentNullException("dacProject");
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns>
        /// The name based on the given strategy.
        /// </returns>
        public MultiLanguageString GetName()
        {
            // Issue4117: UDTs and DBs with unit prefix
            if (m_Block.Blocktype == BlockClass.DataType)
            {
                // A data type whose parent is a data block is shown as "Parent.Child", for example
                // "DB1.MyType"; any other parent keeps the plain name.
                IIECPLObject parent = m_DacProject.GetParent(); // get parent (ultimative block, not nested cast)

                if (parent != null)
                {
                    if (parent.Blocktype == BlockClass.Data)
                    {
                        return parent.Name + "." + m_Block.Name;
                    }
                }
            }

            // Issue 4194: unit specific blocks
            if (IsBelongsToUnit())
            {
                // resolve namespace
                INamespaceEntity namespaceProvider = m_Block.GetService<INamespaceEntity>();

                // When the namespace service is missing, the code falls back to the plain block
                // name below.
                if (namespaceProvider != null)
                {
                    var ns = namespaceProvider.Namespace;

                    if (string.IsNullOrEmpty(ns))
                    {
                        // With an empty namespace only the entity name is shown, with an empty
                        // string instead of null.
                        return namespaceProvider.EntityName ?? "";
                    }

                    // Produces "Name [Namespace]", for example "Valve [Unit1.Ctrl]".
                    return namespaceProvider.EntityName + " [" + ns + "]";
                }
            }

            return m_Block.Name;
        }

        /// <summary>
        /// Determines whether the block is any other than the default-unit.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if it is a unit-specific block; otherwise, <c>false</c>.
        /// </returns>
        private bool IsBelongsToUnit()
        {
            // A block without a code element or unit counts as not belonging to a unit.
            IUnit unit = m_Block.UnitCodeElement?.Unit;

            return unit is object && !unit.IsDefaultUnit;
        }
    }
}
