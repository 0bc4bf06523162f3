using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.DomainUpload
{
    internal class MrpDomainUploader
    {
        public string DomainName { get; private set; } = string.Empty;

        public string Participants { get; private set; } = string.Empty;

        public bool IsValid { get; private set; } = true;

        public bool PnMrpManagerOutsideProject { get; private set; }

        public MrpDomainUploader(string mrpDomainData)
        {
            if (string.IsNullOrEmpty(mrpDomainData))
            {
                IsValid = false;
                return;
            }
            string[] parameter = mrpDomainData.Split('\u0003');
            if (!parameter.Any())
            {
                IsValid = false;
                return;
            }
            DomainName = parameter[0];
            if (parameter.Length > 1)
            {
                Participants = parameter[1];
            }

            // A third field that does not parse as a bool leaves the flag false.
            if (parameter.Length > 2 && bool.TryParse(parameter[2], out var mrpManagerOutsideProject))
            {
                PnMrpManagerOutsideProject = mrpManagerOutsideProject;
            }
        }

        public void SetMrpDomainProperties(IConfigObject mrpDomain, IList<string> lookupTable, bool isDefaultDomain = false)
        {
            if (mrpDomain == null)
            {
                return;
            }

            mrpDomain.AttributeAccess.SetAnyAttribute("Name", DomainName);

            string mrpDomainMissingParticipants = string.Empty;

            // Indexes past the end of the table are skipped. For example, indexes 0 and 5 with a
            // three-entry table give the first entry followed by a tab.
            foreach (int participantIndex in GetMissingParticipantIndexes())
            {
                if(lookupTable.Count > participantIndex)
				mrpDomainMissingParticipants = mrpDomainMissingParticipants + lookupTable[participantIndex] + "\t";
            }
            // The missing-participants attribute is added only when at least one index resolved.
            if (!string.IsNullOrEmpty(mrpDomainMissingParticipants))
            {
	            mrpDomain.AttributeAccess.AddAnyAttribute("PnMrpDomainMissingParticipants", null, mrpDomainMissingParticipants, false,
		            true);
            }

            mrpDomain.AttributeAccess.SetAnyAttribute("PnMrpManagerOutsideProject", PnMrpManagerOutsideProject);

            mrpDomain.AttributeAccess.AddAnyAttribute("PnIsDefaultDomain", null, isDefaultDomain, false,
                true);
        }

        private IEnumerable<int> GetMissingParticipantIndexes()
        {
	        if (string.IsNullOrEmpty(Participants))
	        {
		        yield break;
	        }

	        string[] participantStringList = Participants.Split('\u0002');
			
			if (participantStringList.Length >= 2)
	        {
				yield break;
			}

			string[] indexList = participantStringList[0].Split('\t');

			foreach (string index in indexList)
			{
				int i = 0;
				// Non-numeric pieces are skipped, including the empty piece after a trailing tab.
				// For example, "3\tx\t7" yields 3 and 7.
				if (int.TryParse(index, out i))
				{
					yield return i;
				}
			}
        }
    }
}
