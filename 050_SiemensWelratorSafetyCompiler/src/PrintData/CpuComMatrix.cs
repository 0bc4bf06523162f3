using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Safety.Compiler.PrintData
{
    /// <summary>
    /// Used to split the results given to the method CompilePrintData.GetFailsafeCpuComData() for each network in every FB and FC, where a call from/to ET200 stands.
    /// A dataset always represents one network.
    /// </summary>
    public class CpuComDataset
    {
        /// <summary>
        /// The three keys together identify one network. AddComData on the matrix matches on all
        /// three before it appends to a dataset.
        /// </summary>
        public CpuComDataset(string typeKey, string callingBlockName, string networkNumber)
        {
            this.TypeKey = typeKey;
            this.PrimaryKey = callingBlockName;
            this.SecondaryKey = networkNumber;
            this.ListComData = new List<CpuComData>(4);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("TypeKey=" + TypeKey + ";CallingBlock=" + (PrimaryKey ?? "--") + ";CallingNetwork=" + SecondaryKey + " ");
            foreach (var item in ListComData)
            {
                sb.Append(item);
                sb.Append(";");
            }

            return sb.ToString();
        }


        /// <summary>
        /// Parameters are appended without a check for duplicates. If a name is added twice,
        /// GetValueByName returns the first value.
        /// </summary>
        public void AddComData(string name, string val)
        {
            CpuComData comData = new CpuComData(name, val);
            this.ListComData.Add(comData);
        }

        public string GetValueProfibusDpDpId()
        {
            return GetValueByName(CpuComMatrix.ProfibusParameterDpDpId);
        }

        public string GetValueProfibusLaddr()
        {
            return GetValueByName(CpuComMatrix.ProfibusParameterLaddr);
        }

        public string GetValueProfibusTimeout()
        {
            return GetValueByName(CpuComMatrix.ProfibusParameterTimeout);
        }

        public string GetValueEthernetRid()
        {
            return GetValueByName(CpuComMatrix.EthernetParameterRid);
        }

        public string GetValueEthernetId()
        {
            return GetValueByName(CpuComMatrix.EthernetParameterId);
        }

        public string GetValueEthernetTimeout()
        {
            return GetValueByName(CpuComMatrix.EthernetParameterTimeout);
        }

        public string GetValueThirdPartyGeneric()
        {
            return GetValueByName(CpuComMatrix.ThirdPartyParameterGeneric);
        }



        private string GetValueByName(string name)
        {
            // The names are compared exactly and are case-sensitive. A missing parameter or a null
            // value both give "--".
            return ListComData.FirstOrDefault(t => t.Name.Equals(name))?.Value ?? "--";
        }


        /// <summary>
        /// one of the FailsafePrintParameterTypeKey's, represents the driver which is used
        /// </summary>
        public string TypeKey { get; }

        /// <summary>
        /// the calling block where we find the comm block and its properties, e.g. "PROFIBUS_DPSLAVE_MODULE_F,FB1"
        /// </summary>
        public string PrimaryKey { get; }

        /// <summary>
        /// the calling network in the calling block, e.g. "RTG3,Network3"
        /// </summary>
        public string SecondaryKey { get; }


        public List<CpuComData> ListComData { get; }
    }




    /// <summary>
    /// This class is related to CpuCom2IO.exe and ConvertCpuComData2IoParameterF in CpuCom2IO.cs.
    /// One instance of CpuComData hold the values for exactly one parameter. See the other classes CpuComDataset and CpuComMatrix.
    /// </summary>
    public class CpuComData
    {
        public CpuComData(string name, string val)
        {
            this.Name = name;
            this.Value = val;
        }

        public override string ToString()
        {
            return "Name=" + (Name ?? "--") + ";Value=" + (Value ?? "--");
        }

        public string Name { get; }

        public string Value { get; }
    }

    /// <summary>
    /// Implementation of ICpuComMatrix interface.
    /// This class is used to gather information from the several parameter blocks (E.g.: PROFIBUS_DPSLAVE_MODULE_F, ETHERNET_OPENLINK_PLC_F,...) within one compile run of CompileService.PrintCompile.
    /// To do so, the method CompilePrintData.GetFailsafeCpuComData gets a new CpuComMatrix instance before the FBs and FCs get examined. The following loop fills the CpuComMatrix.
    /// At a certain point in the PrintCompile method, the complete CpuComMatrix is given to the printdata, which uses the CpuComMatrix for e.g. AddFailsafeCpuCom.
    /// CallingBlock;CallingNetwork are the same for each valid PROFIBUS_GSD_Module_F/MC_F and PROFIBUS_CPCOM_Module_F instance blocks.
    /// PLCcommTypeKey;LocalLogicalAdress is different for any valid PROFIBUS_GSD_Module_F/MC_F and PROFIBUS_CPCOM_Module_F instance blocks.
    /// Connection;RID;ID is the same for all valid ETHERNET_INDUSTRIAL_CPU_* instance blocks.
    /// ProfibusDpDpId;LogAdress=LADDR;MonitorTime=TIMEOUT is the same for all valid PROFIBUS_DP*_Module_F instance blocks.
    /// It is the same for all already supported ethernet COM pathes.
    /// InterfaceType?InterfaceParameter?=??=?? is not yet supported.
    /// </summary>
    public class CpuComMatrix : ICpuComMatrix
    {
        public const string ProfibusParameterDpDpId = "DP_DP_ID";
        public const string ProfibusParameterLaddr = "LADDR";
        public const string ProfibusParameterTimeout = "TIMEOUT";

        public const string EthernetParameterRid = "R_ID";
        public const string EthernetParameterId = "ID";
        /// <summary>
        /// This is the same string as ProfibusParameterTimeout, so the two accessors return the
        /// same entry within one dataset.
        /// </summary>
        public const string EthernetParameterTimeout = "TIMEOUT";

        public const string ThirdPartyParameterGeneric = "GENERIC";

        public const string DpDpIdDynamicallyWired = "DPDPID_DYNAMICALLYWIRED"; // value for ProfibusDpDpId

        private readonly List<CpuComDataset> m_ListComDataset;

        public CpuComMatrix()
        {
            m_ListComDataset = new List<CpuComDataset>(4);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (var item in m_ListComDataset)
            {
                sb.AppendLine(item.ToString());
            }
            return sb.ToString();
        }

        /// <summary>
        /// This method is used to add communication parameters, controlling an ET200 coupler/ or an ET200 coupler module
        /// </summary>
        /// <param name="typeKey">pnN,pnNS,pnBR,profibus</param>
        /// <param name="primaryKey">instruction + , + blocktype + blocknumber when createing primaryKey</param>
        /// <param name="secondaryKey">RtgName,FbCallingInBlocktype,FbCallingInBlockNumber,FbCallingInNetworkNumber</param>
        /// <param name="parameterName">RID,ID,LADDR,TIMEOUT</param>
        /// <param name="parameterValue">value to add</param>
        public void AddComData(string typeKey, string primaryKey, string secondaryKey, string parameterName, string parameterValue)
        {
            bool added = false;

            // Keys are compared as ordinal strings. The first dataset that matches all three keys
            // takes the parameter, and otherwise a new dataset is appended, so the insertion order
            // is kept.
            foreach (var item in m_ListComDataset)
            {
                if (typeKey == item.TypeKey)
                {
                    if (primaryKey == item.PrimaryKey)
                    {
                        if (secondaryKey == item.SecondaryKey)
                        {
                            item.AddComData(parameterName, parameterValue);
                            added = true;
                            break;
                        }
                    }
                }
            }

            //add value 
            if (!added)
            {
                CpuComDataset newDataset = new CpuComDataset(typeKey, primaryKey, secondaryKey);
                newDataset.AddComData(parameterName, parameterValue);

                m_ListComDataset.Add(newDataset);
            }
        }

        public List<CpuComDataset> GetEthernetCom()
        {
            // Type keys are stored as plain strings. Only datasets whose key equals the enum name
            // exactly are returned here.
            return GetComByTypeKey(FailsafePrintParameterTypeKey.Ethernet.ToString());
        }

        public bool HasProfibusCom()
        {
            return GetProfibusCom().Count > 0;
        }

        public List<CpuComDataset> GetProfibusCom()
        {
            return GetComByTypeKey(FailsafePrintParameterTypeKey.Profibus.ToString());
        }

        public List<CpuComDataset> GetThirdPartyCom()
        {
            return GetComByTypeKey(FailsafePrintParameterTypeKey.ThirdParty.ToString());
        }

        /// <summary>
        /// get entries which have a certain TypeKey
        /// </summary>
        /// <param name="typeKey">has to be: FailsafePrintParameterTypeKey.Profibus.ToString() or FailsafePrintParameterTypeKey.Ethernet.ToString()!!</param>
        /// <returns>List of entries which match typeKey</returns>
        private List<CpuComDataset> GetComByTypeKey(string typeKey)
        {
            return m_ListComDataset.Where<CpuComDataset>(t => t.TypeKey == typeKey).ToList<CpuComDataset>();
        }


        /// <summary>
        /// { instruction+","+blocknameandnumber}: example: PROFIBUS_DPSLAVE_MODULE_F,FB1
        /// </summary>
        /// <param name="instruction">example: PROFIBUS_DPSLAVE_MODULE_F</param>
        /// <param name="blockNameAndNumber">example: FB1</param>
        /// <returns></returns>
        public static string CreatePrimaryKey(string instruction, string blockNameAndNumber)
        {
            // "??" stands in for a missing part. Every call with a null part therefore shares the
            // same key and is merged into the same datasets.
            if (instruction == null || blockNameAndNumber == null) // should never happen
                return "??";
            return instruction + "," + blockNameAndNumber;
        }

        /// <summary>
        /// example: "Rtg2,FB1,Network1"
        /// </summary>
        /// <param name="usedInRtg">example: "Rtg2"</param>
        /// <param name="usedInBlock">example: "FB1"</param>
        /// <param name="usedInNetwork">example: "Network1"</param>
        /// <returns></returns>
        public static string CreateSecondaryKey(string usedInRtg, string usedInBlock, string usedInNetwork)
        {
            if (usedInRtg == null || usedInBlock == null || usedInNetwork == null) // should never happen
                return "??";
            // For example, "Rtg2", "FB1" and "Network1" give "Rtg2,FB1,Network1". A comma inside a
            // part would make two keys ambiguous.
            return usedInRtg + "," + usedInBlock + "," + usedInNetwork;

        }
    }
}
