namespace RALBENEX.Siemens.Welrator.Safety.Model
{
    using System.Diagnostics.CodeAnalysis;
    using System.CodeDom.Compiler;
    using global::Siemens.Automation.ObjectFrame;
    using global::Siemens.Automation.ObjectFrame.Meta;
    using global::Siemens.Automation.ObjectFrame.Private;
    using global::Siemens.Welrator.Safety.Model;
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ICompileStorageFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new ICompileStorageImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFBlockClassicPrintDataFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFBlockClassicPrintDataImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFBlockFingerprintFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFBlockFingerprintImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFBlockInfoFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFBlockInfoImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFBlockInfoExtensionFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFBlockInfoExtensionImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFBlockKnowlegdeFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFBlockKnowlegdeImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFChannelInfoFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFChannelInfoImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFCommunicationCoverInformationFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFCommunicationCoverInformationImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFCommunicationDataFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFCommunicationDataImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFCoverInformationFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFCoverInformationImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFIODataStructureFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFIODataStructureImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFKeyFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFKeyImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFModuleInfoFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFModuleInfoImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFSignatureFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFSignatureImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFailsafeCompilationInfoFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFailsafeCompilationInfoImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFailsafeInfoFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFailsafeInfoImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFailsafeMigrationInfoFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFailsafeMigrationInfoImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFailsafeProgramSettingsFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFailsafeProgramSettingsImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IFailsafeVersionFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IFailsafeVersionImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IGlobalFIOStatusBlockInfoFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IGlobalFIOStatusBlockInfoImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ILibraryBlockInfoFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new ILibraryBlockInfoImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IRuntimegroupCommunicationInfoFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IRuntimegroupCommunicationInfoImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IRuntimegroupInfoFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IRuntimegroupInfoImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISafetyOverOpcUaConsumerDataFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new ISafetyOverOpcUaConsumerDataImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISafetyOverOpcUaProviderDataFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new ISafetyOverOpcUaProviderDataImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IUaSafetyConsumerSpecificDataFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IUaSafetyConsumerSpecificDataImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IUaSafetyConsumerUaDataFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IUaSafetyConsumerUaDataImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IUaSafetyProviderSpecificDataFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IUaSafetyProviderSpecificDataImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class IUaSafetyProviderUaDataFactory: IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new IUaSafetyProviderUaDataImplementation(obj);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ArrayOfCompilerSelectorElementsFactory: IArrayFactory
    {
        public CoreArray CreateArray()
        {
            return new ArrayOfCompilerSelectorElements();
        }
        
        public CoreArrayBuffer CreateArrayBuffer()
        {
            return new ArrayOfCompilerSelectorElementsBuffer();
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ArrayOfFCalleeParameterPrintDataElementsFactory: IArrayFactory
    {
        public CoreArray CreateArray()
        {
            return new ArrayOfFCalleeParameterPrintDataElements();
        }
        
        public CoreArrayBuffer CreateArrayBuffer()
        {
            return new ArrayOfFCalleeParameterPrintDataElementsBuffer();
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ArrayOfFailsafeVersionsFactory: IArrayFactory
    {
        public CoreArray CreateArray()
        {
            return new ArrayOfFailsafeVersions();
        }
        
        public CoreArrayBuffer CreateArrayBuffer()
        {
            return new ArrayOfFailsafeVersionsBuffer();
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ArrayOfKeysFactory: IArrayFactory
    {
        public CoreArray CreateArray()
        {
            return new ArrayOfKeys();
        }
        
        public CoreArrayBuffer CreateArrayBuffer()
        {
            return new ArrayOfKeysBuffer();
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ArrayOfUnsignedBytesFactory: IArrayFactory
    {
        public CoreArray CreateArray()
        {
            return new ArrayOfUnsignedBytes();
        }
        
        public CoreArrayBuffer CreateArrayBuffer()
        {
            return new ArrayOfUnsignedBytesBuffer();
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class CompilerSelectorElementFactory: IStructureFactory
    {
        public object CreateStructure()
        {
            return default(CompilerSelectorElement);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class FCalleeParameterPrintDataElementFactory: IStructureFactory
    {
        public object CreateStructure()
        {
            return default(FCalleeParameterPrintDataElement);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class FKeyStructureFactory: IStructureFactory
    {
        public object CreateStructure()
        {
            return default(FKeyStructure);
        }
    }
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class FailsafeVersionElementFactory: IStructureFactory
    {
        public object CreateStructure()
        {
            return default(FailsafeVersionElement);
        }
    }
}
