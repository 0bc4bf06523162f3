/*
 * Serializes an object into an XML blob held on an F-block and reads it back, using a
 * DataContractSerializer typed to TClass and a converter that maps between TClass and TInterface.
 * Subclasses supply only Property, the blob slot on the block. Store, Remove and both load paths
 * first check that the instance is not disposed and the block is still valid; loads also require a
 * non-empty blob. Dispose drops the block reference, after which those calls throw
 * ObjectDisposedException.
 */
namespace Siemens.Welrator.Safety.Interface.Common.Implementation {
  using System;
  using System.Runtime.Serialization;
  using System.Threading.Tasks;
  using System.Xml;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Safety.Interface.FOM;

  internal abstract class DataContractStorageBase<TInterface, TClass> : IStorage<TInterface>, IDisposable {
    private readonly IStorageConverter<TInterface, TClass> m_Converter;

    private IFBlock m_FBlock;
    private bool m_Disposed;

    public IFBlock FBlock { get { return m_FBlock; } }

    protected DataContractStorageBase(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock) {
      m_Converter = converter;
      m_FBlock = fBlock;
    }

    public TInterface Load() {
      using (var reader = LoadPayload()) {
        // The converter maps the deserialized TClass to TInterface; the using closes the reader
        // whether or not deserialization throws.
        return m_Converter.Convert((TClass)CreateDataContractSerializer().ReadObject(reader));
      }
    }

    /// <summary>
    /// Deserialization starts at once on a thread-pool task, but conversion waits until Value is
    /// first read; validity and empty-blob errors are thrown here synchronously, while
    /// deserialization errors surface, wrapped in AggregateException, when Value is read.
    /// </summary>
    public Lazy<TInterface> LoadLazyInBackground() {
      var loadInBackgroundTask = CreateLoadInBackgroundTask();
      return new Lazy<TInterface>(() => m_Converter.Convert(loadInBackgroundTask.Result));
    }

    public void Store(TInterface obj) {
      CheckForValid();
      var xmlBlob = new CoreXmlBlob();
      using (var xmlWriter = xmlBlob.GetXmlWriter()) {
        CreateDataContractSerializer().WriteObject(xmlWriter, m_Converter.Convert(obj));
      }
      Property = xmlBlob;
    }

    public TInterface CreateNew() {
      return m_Converter.CreateNew();
    }

    public void Remove() {
      CheckForValid();
      Property = new CoreXmlBlob();
    }

    public bool Has {
      get {
        var property = Property;
        return (property != null) && property.Length > 0;
      }
    }

    public void Dispose() {
      if (m_Disposed == false) {
        m_Disposed = true;
        m_FBlock = null;
      }
    }

    private void CheckForValid() {
      CheckForDisposed();
      if (m_FBlock.IsValid == false) {
        throw new InvalidOperationException(string.Format("{0} is not valid anymore!", m_FBlock.Name));
      }
    }

    private DataContractSerializer CreateDataContractSerializer() {
      return new DataContractSerializer(typeof(TClass));
    }

    private Task<TClass> CreateLoadInBackgroundTask() {
      var xmlTextReader = LoadPayload();
      var task = new Task<TClass>(() => {
        using (xmlTextReader) {
          return (TClass)CreateDataContractSerializer().ReadObject(xmlTextReader);
        }
      });
      task.Start();
      return task;
    }

    private XmlTextReader LoadPayload() {
      CheckForValid();
      CoreXmlBlob blob = Property;
      XmlTextReader xmlTextReader = blob?.GetXmlReader();
      // Covers a null blob, a blob that yields no reader and a zero-length blob; any reader
      // already obtained is closed before throwing.
      if ((xmlTextReader == null) || (blob == null) || (blob.Length < 1)) {
        xmlTextReader?.Close();
        throw new PersistenceException(string.Format("No data stored for requested storage!"));
      }
      return xmlTextReader;
    }

    private void CheckForDisposed() {
      if (m_Disposed) {
        throw new ObjectDisposedException(GetType().FullName);
      }
    }

    public abstract CoreXmlBlob Property { get; set; }
  }
}
