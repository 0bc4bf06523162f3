/*
 * Reads into a given IDataSetBase data set and returns a bool.
 */
using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;

namespace Siemens.Welrator.Safety.Interface.KnowHow.Readers
{
  public interface IKnowHowReader
  {
    bool Read(IDataSetBase dataSet);       
  }
}
