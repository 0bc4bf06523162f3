/*
 * Holds a fixed record of a maximum picture size together with a device type, a screen resolution,
 * a size-mode flag and a Guid for the item with that size. Values are set once, either by the
 * public constructor or when read back through the database serializer, and every property is
 * read-only. The private serialization constructor and GetObjectData use the same six key names,
 * so the two must be changed together.
 */
using System;
using System.Drawing;
using System.Text;

using System.Security;

using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Maximum picture size for a device type and screen resolution
	/// </summary>
	[UtahDatabaseSerializable]
	internal sealed class MaxSizeObject : IUtahSerializable
	{
		private string deviceType;
		private Size screenResolution;
		private bool isNewMaxSizeMode;
		/// <summary>
		/// The public constructor does not take this value, so it stays false for new instances and
		/// only gets a value when read back by the serialization constructor.
		/// </summary>
		private bool supportsMultipleBackColorsPerImage; 
		private Size maxSize;
		private Guid maxSizeItem;

		public MaxSizeObject(Size maxSize, string deviceType, Size screenResolution,
			Guid maxSizeItem, bool isNewMaxSizeMode)
		{
			this.maxSize = maxSize;
			this.deviceType = deviceType;
			this.screenResolution = screenResolution;
			this.maxSizeItem = maxSizeItem;
			this.isNewMaxSizeMode = isNewMaxSizeMode;
		}

		internal Size MaxSize
		{
			get
			{
				return this.maxSize;
			}
		}

		internal int MaxWidth
		{
			get
			{
				return this.maxSize.Width;
			}
		}

		internal int MaxHeight
		{
			get
			{
				return this.maxSize.Height;
			}
		}

		internal Size ScreenResolution
		{
			get
			{
				return this.screenResolution;
			}
		}

		internal string DeviceType
		{
			get
			{
				return this.deviceType;
			}
		}

		internal bool IsNewMaxSizeMode
		{
			get
			{
				return this.isNewMaxSizeMode;
			}
		}

		internal bool SupportsMultipleBackColorsPerImage
		{
			get
			{
				return this.supportsMultipleBackColorsPerImage;
			}
		}

		internal Guid MaxSizeItem
		{
			get
			{
				return this.maxSizeItem;
			}
		}

		#region Serialization
		/// <summary>
		/// The serializer calls this to rebuild an instance. Each key read here must match a key
		/// written in GetObjectData, or that field is not restored.
		/// </summary>
		private MaxSizeObject(UtahSerializationInfo info)
		{
			this.deviceType = info.GetString("deviceType");
			this.screenResolution = info.GetValue<Size>("screenResolution");
			this.isNewMaxSizeMode = info.GetBoolean("isNewMaxSizeMode");
			this.supportsMultipleBackColorsPerImage = info.GetBoolean("supportsMultipleBackColorsPerImage");
			this.maxSize = info.GetValue<Size>("maxSize");
			this.maxSizeItem = info.GetValue<Guid>("maxSizeItem");
		}

		void IUtahSerializable.GetObjectData(UtahSerializationInfo info)
		{
			info.AddValue("deviceType", this.deviceType);
			info.AddValue<Size>("screenResolution", ref this.screenResolution);
			info.AddValue("isNewMaxSizeMode", this.isNewMaxSizeMode);
			info.AddValue("supportsMultipleBackColorsPerImage", this.supportsMultipleBackColorsPerImage);
			info.AddValue<Size>("maxSize", ref this.maxSize);
			info.AddValue<Guid>("maxSizeItem", ref this.maxSizeItem);
		}
		#endregion
	}
}
