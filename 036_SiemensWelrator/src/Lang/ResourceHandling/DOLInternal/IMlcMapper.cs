namespace Siemens.Welrator.Lang.ResourceHandling.DOLInternal
{
    /// <summary>
    /// The mlc mapper, as its users call it: it maps a text key (e.g. "S7_BlockTitle", a member or comment id), in a
    /// context and optionally for one compile unit, to the id of its multilingual text.
    /// </summary>
    public interface IMlcMapper
    {
        string GetMlcId(string key, MlcContextType contextType);

        string GetMlcId(string key, int compileUnitRefId, MlcContextType contextType);

        void Create(string key, MlcContextType contextType);

        void Create(string key, int compileUnitRefId, MlcContextType contextType);

        void Update(string key, string value, MlcContextType contextType);

        void Update(string key, string value, int compileUnitRefId, MlcContextType contextType);

        void Delete(string key, MlcContextType contextType);

        void SetMlcId(string key, string mlcId, int compileUnitRefId, MlcContextType contextType, bool useSourceInfo);
    }
}
