/*
 * License request for one machine and its programs. Unlike FreeLicenseDTO, Validate rejects only a
 * missing machine id. It replaces a null machine name or a null program list with an empty value,
 * so an empty program list passes.
 */
using System;
using System.Collections.Generic;

namespace LicenseModels.DTOs
{
    public class RequestLicenseDTO : BaseDTO
    {

        public String MachineId { get; set; }

        public String MachineName { get; set; }


        public IEnumerable<String> Programs { get; set; }

        public RequestLicenseDTO()
        {
            MachineId = string.Empty;
            MachineName = String.Empty;
            Programs = new List<String>();
        }


        public override bool Validate()
        {
            // Turns null into an empty string, so later reads of MachineName need no null check.
            if (String.IsNullOrEmpty(MachineName))
            {
                MachineName = String.Empty;
            }

            if (String.IsNullOrEmpty(MachineId))
            {
                Error = "Empty Machine id";
                return false;
            }
            if (Programs == null)
            {
                Programs = new List<String>();
            }

            return base.Validate();
        }
    }
}
