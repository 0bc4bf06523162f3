using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
	///<summary>
	/// Options used when exporting members from a block to aldedor.
	/// </summary>
	/// <remarks>See <see cref="Siemens.Automation.Features.AldeDorExporter.AddConfiguration"/></remarks>
	[PublicUse]
	public sealed class AldeDorExportOptions
	{
		///<summary>
		/// Ctor.
		///<param name="meo">MemberExportOption</param>
		///<param name="attributesToExport">Attributes to be exported.</param>
		///<param name="informativeAttributes">Attributes to be included as information.</param>
		///</summary>
		public AldeDorExportOptions(MemberExportOption meo, AttributeExportOption attributesToExport, AttributeExportOption informativeAttributes)
		{
			// The setters are private, so the options cannot change after construction and the
			// shared Default instance stays constant.
			Member = meo;
			AttributesToExport = attributesToExport;
			InformativeAttributes = informativeAttributes;
		}

		///<summary>
		/// Which members of a block shall be exported?
		///</summary>
		public MemberExportOption Member { get; private set; }

		///<summary>
		/// Which attributes shall be exported?
		/// <para>Attributes of communicatable members</para>
		/// <para>Attributes of type __SML_DeviceSettings</para>
		/// <para>Attributes of UDR's</para>
		///</summary>
		public AttributeExportOption AttributesToExport { get; private set; }

		///<summary>
		/// Which attributes shall be included as information nodes or comments?
		///</summary>
		public AttributeExportOption InformativeAttributes { get; private set; }

		///<summary>
		/// The default parameters used when called without parameters.
		///</summary>
		public static readonly AldeDorExportOptions Default = new AldeDorExportOptions(MemberExportOption.Default, AttributeExportOption.All, AttributeExportOption.None);
	}
}
