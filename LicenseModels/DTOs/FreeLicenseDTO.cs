/*
 * Request for a free license naming one machine and the programs wanted; Validate rejects an empty
 * machine id, then a null or empty program list, records the reason in Error, and only then defers
 * to the base check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicenseModels.DTOs
{
    public class FreeLicenseDTO : BaseDTO
    {

        public String MachineId { get; set; }

        public IEnumerable<String> Programs { get; set; }

        public FreeLicenseDTO()
        {
            MachineId = String.Empty;
            Programs = new List<String>();
        }

        public override bool Validate()
        {

            if (String.IsNullOrEmpty(MachineId))
            {
                this.Error = "Empty Machine id";
                return false;
            }
            // Null is tested first so Count() is never called on a missing list.
            if (Programs == null || Programs.Count() == 0)
            {
                this.Error = "Empty Programs list";
                return false;
            }

            return base.Validate();
        }

    }
}
