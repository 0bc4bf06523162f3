/*
 * Writes text dumps of a block into a temp folder: a listing of its interface and its generated
 * macro code. The interface listing is built recursively. Each member starts a line with its
 * indentation and name. A multi member is followed by its children, indented two more spaces. Any
 * other member is resolved and shows its value, absolute offset, user-visibility flag and type
 * name. Both file names join the CPU name and the block name, with characters invalid in file
 * names replaced by underscores.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
	internal static class BlockExportProcessor
	{
		private static void AppendInterface(IDataMemberResolver dataMemberResolver, StringBuilder builder, IEnumerable<IInterfaceMember> datamembers, string parentString)
		{
			foreach (var member in datamembers)
			{
				builder.Append(parentString);
				builder.Append(member.Name);
				// Example: a multi member S with one child x gives "S" on one line, then "  x =
				// value - offset:visible:type" on the next.
				if (member.AreYouA(DataMemberContext.Multi))
				{
					builder.AppendLine();
					AppendInterface(dataMemberResolver, builder, member.Children, parentString + "  ");
				}
				else
				{
					// Only non-multi members are resolved; multi members print their name alone.
					var fmember = dataMemberResolver.ResolveDataMember(member);
					builder.Append(" = ");
					builder.Append(fmember.Value);
					builder.Append(" - ");
					builder.Append(fmember.AbsoluteOffset);
					builder.Append(":");
					builder.Append(fmember.IsUserVisible);
					builder.Append(":");
					builder.Append(fmember.TypeName);
					builder.AppendLine();
				}
			}
		}

		public static void StoreInteraceToTemp(IDataMemberResolver dataMemberResolver, IOfflineBlockBase block, string tempFolder, IEnumerable<IInterfaceMember> interfaceMembers)
		{
			var stringBuilder = new StringBuilder();
			AppendInterface(dataMemberResolver, stringBuilder, interfaceMembers, string.Empty);

			// An existing dump is truncated before writing, so none of its old bytes stay at
			// the end of the file.
			using (var textWriter = new StreamWriter(new FileInfo(Path.Combine(tempFolder, (block.Cpu.Name + "." + GetIoName(block.Name) + ".itf"))).Open(FileMode.Create, FileAccess.Write, FileShare.None)))
			{
				textWriter.Write(stringBuilder.ToString());
			}
		}

		public static void StoreCodeBlockToTemp(IFBlock block, string tempFolder, string macroCode)
		{
			// The file name is the CPU name, the cleaned block name and ".brivobex". The same
			// truncation rule applies as for the interface dump.
			using (var textWriter = new StreamWriter(new FileInfo(Path.Combine(tempFolder, (block.FCpu.Name + "." + GetIoName(block.Name) + ".brivobex"))).Open(FileMode.Create, FileAccess.Write, FileShare.None)))
			{
				textWriter.Write(macroCode);
			}
		}

		private static string GetIoName(string blockName)
		{
			// Example: a block named "Motor/1" becomes "Motor_1", because '/' is in the invalid
			// set.
			foreach (var invalidChar in Path.GetInvalidFileNameChars())
			{
				blockName = blockName.Replace(invalidChar, '_');
			}

			return blockName;
		}
	}
}
