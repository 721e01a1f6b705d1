/*
 * One license result: license id, program id and name, an integer status, and description and
 * error-analysis text; the constructor leaves the strings null and the numbers zero.
 */
using LicenseModels.Tools;

namespace LicenseModels.DTOs
{
    public class LicenseResposne
    {
        public string LicenseId { get; set; }

        public int ProgramId { get; set; }

        public string Program { get; set; }


        public int Status { get; set; }

        public string Description { get; set; }

        public string ErrorAnalysis { get; set; }

        public LicenseResposne()
        {

        }
    }
}
