/*
 * Reads and writes project option entries as JSON with Json.NET, writing a type name for every
 * object and resolving those names only against a fixed list of known types. The stream passed in
 * is used only to find a file name, and the JSON text is then read from or written to that file
 * directly. Deserialize rebuilds each entry with an ObjectIdContext parsed from the stored context
 * string and a value that is either a bool or a nested JSON document; Serialize does the reverse
 * by replacing each context with its Id string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Siemens.Automation.Compression;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
	internal class ProjectOptionJsonSerializer : IProjectOptionSerializer
	{
		/// <summary>
		/// One settings object is shared by the whole-list read, the per-value reads and Serialize,
		/// so all of them resolve types through the same binder.
		/// </summary>
		private JsonSerializerSettings SerializerSettings { get; }

		private readonly KnownTypesBinder m_KnownTypesBinder = new KnownTypesBinder();
		
		public ProjectOptionJsonSerializer()
		{
			// The known types must be in place before any serialization call, because the binder
			// resolves every type name against this list.
			m_KnownTypesBinder.KnownTypes = FillKnownTypesList();

			// TypeNameHandling.All writes a $type for every object, and the binder maps these
			// names back; PreserveReferencesHandling.Objects writes $id markers so an object
			// referenced twice is stored once.
			SerializerSettings = new JsonSerializerSettings()
			{
				PreserveReferencesHandling = PreserveReferencesHandling.Objects,
				SerializationBinder = m_KnownTypesBinder,
				TypeNameHandling = TypeNameHandling.All
			};
		}

		public IEnumerable<ProjectOptionEntry> Deserialize(Stream serializationStream)
		{
			var options = new List<ProjectOptionEntry>();
			var optionsJsonChars = string.Empty;
			// If the stream is not backed by a file, the name is empty, File.Exists returns false
			// and an empty list is returned.
			var optionsJsonFullFileName = GetOptionsJsonFullFileName(serializationStream);

			if (!File.Exists(optionsJsonFullFileName))
			{
				return options;
			}

			// Up to three read attempts, with a 500 ms pause after each IOException. If all three
			// fail, optionsJsonChars stays empty and the check below returns an empty list after
			// about 1.5 s of waiting.
			for (var i = 1; i <= 3; i++)
			{
				try
				{
					optionsJsonChars = File.ReadAllText(optionsJsonFullFileName);
				}
				catch (IOException)
				{
					Thread.Sleep(500);
					continue;
				}

				break;
			}

			if (string.IsNullOrEmpty(optionsJsonChars))
			{
				return options;
			}
			
			IEnumerable<ProjectOptionEntry> optionsFromJson;
			try
			{
				// Malformed JSON discards the whole file rather than returning partial results.
				optionsFromJson = JsonConvert.DeserializeObject<IEnumerable<ProjectOptionEntry>>(optionsJsonChars, SerializerSettings);
			}
			catch (JsonException)
			{
				return options;
			}

			if (optionsFromJson == null)
			{
				return options;
			}
			
			// preparing options with correct context type
			foreach (var option in optionsFromJson)
			{
				ObjectIdContext objectIdContext;
				// The context was written as a string, so it is parsed back into an ObjectId;
				// entries whose context does not parse are skipped.
				var contextString = (option.Context).ToString();
				try
				{
					var context = ObjectId.Parse(contextString);
					objectIdContext = new ObjectIdContext(context);
				}
				catch (FormatException)
				{
					//unsupported format id, continue
					continue;
				}

				var valueString = (option.Value).ToString();

				// the type of the value has to be explicitly defined to read the correct data from options persistence
				if (bool.TryParse(valueString, out bool boolValue))
				{
					var newOption = new ProjectOptionEntry(option.Key, objectIdContext, boolValue);
					options.Add(newOption);
				}
				else
				{
					try
					{
						var deserializedValue = JsonConvert.DeserializeObject(valueString, SerializerSettings);
						var newOption = new ProjectOptionEntry(option.Key, objectIdContext, deserializedValue);
						options.Add(newOption);
					}
					catch (Exception ex) when (ex is JsonException || ex is ArgumentNullException)
					{
						continue;
					}
				}
			}

			return options;
		}

		public void Serialize(Stream serializationStream, IEnumerable<ProjectOptionEntry> entries)
		{
			var serializationList = new List<ProjectOptionEntry>();
			var optionsJsonFullFileName = GetOptionsJsonFullFileName(serializationStream);

			foreach (var entry in entries)
			{
				// Each entry's context must be an ObjectIdContext, because only its Id string is
				// written.
				var context = entry.Context as ObjectIdContext;
				var serializbleContext = context.Id;
				var contextString = serializbleContext.ToString();
				//create an entry with a string context to serialize
				var serializableEntry = new ProjectOptionEntry(entry.Key, contextString, entry.Value);
				serializationList.Add(serializableEntry);
			}

			var serializedOptions = JsonConvert.SerializeObject(serializationList, SerializerSettings);

			// The same three-attempt retry as reading; if every attempt fails with an IOException,
			// the options are not written and no exception reaches the caller.
			for (var i = 1; i <= 3; i++)
			{
				try
				{
					File.WriteAllText(optionsJsonFullFileName, serializedOptions);
				}
				catch (IOException)
				{
					Thread.Sleep(500);
					continue;
				}

				break;
			}
		}

		/// <summary>
		/// Always lists the entry list type, the entry type, the storage type and string[], then
		/// adds the runtime type of each embedded sample that deserializes. A sample whose type
		/// cannot be resolved is skipped, so the list can be shorter.
		/// </summary>
		private List<Type> FillKnownTypesList()
		{
			var knownTypes = new List<Type>();
			try
			{
				//Predefine all types as empty types (only containing default values) or with default values
				IEnumerable<ProjectOptionEntry> optionEntryEnumerator = new List<ProjectOptionEntry>();
				knownTypes.Add(optionEntryEnumerator.GetType());
				knownTypes.Add(typeof(ProjectOptionEntry));
				knownTypes.Add(typeof(ProjectOptionStorage));
				knownTypes.Add(typeof(string[]));
				
				var settings = new JsonSerializerSettings()
				{
					PreserveReferencesHandling = PreserveReferencesHandling.Objects,
					TypeNameHandling = TypeNameHandling.All
				};

				string sessionDataUndoSample =
					"{\r\n  \"$id\": \"2\",\r\n" +
					"  \"$type\": \"Siemens.Simatic.PlcLanguages.BRIVOBEXEditor.BRIVOBEXControl.BRIVOBEXLanguageControl+SessionDataUndo, Siemens.Simatic.Lang.BRIVOBEXEditor\",\r\n" +
					"  \"XY\": \"4, 15\"\r\n}";
				TryAddKnownType(knownTypes, sessionDataUndoSample, settings);

				string sessionStateSample =
					"{\r\n  \"$id\": \"9\",\r\n" +
					"  \"$type\": \"Siemens.Simatic.PlcLanguages.BlockEditorFrame.Editor.Logic.SessionState, Siemens.Simatic.Lang.BlockEditorFrame\",\r\n" +
					"  \"NetworkStates\": {\r\n    \"$id\": \"10\",\r\n" +
					"    \"$type\": \"System.Collections.Generic.Dictionary`2[[System.Int32, mscorlib],[Siemens.Simatic.PlcLanguages.BlockEditorFrame.Editor.Logic.NetworkState, Siemens.Simatic.Lang.BlockEditorFrame]], mscorlib\",\r\n" +
					"    \"3\": 5\r\n  },\r\n" +
					"  \"FocusedComponent\": 1,\r\n" +
					"  \"ComponentUndoState\": null\r\n}";
				TryAddKnownType(knownTypes, sessionStateSample, settings);

				string flGViewSessionState =
					"{\"$id\":\"3\",\"$type\":\"Siemens.Simatic.PlcLanguages.FLGraphicEditor.View.FLGViewSessionState, Siemens.Simatic.Lang.FLGraphicEditor\",\"SelectedElements\": "+
					"{\"$type\":\"System.String[], mscorlib\",\"$values\":[\"<?xml version=\\\"1.0\\\" encoding=\\\"utf-16\\\"?><Operand UId=\\\"30\\\" RefId=\\\"17\\\" OwnerUId=\\\"22\\\" ParaNum=\\\"3\\\" Formalname=\\\"\\\" />\"]},\"RelevantSettings\":null}";
				TryAddKnownType(knownTypes, flGViewSessionState, settings);

				string networkStates =
					"{\"$id\":\"2\",\"$type\":\"System.Collections.Generic.Dictionary`2[[System.Int32, mscorlib],[Siemens.Simatic.PlcLanguages.BlockEditorFrame.Editor.Logic.NetworkState, Siemens.Simatic.Lang.BlockEditorFrame]], mscorlib\",\"2\":5}";
				TryAddKnownType(knownTypes, networkStates, settings);

				string sessionStateSTX =
					"{\"$id\":\"3\",\"$type\":\"Siemens.Simatic.PlcLanguages.StatementTextEditor.View.STXView+STXSessionState, Siemens.Simatic.Lang.StatementTextEditor\",\"CurrentLocationX\":13,\"CurrentLocationY\":2,\"SelectionStartX\":-1,\"SelectionStartY\":-1}";
				TryAddKnownType(knownTypes, sessionStateSTX, settings);
				
				return knownTypes;
			}
			catch (JsonSerializationException)
			{
				return knownTypes;
			}
		}

		private static void TryAddKnownType(List<Type> knownTypes, string sample, JsonSerializerSettings settings)
		{
			try
			{
				// These settings have no binder, so the sample's $type is resolved by Json.NET's
				// default type lookup.
				var sampleObj = JsonConvert.DeserializeObject(sample, settings);
				knownTypes.Add(sampleObj.GetType());
			}
			catch (JsonSerializationException)
			{
			}
		}

		public class KnownTypesBinder : ISerializationBinder
		{
			public IList<Type> KnownTypes { get; set; }

			public Type BindToType(string assemblyName, string typeName)
			{
				// Matches by short type name only and ignores the assembly name. The result is
				// null when no known type matches, and SingleOrDefault throws when two known types
				// share a name.
				return KnownTypes.SingleOrDefault(t => t.Name == typeName);
			}

			public void BindToName(Type serializedType, out string assemblyName, out string typeName)
			{
				assemblyName = null;
				// Only the short name is written and no assembly, which is exactly what BindToType
				// matches on.
				typeName = serializedType.Name;
			}
		}

		/// <summary>
		/// Returns the file name of a FileStream, or of the FileStream under a ZlibDeflateStream;
		/// any other stream, or an IOException, gives an empty string.
		/// </summary>
		private string GetOptionsJsonFullFileName(Stream serializationStream)
		{
			try
			{
				using var fileStream = serializationStream as FileStream;
				if (!(string.IsNullOrEmpty(fileStream?.Name)))
				{
					return fileStream.Name;
				}

				using var zlibStream = serializationStream as ZlibDeflateStream;
				var entryFileStream = (zlibStream?.BaseStream as FileStream);
				return entryFileStream?.Name ?? string.Empty;
			}
			catch (IOException)
			{
				return string.Empty;
			}
		}
	}
}
