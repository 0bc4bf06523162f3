namespace Siemens.Welrator.Safety.Core.SignatureService.CrcSignature {
  using System;

  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.ServiceContainer;
  using Siemens.Welrator.Safety.Interface.SignatureService;

  /// <summary>
  /// Factory class to create the crc for the code and the data block
  /// </summary>
  internal class CrcCalculatorFactory : AbstractFactory, ICrcCalculatorFactory {
    #region Private Members
    /// <summary>
    /// One calculator of each kind is created on first use and then shared. They hold the current
    /// block in a field, so shared use is not reentrant.
    /// </summary>
    private FCodeBlockCrcCalculator m_CodeBlockCrcCalculator;
    private FDataBlockCrcCalculator m_DataBlockCrcCalculator;

    #endregion        
    
    /// <summary>
    /// Initializes a new instance of the <see cref="CrcCalculatorFactory"/> class.
    /// </summary>
    /// <param name="serviceContainer">The service container.</param>
    public CrcCalculatorFactory(IServiceContainer serviceContainer) 
      : base(serviceContainer) {
    }
  
    protected override void RegisterServices() {
      
    }

    /// <summary>
    /// The data block test comes first, so a block that is both kinds gets the data block
    /// calculator. Any other block type throws.
    /// </summary>
    public ISignatureCalculator CreateCrcCalculator(IFBlock block) {
      if(block is IFDataBlock) {
        if(m_DataBlockCrcCalculator == null) {
          m_DataBlockCrcCalculator = new FDataBlockCrcCalculator();
        }

        return m_DataBlockCrcCalculator;
      }

      if(block is IFCodeBlock) {
        if(m_CodeBlockCrcCalculator == null) {
          m_CodeBlockCrcCalculator = new FCodeBlockCrcCalculator();
        }

        return m_CodeBlockCrcCalculator;
      }
      
      throw new InvalidOperationException("block is of wrong type.");
    }
  }
}
