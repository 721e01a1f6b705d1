/*
 * Reply about one machine's licenses: inherits the user id, ok flag and error from BaseDTO and
 * adds server details, a machine id, a delimiter and two lists.
 */
using LicenseModels.Tools;
using System;
using System.Collections.Generic;

namespace LicenseModels.DTOs
{
    public class LicenseInfoResponseDTO: BaseDTO
    {
        public String Type { get; set; }
        public string ServerName { get; set; }

        public Int64 ServerTime { get; set; }

        public String Version { get; set; }

        public String MachineId { get; set; }

        public String Delimiter { get; set; }
        /// <summary>
        /// Per-license result entries, kept apart from the per-program details in Programs.
        /// </summary>
        public List<LicenseResposne> LicensedProgs { get; set; }

        public List<LicProgramDTO> Programs { get; set; }
        public LicenseInfoResponseDTO()
        {
            Type = Licenses.WEB_STATUS;
            ServerName = "CCS-NET";
            Version = "2.0";
            MachineId = String.Empty;
            // Taken from Licenses.DELIMITER, so every new response carries the same separator.
            Delimiter = Licenses.DELIMITER;
            Programs = new List<LicProgramDTO>();
            LicensedProgs = new List<LicenseResposne>();
        }
    }
}
