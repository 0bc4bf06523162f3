using System;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Class <see cref="EquationOpns">to Equation Value.</see> 
    /// </summary>        

    public class EquationOpns
    {
        #region Properties

        public string Value { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Imports the object via the given <see cref="XmlReader" /> object.
        /// </summary>
        /// <param name="xmlReader">Source <see cref="XmlReader" /> object</param>
        /// <param name="parentUId">parent Equation UId</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static EquationOpns Import(System.Xml.XmlReader xmlReader, string parentUId)
        {
            #region Pre-Conditions

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            #endregion

            EquationOpns equationOpns = new EquationOpns();
            // Moves to the first child node and takes its Value; for an element with text this is
            // the text, for an empty element Value is empty and the reader sits on whatever
            // follows.
            xmlReader.Read();
            equationOpns.Value = xmlReader.Value;
            return equationOpns;
        }

        /// <summary>
        /// Exports the <see cref="EquationOpns" /> object via the given <see cref="XmlWriter" /> object.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="flags">Export flags</param>
        /// <param name="equationOpns">The equation opns.</param>
        /// <param name="language">The <see cref="ProgrammingLanguage" /> object.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void Export(System.Xml.XmlWriter xmlWriter, CompileUnitExportFlags flags, EquationOpns equationOpns, ProgrammingLanguage language = ProgrammingLanguage.STL)
        {
            #region Pre-Conditions

            if (equationOpns == null)
            {
                throw new ArgumentNullException("equationOpns");
            }
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            #endregion

            xmlWriter.WriteStartElement("Equation");
            // WriteValue with a null Value writes nothing and leaves an empty Equation element.
            xmlWriter.WriteValue(equationOpns.Value);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Fills the specified equation value.
        /// </summary>
        /// <param name="equationValue">The equation value.</param>
        /// <param name="valid">Whether the equation is valid.</param>
        public static EquationOpns Fill(string equationValue, bool valid)
        {
            EquationOpns equationOpns = new EquationOpns();

            equationOpns.Value = equationValue;

            return equationOpns;
        }
        #endregion
   

        /// <summary>
        /// Import logic method
        /// </summary>
        /// <param name="equationOpns">the equation Opns</param>
        /// <param name="newPart">The new part. </param>
        /// <exception cref="System.ArgumentNullException"></exception>
        internal static void Create(EquationOpns equationOpns, IExchangePartEOM newPart)
        {
            #region Pre-Conditions

            if (equationOpns == null)
            {
                throw new ArgumentNullException("equationOpns");
            }

            if (newPart == null)
            {
                throw new ArgumentNullException("newPart");
            }

            #endregion

            // The text is handed on unchecked; CheckOnOpnsImport is the place that rejects an
            // empty equation.
            newPart.AddEquation(equationOpns.Value);
        }
        

        /// <summary>
        /// Checks on openness import.
        /// </summary>
        /// <param name="equationOpns">equation opns</param>
        /// <param name="parentUId">parent equation UId</param>
        /// <exception cref="System.ArgumentNullException"></exception>        
        internal static void CheckOnOpnsImport(EquationOpns equationOpns, string parentUId)
        {
            #region Pre-Conditions
            if (equationOpns == null)
            {
                throw new ArgumentNullException("equationOpns");
            }


            // Null and empty equation text are both rejected, naming the parent UId in the
            // message.
            if (string.IsNullOrEmpty(equationOpns.Value))
            {
                
                  throw new UserException("FeedbackOpenness", "Opns_Fbk_MissingEquationValueUID", new MultilingualText[] { parentUId });
            }
            #endregion
        }
    }
}
