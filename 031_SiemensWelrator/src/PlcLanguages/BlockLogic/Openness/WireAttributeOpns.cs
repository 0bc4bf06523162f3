namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	using System;
	using System.Linq;
	using System.Xml;
	using Siemens.Automation.CommonServices;
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
	using Welrator.PlcLanguages.BlockLogic.LDIn;
	using Automation.Basics;

	/// <summary>
	/// Class for the Wire Attribute
	/// </summary>
	internal class WireAttributeOpns
	{		
		/// <summary>
		/// Gets or sets the UId tag.
		/// </summary>
		public int UId { get; set; }

		/// <summary>
		/// Imports this content from import file.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="parentUId">The identifier of the tag's parent.</param>
		/// <returns>WireAttributeOpns imported</returns>
		/// <exception cref="System.ArgumentNullException">Specified argument is null: " + xmlReader</exception>
		/// <exception cref="UserException">Openness_FeedBack_MissingMandatoryAttribute - parentUId
		/// </exception>
		public static WireAttributeOpns Import(XmlReader xmlReader, string parentUId)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}
				
			WireAttributeOpns wireAttributeOpns = new WireAttributeOpns();
			bool hasUIdAttr = false;
			int uid = 0;
			// The shared attribute reader reports whether a UId was present and what its value is.
			// A wire without a UId is rejected.
			GeneralAttributesOpns.Import(xmlReader, parentUId, ref hasUIdAttr, ref uid);

			if (!hasUIdAttr)
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", ((MultilingualText)"UId"), ((MultilingualText)"Wire"), ((MultilingualText)parentUId));
			}

			wireAttributeOpns.UId = uid;

            return wireAttributeOpns;
		}

		/// <summary>
		/// Creates the specified wire attribute opns.
		/// </summary>
		/// <param name="wireAttributeOpns">The wire attribute opns.</param>
		/// <param name="newWire">The exchange wire.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Specified argument is null: " + wireAttributeOpns
		/// or
		/// Specified argument is null: " + newWire
		/// </exception>
		internal static void Create(WireAttributeOpns wireAttributeOpns, IExchangeWireEOM newWire)
		{
			// Checks the arguments only. The UId is added to the wire by WireOpns.Create.
			if (wireAttributeOpns == null)
			{
				throw new ArgumentNullException("wireAttributeOpns");
			}

			if (newWire == null)
			{
				throw new ArgumentNullException("newWire");
			}
		}

		/// <summary>
		/// Exports the Wire Attributes.
		/// </summary>
		/// <param name="xmlWriter">The XML writer.</param>
		/// <param name="wireAttributeOpns">The wire attribute opns.</param>
		/// <exception cref="System.ArgumentNullException">Specified argument is null: " + xmlWriter</exception>
		public static void Export(XmlWriter xmlWriter, WireAttributeOpns wireAttributeOpns)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			if (wireAttributeOpns == null)
			{
				throw new ArgumentNullException("wireAttributeOpns");
			}

			xmlWriter.WriteAttributeString("UId", wireAttributeOpns.UId.ToString());
		}
	}
}
