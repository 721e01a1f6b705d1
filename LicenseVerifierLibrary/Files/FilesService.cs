/*
 * Keeps the license files in a folder under the user's local application data: it builds their
 * paths, writes the inner file, encrypts or decrypts it in place through the injected crypt
 * service, packs it into a password-protected zip (the main file) and extracts it again, and
 * appends lines to a log file. Every path is derived from GetLocalPath, which reads the static
 * Test flag, so one SetTest call moves all paths for every instance at once. Zip_File needs the
 * inner file to exist, so it runs after WriteInnerFile and, when encryption is used, after
 * EncryptFile. DecryptFile works on the inner file that UnZip_File extracts. Most failures come
 * back as a false or empty result, with the message in an out parameter, rather than as an
 * exception.
 */
using System;
using System.IO;
using LicenseVerifierLibrary.Encryption;
using LicenseVerifierLibrary.Interfaces;
using ICSharpCode.SharpZipLib.Zip;
using LicenseVerifierLibrary.Properties;
using Newtonsoft.Json;
using System.Linq;
using System.Collections.Generic;

namespace LicenseVerifierLibrary.Files
{
    public class FilesService : IFilesService
    {
        #region SET VARIABLES
        /// <summary>
        /// Name of the log file inside the folder returned by GetLogPath.
        /// </summary>
        private const string sLogFileName = "log.txt";
        /// <summary>
        /// Does the actual encryption and decryption; this class only hands it the inner file path
        /// and writes its returned text back to disk.
        /// </summary>
        private ICryptService _cryptSvc;
        /// <summary>
        /// Static, so it is shared by every FilesService in the process: SetTest writes it and
        /// GetLocalPath reads it.
        /// </summary>
        public static bool Test;
        #endregion

