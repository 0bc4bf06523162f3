using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Transfer;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// What the motion link needs to talk with its host: messages to the output, ids as the host
	/// writes them, connection points of the host's COM objects, pictures and id lists.
	/// </summary>
	public static class IntegrationHelper
	{
		/// <summary>Puts the message out under the category (a MessageClass value).</summary>
		public static void AddMessage(object sender, int messageClass, MessageLevels level, string message)
		{
			ErrorService.AddMessage(sender, OutputChannels.Status, messageClass, level, message);
		}

		/// <summary>Puts the message of the transfer out under the category.</summary>
		public static void AddMessage(object sender, int messageClass, MessageSeverity severity, string message)
		{
			AddMessage(sender, messageClass, LevelOf(severity), message);
		}

		/// <summary>The id as the host writes it: in braces, upper case.</summary>
		public static string SimotionGuidString(Guid id)
		{
			return id.ToString("B").ToUpperInvariant();
		}

		/// <summary>Connects the sink to the connection point of the interface of the server; the cookie is the connection's.</summary>
		public static void DoAtlAdvise(object server, object sink, ref Guid interfaceId, ref uint cookie)
		{
			IConnectionPoint connectionPoint;
			((IConnectionPointContainer)server).FindConnectionPoint(ref interfaceId, out connectionPoint);
			int connection;
			connectionPoint.Advise(sink, out connection);
			cookie = (uint)connection;
		}

		public static void DoAtlUnAdvise(object server, ref Guid interfaceId, uint cookie)
		{
			IConnectionPoint connectionPoint;
			((IConnectionPointContainer)server).FindConnectionPoint(ref interfaceId, out connectionPoint);
			connectionPoint.Unadvise((int)cookie);
		}

		/// <summary>The ids packed in the bytes (16 bytes each).</summary>
		public static Guid[] ConvertToGuids(int count, byte[] buffer)
		{
			int available = Math.Min(count, buffer == null ? 0 : buffer.Length / 16);
			Guid[] ids = new Guid[Math.Max(0, available)];
			byte[] bytes = new byte[16];
			for (int i = 0; i < ids.Length; i++)
			{
				Array.Copy(buffer, i * 16, bytes, 0, 16);
				ids[i] = new Guid(bytes);
			}
			return ids;
		}

		/// <summary>The icon as an OLE picture.</summary>
		public static stdole.IPicture GetPicture(Icon icon)
		{
			return (stdole.IPicture)PictureConverter.ToPicture(icon.ToBitmap());
		}

		private static MessageLevels LevelOf(MessageSeverity severity)
		{
			switch (severity)
			{
				case MessageSeverity.Warning:
					return MessageLevels.Warning;
				case MessageSeverity.Information:
					return MessageLevels.Information;
				default:
					return MessageLevels.Error;
			}
		}

		/// <summary>The synchronizer's id of a host object, copied field by field from its host object description.</summary>
		public static Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Image.S7Id OEMConvertBasisEsOdToSynchronizerOd(MCOEMBasisESLib.S7OD od)
		{
			Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Image.S7Id id = new Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Image.S7Id();
			id.ObjType = od.ObjType;
			id.ObjID = od.ObjID;
			id.UnitType = od.UnitType;
			id.UnitID = od.UnitID;
			id.ProjID = od.ProjID;
			id.EnvID = od.EnvID;
			return id;
		}

		/// <summary>Gives the OLE picture of an image (through the host of ActiveX controls).</summary>
		private sealed class PictureConverter : AxHost
		{
			private PictureConverter()
				: base(Guid.Empty.ToString())
			{
			}

			public static object ToPicture(Image image)
			{
				return GetIPictureFromPicture(image);
			}
		}
	}
}
