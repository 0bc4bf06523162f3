/*
 * Keeps a named dictionary of settings in a project blob object, stored as Base64 text of
 * binary-serialized data. Open finds an existing blob by name through the manager host and wraps
 * it, while Create starts without a blob. The dictionary is deserialized lazily on first access,
 * and the indexer, Remove and Modified track changes. On the project saving or serializing events,
 * which each instance subscribes to in its constructor, the handler creates the blob if needed and
 * writes the dictionary back only when modified.
 */
namespace Siemens.Welrator.Hmi.Utah.Framework
{
	using System;
	using System.Collections;
    using System.IO;
	using System.Text;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
	using Siemens.Welrator.Hmi.Utah.Common.Services;
	using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

	public class Settings
	{
		private string name;
		private IContext context;
		/// <summary>
		/// Null for settings made with Create until the first save event creates the blob.
		/// </summary>
		private IHmiBlob blob;
		private IDictionary dictionary;
		private bool modified;
		
		public static Settings Create(string name, IContext context)
		{
			return new Settings(name, context);
		}

		/// <summary>
		/// Returns null when the context, manager host, blob data access or a blob with that name
		/// is missing; otherwise wraps the first object returned.
		/// </summary>
		public static Settings Open(string name, IContext context)
		{
			Settings settings = null;

			if (null != context)
			{
				IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
				if (null != managerHost)
				{
					IHmiObjectManagerDataAccess dataAccess =
						managerHost[TypeResolver.Resolve(".Common.Base.HmiBlob", null)]
						as IHmiObjectManagerDataAccess;
					if (null != dataAccess)
					{
						MemberSelector selector = new MemberSelector(new NameFilter(name), null);

						IList values = DAHelper.LoadObjects(dataAccess, selector, 1, true);

						if (null != values && 0 < values.Count)
						{
							IHmiBlob blob = values[0] as IHmiBlob;
							if (null != blob)
							{
								settings = new Settings(blob);
							}
						}
					}
				}
			}

			return settings;
		}

		/// <summary>
		/// The setter compares with != on object, which is reference equality, so assigning an
		/// equal but separately boxed value still marks the settings modified.
		/// </summary>
		public object this[string name]
		{
			get { return Dictionary[name]; }
			set
			{
				IDictionary dictionary = Dictionary;
				if (dictionary[name] != value)
				{
					dictionary[name] = value;
					modified = true;
				}
			}
		}
        /// <summary>
        /// A missing or empty blob gives an empty dictionary without marking changes. Otherwise the
        /// blob text is decoded and deserialized. If the result is not an IDictionary, an empty
        /// Hashtable replaces it and modified is set, so the next save overwrites the blob.
        /// </summary>
        public IDictionary Dictionary
		{
			get
			{
				if (null == dictionary)
				{
					if (null != blob && null != blob.Blob && String.Empty != blob.Blob)
					{
						MemoryStream stream = null;
						// Out-of-memory and stack-overflow exceptions are rethrown; any other
						// failure to decode Base64 is logged and the fallback below runs.
						try
						{
							byte[] bytes = System.Convert.FromBase64String(blob.Blob);
							stream = new MemoryStream(bytes, 0, bytes.Length, true, true);
						}
						catch (System.OutOfMemoryException)
						{
							throw;
						}
						catch (System.StackOverflowException)
						{
							throw;
						}
						catch (Exception argument)
						{
							ErrorService.AddMessageToLogFile(this, argument);

							// Fallback: each character of the blob text becomes one byte via
							// Convert.ToByte, and the stream is rewound so the formatter reads
							// from the start.
							stream = new MemoryStream();

							StringBuilder bytes = new StringBuilder(blob.Blob);

							for (int i = 0; i < bytes.Length; ++i)
							{
								stream.WriteByte(System.Convert.ToByte(bytes[i]));
							}
							stream.Position = 0;
						}

						object deserialized = null;
						// A deserialization failure is logged and leaves deserialized null, which
						// the next step replaces with an empty dictionary.
						try
						{
							deserialized = UtahBinaryFormatter.Deserialize(stream);
						}
						catch (System.OutOfMemoryException)
						{
							throw;
						}
						catch (System.StackOverflowException)
						{
							throw;
						}
						catch (Exception argument)
						{
                            ErrorService.AddMessageToLogFile(this, argument);
                        }

						dictionary = deserialized as IDictionary;
						if (null == dictionary)
						{
							dictionary = new Hashtable();
							modified = true;
						}
					}
					else
					{
						dictionary = new Hashtable();
					}
				}
				return dictionary;
			}
		}

		public bool Modified
		{
			get { return modified; }
			set { modified = value; }
		}

		public void Remove(string name)
		{
			IDictionary dictionary = Dictionary;
			if (null != dictionary)
			{
				if (dictionary.Contains(name))
				{
					dictionary.Remove(name);
					modified = true;
				}
			}
		}

        public bool Contains(string key)
        {
            return Dictionary.Contains(key);
        }

		/// <summary>
		/// Both save events go to the same handler; the event manager is fetched from the context
		/// here, so the context must supply an IEventManager.
		/// </summary>
		private Settings(string name, IContext context)
		{
			this.name = name;
			this.context = context;
			blob = null;
			dictionary = null;
			modified = false;

			EventManager["ProjectSaving"].Targets += new HmiObjectEventHandler(HandleProjectSavingEvent);
			EventManager["ProjectSerializing"].Targets += new HmiObjectEventHandler(HandleProjectSavingEvent);
		}

		/// <summary>
		/// Name and context come from the blob itself.
		/// </summary>
		private Settings(IHmiBlob blob) : this(blob.Name, blob.Context)
		{
			this.blob = blob;
		}

		private IManagerHost ManagerHost
		{
			get { return context.GetService(typeof(IManagerHost)) as IManagerHost; }
		}

		private IEventManager EventManager
		{
			get { return context.GetService(typeof(IEventManager)) as IEventManager; }
		}

		/// <summary>
		/// If no blob exists yet, one is created under the settings name. The dictionary is
		/// serialized into it only when modified, and modified is not cleared afterwards, so every
		/// later save writes it again.
		/// </summary>
		public void HandleProjectSavingEvent(object sender, HmiObjectEventArgs args)
		{
			if (null == blob)
			{
				IHmiObjects blobs = 
					this.ManagerHost[TypeResolver.Resolve(".Common.Base.HmiBlob", null)];

				if (null != blobs)
				{
					blob = blobs.CreateHmiObject(HmiObjectHandle.Empty, name) as IHmiBlob;
				}
			}
			if (modified)
			{
				if (null != blob)
				{
					blob.Blob = System.Convert.ToBase64String(
						UtahBinaryFormatter.Serialize(
						dictionary, SerializationContext.CLR, CompressionLevel.Default));
				}
			}
		}
	}
}