        public FilesService(ICryptService cryptSvc)
        {
            _cryptSvc = cryptSvc;
        }
        //παταει στην εικονικη διαδρομη appdata 
        public string GetLocalPath()
        {
            // In test mode every path sits inside a Test subfolder of the same base folder, so
            // test files do not replace the real license files.
            if (!Test)
                return string.Format("{0}\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Resources.SubPath);
            else
                return string.Format("{0}\\{1}\\Test\\", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Resources.SubPath);
        }
        public string GetLogPath()
        {
            // The Log folder is built on GetLocalPath, so it also moves into the Test subfolder
            // when Test is set.
            return string.Format("{0}\\{1}", GetLocalPath(), "Log\\");
        }
        public string GetLogFilePath()
        {
            return string.Format("{0}\\{1}", GetLogPath(), sLogFileName);
        }
        //το αρχειο που θα βρισκεται μπροστα απο τον χρηστη
        //και θα του δινεται (ως ενοτητα .txt ή .zip)
        public string GetMainFile()
        {
            // The main and inner files sit side by side in the local folder; Zip_File reads the
            // inner file and writes the main file.
            return string.Format("{0}\\{1}", GetLocalPath(), Resources.MainFile);
        }
        //το αρχειο που θα περιεχει τα στοιχεια αδειας (πεδια βασης δεδομενων)
        //θα ειναι ενθυλακωμενο μεσα στο MainFile 
        public string GetInnerFile()
        {
            return string.Format("{0}\\{1}", GetLocalPath(), Resources.InnerFile);
        }
        //το ini file για την αλλαγη των default τιμων του εργαλειου
        public string GetIniFile()
        {
            return string.Format("{0}\\{1}", GetLocalPath(), Resources.IniFile);
        }
        //η διαδρομη για το updater
        public string UpdaterPath()
        {
            try
            {
                string sPath = string.Empty;
                // A pointer size of 8 means a 64-bit process, and PROCESSOR_ARCHITEW6432 is set
                // for a 32-bit process on 64-bit Windows; in both cases the 32-bit Program Files
                // folder comes from ProgramFiles(x86).
                if (8 == IntPtr.Size || (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
                {
                    sPath = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                }
                else
                {
                    sPath = Environment.GetEnvironmentVariable("ProgramFiles");
                }
                // An unset variable yields an empty string instead of a path with no root, so
                // callers must check for empty.
                if (string.IsNullOrEmpty(sPath)) return string.Empty;
                return string.Format("{0}\\{1}\\{2}\\{3}", sPath, Resources.SubPath, Resources.LicenseTools, Resources.AutoUpdater);
            }
            catch 
            {
                // Any exception while reading the environment also yields an empty string.
                return string.Empty;
            }
        }
        //στον φακελο που θα αποθηκευονται τα αρχεια θα εχει και ενα υποφακελο Test
        //με ιδια αρχεια με αυτα της αδειας αλλα με δοκιμαστικα δεδομενα
        public void SetTest(bool IsTest)
        {
            Test = IsTest;
        }
        public bool IsTest()
        {
            return Test;
        }
        //πρεπει να υπαρχει ο φακελος
        public bool CreateLocalDirectory()
        {
            try
            {
                // CreateDirectory does not fail when the folder already exists, so this can be
                // called repeatedly.
                Directory.CreateDirectory(GetLocalPath());
                //επιβεβαιωση οτι δημιουργηθηκε
                return Directory.Exists(GetLocalPath());
            }
            catch { return false; }
        }
        public void ClearMainFile()
        {
            try
            {
                // Errors while deleting, such as a locked file, are swallowed, so the caller
                // cannot tell whether the file is gone.
                if (File.Exists(GetMainFile()))
                {
                    File.Delete(GetMainFile());
                }
            }
            catch { }
        }
        public void ClearInnerFile()
        {
            try
            {
                if (File.Exists(GetInnerFile()))
                {
                    File.Delete(GetInnerFile());
                }
            }
            catch { }
        }
        public bool CheckFileExists(string FilePath)
        {
            // The path is trimmed first, so leading or trailing spaces in the argument do not
            // cause a miss.
            return File.Exists(FilePath.Trim());
        }
        //-1 αν δεν υπαρχει
        //τιμη Ticks αν υπαρχει
        public long GetLastAccessTime(string FilePath)
        {
            if (!File.Exists(FilePath))
                return -1;

            // The value is the last write time in UTC, as ticks of 100 ns, not the access time;
            // two calls give different values only if the file was rewritten in between.
            long ticks = File.GetLastWriteTimeUtc(FilePath).Ticks;
            return ticks;
        }
        //δημιουργει το αρχειο inner
        //αν υπαρχει το διαγραφει
        public bool WriteInnerFile(string Contents, out string error)
        {
            error = string.Empty;
            try
            {
                //save file to local appdata folder
                using (StreamWriter sw = new StreamWriter(GetInnerFile()))
                {
                    sw.Write(Contents);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Only the exception message is kept for the caller.
                error = ex.Message;
                return false;
            }
        }
        //το abstract αρχειο

        public bool Zip_File(string MachineId, out string error)
        {
            error = string.Empty;

            try
            {
                string outPath = GetMainFile();
                string inPath = GetInnerFile();

                // The inner file comes from WriteInnerFile and, when used, EncryptFile; without it
                // there is nothing to pack.
                if (!File.Exists(inPath))
                {
                    error = "Inner file not found: " + inPath;
                    return false;
                }

                // Ensure target directory exists
                string? dir = Path.GetDirectoryName(outPath);
                // The main file goes into the same local folder, which may not exist yet on a
                // first run.
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // Overwrite existing
                if (File.Exists(outPath))
                    File.Delete(outPath);

                // Use MD5 of MachineId as password for SharpZipLib
                string pwd = DTHasher.GetStringMD5Hash(MachineId);

                // FileMode.CreateNew throws if the file already exists, which is why any old main
                // file is deleted just before.
                using (FileStream fs = new FileStream(outPath, FileMode.CreateNew))
                using (ZipOutputStream zos = new ZipOutputStream(fs))
                {
                    // A password derived from the machine id is needed for unzip
                    zos.Password = pwd;

                    // Optional: set compression level (0..9)
                    zos.SetLevel(9);

                    // Add inner file by its file name
                    var entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetFileName(inPath));
                    // The entry's time stamp is the local time of packing; the reading methods
                    // below do not look at it.
                    entry.DateTime = DateTime.Now;

                    // The entry must be opened before its bytes are written. The inner file is
                    // copied into it, and CloseEntry finishes the entry before the zip stream is
                    // disposed.
                    zos.PutNextEntry(entry);

                    using (FileStream src = new FileStream(inPath, FileMode.Open, FileAccess.Read))
                    {
                        src.CopyTo(zos);
                    }

                    zos.CloseEntry();
                }

                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Extracts the inner file from the main zip into OutPutPath, or into the local folder when
        /// that is empty, and overwrites any copy already there. It looks up the entry by the
        /// resource name InnerFile, which must match the file name part of GetInnerFile that
        /// Zip_File stores.
        /// </summary>
        public bool UnZip_File(string MachineId, out string error, string OutPutPath = "")
        {
            error = string.Empty;

            try
            {
                string inPath = GetMainFile();
                if (!File.Exists(inPath))
                {
                    error = "Main file not found: " + inPath;
                    return false;
                }

                if (string.IsNullOrEmpty(OutPutPath))
                    OutPutPath = GetLocalPath();

                if (!Directory.Exists(OutPutPath))
                    Directory.CreateDirectory(OutPutPath);

                string innerFileName = Resources.InnerFile;
                string outPath = Path.Combine(OutPutPath, innerFileName);

                // Candidate passwords to try (backward compatible)
                string pwdMd5 = DTHasher.GetStringMD5Hash(MachineId);
                // Tried in this order: the MD5 hash of MachineId, MachineId itself, then no
                // password. The first one that opens the entry wins, so a zip packed by Zip_File
                // opens on the first attempt.
                string[] candidates = new[]
                {
                    pwdMd5,          // current/new format
                    MachineId,       // legacy format (plain machine id)
                    null             // fallback: unencrypted zip
                };

                // Holds the latest password-type failure, so its message can be reported after all
                // candidates fail.
                Exception? lastEx = null;

                foreach (var pwd in candidates)
                {
                    try
                    {
                        // The zip is reopened for each candidate, because the stream and ZipFile
                        // of the previous attempt are disposed at the end of its using blocks.
                        using (FileStream fs = new FileStream(inPath, FileMode.Open, FileAccess.Read))
                        using (ZipFile z = new ZipFile(fs))
                        {
                            // A null password reads the entries without decryption.
                            z.Password = pwd;

                            // Find entry by exact name
                            ZipEntry? entry = z.GetEntry(innerFileName);

                            // If not found, search by name ignoring case
                            if (entry == null)
                            {
                                // Case-insensitive fallback, so a stored name such as a
                                // differently cased InnerFile still matches.
                                foreach (ZipEntry e in z)
                                {
                                    if (string.Equals(e.Name, innerFileName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        entry = e;
                                        break;
                                    }
                                }
                            }

                            // A missing entry ends the whole method at once, without trying the
                            // other passwords.
                            if (entry == null)
                            {
                                error = "Entry '" + innerFileName + "' not found in ZIP.";
                                return false;
                            }

                            // FileMode.Create truncates an existing output file before the entry's
                            // bytes are copied into it.
                            using (Stream zis = z.GetInputStream(entry))
                            using (FileStream outStream = new FileStream(outPath, FileMode.Create))
                            {
                                zis.CopyTo(outStream);
                            }
                        }

                        // Success
                        return true;
                    }
                    catch (ZipException zex)
                    {
                        // If password mismatch -> try next candidate
                        if (zex.Message.Contains("password") || zex.Message.Contains("Invalid"))
                        {
                            // The choice rests on the message text: a ZipException whose message
                            // contains "password" or "Invalid" moves on to the next candidate. Any
                            // other ZipException returns at once, and non-zip exceptions leave the
                            // loop and reach the outer catch.
                            lastEx = zex;
                            continue;
                        }

                        // Other zip exception -> stop
                        error = zex.Message;
                        return false;
                    }
                }

                // If we reach here: all candidates failed (likely password mismatch)
                error = lastEx != null ? lastEx.Message : "Failed to extract ZIP file";
                // Reached only when all three candidates failed with a password-type message.
                return false;
            }
            catch (Exception ex)
            {
                // Covers I/O failures such as creating the output folder, and exceptions other
                // than ZipException thrown inside the loop.
                error = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Opens the main zip without a password and returns the trimmed text of its metadata.txt
        /// entry. It returns null when the main file is missing, when there is no such entry, or
        /// when anything throws.
        /// </summary>
        public string GetLicenseIdFromZip()
        {
            try
            {
                string inPath = GetMainFile();
                if (!File.Exists(inPath))
                    return null;

                using (FileStream fs = new FileStream(inPath, FileMode.Open, FileAccess.Read))
                using (ZipFile z = new ZipFile(fs))
                {
                    ZipEntry mEntry = null;

                    // find metadata file by name (ignore case)
                    foreach (ZipEntry e in z)
                    {
                        // The entry is found by a case-insensitive name match rather than
                        // GetEntry, so a differently cased metadata.txt is still found.
                        if (string.Equals(e.Name, "metadata.txt", StringComparison.OrdinalIgnoreCase))
                        {
                            mEntry = e;
                            break;
                        }
                    }

                    if (mEntry == null)
                        return null;

                    using (var s = z.GetInputStream(mEntry))
                    using (var reader = new StreamReader(s))
                    {
                        string txt = reader.ReadToEnd();
                        return txt.Trim();
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        //στο αρχειο inner
        public bool EncryptFile(string UserId, long ServerTime, out string error)
        {
            try
            {
                error = string.Empty;
                string path = GetInnerFile();
                // The crypt service gets the inner file path and returns the encrypted text, which
                // then replaces the file's contents.
                string final = _cryptSvc.EnCrypt(UserId, path);
                if (string.IsNullOrEmpty(final))
                {
                    // Thrown before the file is opened for writing, so an empty result leaves the
                    // inner file as it was.
                    throw new Exception("Encrypt returned null output");
                }
                using (StreamWriter sw = new StreamWriter(path))
                {
                    sw.Write(final);
                }
                return true;
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Same flow as the overload above, with MachineId passed to the crypt service as well.
        /// </summary>
        public bool EncryptFile(string UserId, string MachineId, long ServerTime, out string error)
        {
            try
            {
                error = string.Empty;
                string path = GetInnerFile();
                string final = _cryptSvc.EnCrypt(UserId, MachineId, path);
                if (string.IsNullOrEmpty(final))
                {
                    throw new Exception("Encrypt returned null output");
                }
                using (StreamWriter sw = new StreamWriter(path))
                {
                    sw.Write(final);
                }
                return true;
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Replaces the inner file with its decrypted text. If decryption throws or returns empty,
        /// the inner file is deleted and false is returned.
        /// </summary>
        public bool DecryptFile(string UserId, out string error)
        {
            bool bRes = false;
            error = string.Empty;

            try
            {
                string final = _cryptSvc.DeCrypt(UserId, GetInnerFile());
                if (string.IsNullOrEmpty(final))
                    throw new Exception("Decrypt returned null output");

                using (StreamWriter sw = new StreamWriter(GetInnerFile()))
                {
                    sw.Write(final);
                }
                bRes = true;
            }
            catch (Exception e)
            {
                // After a failed decrypt no inner file remains; an exception thrown by this delete
                // is not caught and reaches the caller.
                File.Delete(GetInnerFile());
                error = e.Message;
            }
            return bRes;
        }
        /// <summary>
        /// Same flow and the same delete-on-failure as the overload above, with MachineId passed to
        /// the crypt service as well.
        /// </summary>
        public bool DecryptFile(string UserId, string MachineId, out string error)
        {
            bool bRes = false;
            error = string.Empty;

            try
            {
                string final = _cryptSvc.DeCrypt(UserId, MachineId, GetInnerFile());
                if (string.IsNullOrEmpty(final))
                    throw new Exception("Decrypt returned null output");

                using (StreamWriter sw = new StreamWriter(GetInnerFile()))
                {
                    sw.Write(final);
                }
                bRes = true;
            }
            catch (Exception e)
            {
                File.Delete(GetInnerFile());
                error = e.Message;
            }
            return bRes;
        }
        public bool CreateLogFile(out string error)
        {
            try
            {
                error = string.Empty;

                string sPath = GetLogPath();
                // Creates the Log folder and an empty log file only when they are missing, so
                // existing log lines are kept.
                if (!Directory.Exists(sPath))
                    Directory.CreateDirectory(sPath);
                string sLogFilePath = GetLogFilePath();
                if(!File.Exists(sLogFilePath))
                    File.Create(sLogFilePath).Dispose();
                return true;
            }
            catch (IOException e)
            {
                // Only IOException is caught; other errors, such as access denied, reach the
                // caller.
                error = e.Message; return false;
            }
        }
        public bool WriteToLogFile(List<string> logs, out string error)
        {
            error = string.Empty;
            try
            {
                // FileMode.Append creates the file if it is missing and writes at its end, but the
                // Log folder must already exist, which CreateLogFile ensures.
                using (FileStream fs = new FileStream(GetLogFilePath(), FileMode.Append, FileAccess.Write))
                using (StreamWriter writer = new StreamWriter(fs))
                {
                    //only new lines at logs
                    foreach (var log in logs)
                    {
                        writer.WriteLine(log);
                    }
                }
                //απαλειψη των λογων απο την λιστα
                logs.Clear();
                // The list is cleared only after every line was written and the file closed; on
                // failure it keeps its entries, so the caller can try again.
                return true;
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
        }
        public bool DeleteLogFile(out string error)
        {
            try
            {
                error = string.Empty;

                string sPath = GetLogFilePath();

                // A missing log file is not an error; the method still returns true.
                if (File.Exists(sPath))
                    File.Delete(sPath);
                return true;
            }
            catch (IOException e)
            {
                // As in CreateLogFile, only IOException is turned into a false result.
                error = e.Message; return false;
            }
        }
    }
}
