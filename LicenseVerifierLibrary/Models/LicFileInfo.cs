/*
 * Holds the outcome of reading a license file; the defaults describe a file not yet found: not
 * read, time -1, no data, FILE_NOT_EXISTS.
 */
using static LicenseVerifierLibrary.Tools.Enums;
using System.Data;

namespace LicenseVerifierLibrary.Models
{
    public class LicFileInfo
    {
        public LicFileInfo() 
        {
            ReadOk = false;
            LastAccessTime = -1;
            Data = null;
            Status = CVERROR.FILE_NOT_EXISTS;
        }
        public bool ReadOk { get; set; }
        public long LastAccessTime { get; set; }
        public DataSet Data { get; set; }
        public CVERROR Status { get; set; }
    }
}
