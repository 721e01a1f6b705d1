/*
 * Shared base for request and response objects: carries a user id, an ok flag that starts true,
 * error text, and an overridable Validate hook.
 */
using System;

namespace LicenseModels.DTOs
{
    public class BaseDTO
    {
        public String UserId { get; set; }

        public bool IsOk { get; set; }

        public String Error { get; set; }

        public BaseDTO()
        {
            UserId = String.Empty;
            IsOk = true;
            Error = String.Empty;
        }

        public virtual bool Validate() 
        {
            return true;

        }

    }
}
