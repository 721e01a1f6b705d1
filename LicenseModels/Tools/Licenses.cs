/*
 * Shared string constants: status labels for web, local, valid and invalid, and the ':::'
 * delimiter that license responses use by default.
 */
using System;

namespace LicenseModels.Tools
{
    public class Licenses
    {

        public Licenses()
        {
        }


        public static readonly String WEB_STATUS = "WEB";
        public static readonly String LOCAL_STATUS = "LOCAL";
        public static readonly String VALID_STATUS = "Valid";
        public static readonly String INVALID_STATUS = "Invalid";
        public static readonly String DELIMITER = ":::";
    }
}
