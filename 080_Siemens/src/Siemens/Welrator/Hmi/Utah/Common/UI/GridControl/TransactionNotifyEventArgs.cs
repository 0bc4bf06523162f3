namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

using DataBinding;

/// <summary>
/// The transaction id
/// </summary>
public struct TransactionId {

  /// <summary>
  /// Empty identifier.
  /// </summary>
  public static readonly TransactionId Empty = new TransactionId(null, -1);

  /// <summary>
  /// Empty is a null originator with count -1; the parameterless TransactionNotifyEventArgs
  /// constructor builds the same value.
  /// </summary>
  private object originator;

  private int count;

  /// <summary>
  /// The originator of the last transaction.
  /// </summary>
  public object Originator => originator;

  /// <summary>
  /// The counter of the last transaction.
  /// </summary>
  public int Count => count;

  /// <summary>
  /// Constructs a new instance of TransactionId.
  /// </summary>
  public TransactionId(object originator, int count) {
    this.originator = originator;
    this.count = count;
  }
}

/// <summary>
/// The event args for a transaction.
/// </summary>
[Serializable]
public class TransactionNotifyEventArgs {

  /// <summary>
  /// Every member has a public setter, so a handler can change the data that later handlers see.
  /// </summary>
  TransactionId transactionId = TransactionId.Empty;

  TransactionFrame transactionFrame;

  TransactionTask transactionTask;

  Selection dataModificationDescription;

  MatrixChangeEventArgs matrixChangeDescription;

  /// <summary>
  /// The transcation id 
  /// </summary>
  public TransactionId TransactionId { get => transactionId; set => transactionId = value; }

  /// <summary>
  /// The transaction frame for the last transaction.
  /// </summary>
  public TransactionFrame TransactionFrame { get => transactionFrame; set => transactionFrame = value; }

  /// <summary>
  /// The transaction task for the last transaction.
  /// </summary>
  public TransactionTask TransactionTask { get => transactionTask; set => transactionTask = value; }

  /// <summary>
  /// The data modification description.
  /// </summary>
  public Selection DataModificationDescription { get => dataModificationDescription; set => dataModificationDescription = value; }

  /// <summary>
  /// The matrix change event description.
  /// </summary>
  public MatrixChangeEventArgs MatrixChangeDescription { get => matrixChangeDescription; set => matrixChangeDescription = value; }

  /// <summary>
  /// Constructs a new instance of TransactionNotifyEventArgs.
  /// </summary>
  public TransactionNotifyEventArgs(TransactionId transactionId, TransactionFrame transactionFrame, TransactionTask transactionTask, Selection dataModificationDescription, MatrixChangeEventArgs matrixChangeDescription) {
    this.transactionId = transactionId;
    this.transactionFrame = transactionFrame;
    this.transactionTask = transactionTask;
    this.dataModificationDescription = dataModificationDescription;
    this.matrixChangeDescription = matrixChangeDescription;
  }

  /// <summary>
  /// Constructs a new instance of TransactionNotifyEventArgs
  /// </summary>
  public TransactionNotifyEventArgs() :
    this(new TransactionId(null, -1), TransactionFrame.None, TransactionTask.None, null, null) {
  }
}
