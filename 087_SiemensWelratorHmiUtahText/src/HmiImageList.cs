using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing.Imaging;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A graphical is a collection of images with indexes from 0 - ListLastIndex <br/>
	/// </summary>
	/// <remarks>
	/// If value == index of an entry of the list then entry indexed Image gets shown.<br/>
	/// SymbolLibraryMember: There are several ways to make it up. Both are based on the existing 
	/// sml representation with string values.
	/// <list type="number">
	///		<item>
	///		The stringValue contains a minimum of 3 entries split up by "\n".
	///		<list type="bullet">
	///			<item>start=referenced ImageList in the symbol library</item>
	///			<item>stop=last image to be inside the range</item>
	///			<item>count=how often is this range group to repeat</item>
	///		</list>
	///		<br/>
	///		</item>
	///		<item>
	///		An <seealso cref="HmiImage"/> within the list
	///		</item>
	/// </list>
	/// </remarks>
	public class HmiImageList : HmiTextImageList
	{
		#region Properties

		/// <summary>
		/// Maximum number of Hmi Objects to be created of this type from the user.
		/// Is provided as static value so it is not available via default Properties.
		/// </summary>
		[NotScan]
		public static long MaxNrOfInstances
		{
			get
			{
				// long.MaxValue puts no practical limit on how many image lists a user can create.
				return long.MaxValue;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// This only forwards to the base copy, so an image list copies no properties of its own
		/// beyond those of the base list.
		/// </summary>
		protected override void DoCopyProperties(IHmiObject source, IDictionary initData)
		{
			//copy all properties
			base.DoCopyProperties(source, initData);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance of <see cref="HmiImageList"/>. <para>
		/// Useful for creating new HMI Objects in
		/// <see cref="Siemens.Welrator.Hmi.Utah.Database.DbAccess.CreateHmiObject(HmiObjectDescriptor)"/></para>
		/// </summary>
		/// <remarks>
		/// In case of the creation of referencable object you need to create a 
		/// simple Reference to it yourself or you can get one using
		/// <see cref="HmiObjectHandle.Create(Guid)"/> with the default <see cref="Guid"/> for
		/// it.
		/// </remarks>
		public HmiImageList()
		{
			// Every new image list starts as a 1-bit image list; a different list type has to be
			// set after construction.
			this.listType = ListType.Image1Bit;
		}

		#endregion

	}
}
