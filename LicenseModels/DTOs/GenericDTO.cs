/*
 * Plain id-and-name pair, defaulting to Id -1 and an empty Name.
 */
using System;

namespace LicenseModels.DTOs
{
    public class GenericDTO
    {
        public int Id { get; set; }

        public String Name { get; set; }
        public GenericDTO()
        {
            Id = -1;
            Name = String.Empty;

        }
    }
}
