/*
 * One program entry in a license reply: id, name, a version and a feature list as id-name pairs,
 * the remaining days and a status string.
 */
using LicenseModels.Tools;
using System;
using System.Collections.Generic;

namespace LicenseModels.DTOs
{
    public class LicProgramDTO
    {
        public int Id { get; set; }

        public String Name { get; set; }

        public GenericDTO Version { get; set; }

        public List<GenericDTO> Features { get; set; }

        public int RemainingDays { get; set; }

        public String Status { get; set; }
        public LicProgramDTO()
        {
            Id = -1;
            Name = String.Empty;
            Version = new GenericDTO();
            Features = new List<GenericDTO>();
            RemainingDays = 0;
            // Starts at the WEB label from Licenses, not at Valid or Invalid.
            Status = Licenses.WEB_STATUS;
        }
    }
}
