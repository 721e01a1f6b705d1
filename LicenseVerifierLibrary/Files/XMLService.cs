/*
 * Converts license data between a server response and the protected license file on disk.
 * CreateNewXML and WriteXML write a plain XML inner file, encrypt it, zip it using the machine id,
 * and then clear the inner file; both also clear it in their exception handlers. LoadLicFile runs
 * those steps in reverse into a DataSet, which LicFileService reads by column position. Outside
 * test mode, writes also store the server time and the inner file's last access time in
 * configuration.
 */
using System;
using System.Data;
using System.Linq;
using LicenseVerifierLibrary.Interfaces;
using LicenseVerifierLibrary.Models;
using static LicenseVerifierLibrary.Tools.Enums;
using LicenseModels.DTOs;
using System.Xml;

namespace LicenseVerifierLibrary.Files
{
	public class XMLService : IXMLService
	{
		IFilesService _filesSvc;
		IConfigService _confSvc;
		ILogService _logSvc;
		
		/// <summary>
		/// Same UserId---machine id form that LicFileService compares with the CUSTOMER Guid.
		/// </summary>
		string GetUserIdAndMachineKey(string UserId)=>UserId + "---" + _confSvc.GetMachineId();

		public XMLService(IConfigService confSvc, IFilesService filesSvc, ILogService logSvc)
		{
			_filesSvc = filesSvc;
			_confSvc = confSvc;
			_logSvc = logSvc;
		}

		/// <summary>
		/// Prepares local directory and clears files before writing.
		/// </summary>
		private bool ClearBeforeCreate()
		{
			try
			{
				_logSvc.LogInfo("ClearBeforeCreate: Creating local directory...");
				// A directory failure is turned into an exception so the single catch logs it and
				// returns false. CreateNewXML then stops before writing anything.
				if (!_filesSvc.CreateLocalDirectory())
				{
					_logSvc.LogError("ClearBeforeCreate: Failed to create local directory", false);
					throw new Exception("Failed to create local directory");
				}
				_logSvc.LogInfo("ClearBeforeCreate: Local directory OK, clearing files...");
				// Clear both the inner file and the main license file
				_filesSvc.ClearInnerFile();
				_filesSvc.ClearMainFile();
				_logSvc.LogInfo("ClearBeforeCreate: Done");
				return true;
			}
			catch (Exception ex)
			{
				_logSvc.LogError("Exception in ClearBeforeCreate: " + ex.Message, false);
				return false;
			}
		}

		/// <summary>
		/// The old file is loaded before anything is cleared, because programs with server status 0
		/// or 7 copy their previous row from it. The element order written here fixes the column
		/// order that DataSet.ReadXml later infers, which the ProgramLic and Server indexes rely
		/// on. After any failure it returns false with the inner file removed, and by then the main
		/// file may already have been cleared.
		/// </summary>
		public bool CreateNewXML(string UserId, LicenseInfoResponseDTO licInfo)
		{
			try
			{
				string err;
				LicFileInfo fileInfo = LoadLicFile(UserId);

				// Clear stale files before writing the new license
				if (!ClearBeforeCreate())
					return false;

				using (XmlWriter writer = XmlWriter.Create(_filesSvc.GetInnerFile()))
				{
					//Write Server Connection related information
					writer.WriteStartDocument();
					writer.WriteStartElement("LicenseInformation");

					//Write Server Information
					writer.WriteStartElement("SERVER");
					writer.WriteElementString("Server", licInfo.ServerName);
					writer.WriteElementString("ServerTime", licInfo.ServerTime.ToString());
					writer.WriteEndElement();

					//Write Customer Connection Information
					writer.WriteStartElement("CUSTOMER");
					writer.WriteElementString("UserId", UserId);
					writer.WriteElementString("Guid", GetUserIdAndMachineKey(UserId));
					writer.WriteEndElement();

					if (licInfo.Programs.Count > 0)
					{
						foreach (LicProgramDTO prog in licInfo.Programs)
						{
							bool successfullyLicensedProgram = false;
							writer.WriteStartElement("Programs");

							writer.WriteElementString("ProgId", prog.Id.ToString());
							writer.WriteElementString("ProgramName", prog.Name);
							writer.WriteElementString("Version", prog.Version.Name);
							writer.WriteElementString("VersionId", prog.Version.Id.ToString());

							// Status 1 is a fresh grant: Time and LastTimeUsed both start at now,
							// so the Lifetime days count from this write.
							LicenseResposne prog2 = licInfo.LicensedProgs.FirstOrDefault(i => i.ProgramId == prog.Id);
							if (prog2 != null && prog2.Status == 1)
							{
								writer.WriteElementString("License", "GRANTED");
								writer.WriteElementString("LicenseType", "SERVER RECEIVED");
								writer.WriteElementString("LicenseForProgram", prog.Name);
								writer.WriteElementString("Lifetime", prog.RemainingDays.ToString());
								writer.WriteElementString("Time", DateTime.UtcNow.Ticks.ToString());
								writer.WriteElementString("LastTimeUsed", DateTime.UtcNow.Ticks.ToString());
								writer.WriteElementString("LicenseID", prog2.LicenseId);
								successfullyLicensedProgram = true;

							}
							
							else if (prog2 != null && (prog2.Status == 0 || prog2.Status == 7))
							{
								// Check if we have previous license data for this program
								bool foundPrevLicense = false;
								// For status 0 or 7, the earlier terms are kept. The previous row
								// with the same ProgId, if it has at least ten columns, supplies
								// the license text, type, days, start time and last-used time
								// unchanged, and only LicenseID comes from the response. Without
								// such a row, the program falls back to a fresh grant like status
								// 1.
								DataTable progs = fileInfo.Data?.Tables?.Contains("Programs") == true 
									? fileInfo.Data.Tables["Programs"] 
									: null;
								
								if (progs != null)
								{
									DataRow[] Rows = progs.Select($"ProgId='{prog.Id}'");
									// Load previous license data into XML (ProgramLic struct columns)
									if (Rows.Length > 0 && Rows[0].ItemArray.Length >= 10)
									{
										writer.WriteElementString("License", Rows[0].ItemArray[(int)ProgramLic.Key].ToString());
										writer.WriteElementString("LicenseType", Rows[0].ItemArray[(int)ProgramLic.Desc].ToString());
										writer.WriteElementString("LicenseForProgram", Rows[0].ItemArray[(int)ProgramLic.ProgName].ToString());
										writer.WriteElementString("Lifetime", Rows[0].ItemArray[(int)ProgramLic.Days].ToString());
										writer.WriteElementString("Time", Rows[0].ItemArray[(int)ProgramLic.FileTime].ToString());
										writer.WriteElementString("LastTimeUsed", Rows[0].ItemArray[(int)ProgramLic.LastTimeUsed].ToString());
										writer.WriteElementString("LicenseID", prog2.LicenseId);
										successfullyLicensedProgram = true;
										foundPrevLicense = true;
									}
								}
								
								// Fallback ~ fresh license based on the response
								if (!foundPrevLicense)
								{
									writer.WriteElementString("License", "GRANTED");
									writer.WriteElementString("LicenseType", "SERVER RECEIVED");
									writer.WriteElementString("LicenseForProgram", prog.Name);
									writer.WriteElementString("Lifetime", prog.RemainingDays.ToString());
									writer.WriteElementString("Time", DateTime.UtcNow.Ticks.ToString());
									writer.WriteElementString("LastTimeUsed", DateTime.UtcNow.Ticks.ToString());
									writer.WriteElementString("LicenseID", prog2.LicenseId);
									successfullyLicensedProgram = true;
								}
							}
							else
							{
								// Any other status, or a program absent from LicensedProgs, gets
								// License "ERROR" or "VALID", LastTimeUsed "---", and no LicenseID
								// element.
								writer.WriteElementString("License", prog2 != null ? "ERROR" : "VALID");
								writer.WriteElementString("LicenseType", prog2 != null ? (prog2.Description ?? "ERROR") : "DEFAULT");
								writer.WriteElementString("LicenseForProgram", prog.Name);
								writer.WriteElementString("Lifetime", prog.RemainingDays.ToString());
								writer.WriteElementString("Time", DateTime.UtcNow.Ticks.ToString());
								writer.WriteElementString("LastTimeUsed", "---");
								successfullyLicensedProgram = true;
							}

							writer.WriteEndElement();

							//Write features
							if (successfullyLicensedProgram && prog.Features != null && prog.Features.Count > 0)
							{
								// Feature elements follow their program's element and carry the
								// program id, so readers can match them to ProgId.
								foreach (GenericDTO feature in prog.Features)
								{
									writer.WriteStartElement("Feature");
									writer.WriteElementString("ProgramId", prog.Id.ToString());
									writer.WriteElementString("FeatureId", feature.Id.ToString());
									writer.WriteElementString("FeatureName", feature.Name);
									writer.WriteEndElement();
								}
							}
							
						}
					}

					//Write License Information
					writer.WriteStartElement("LICENSE");
					writer.WriteElementString("LicenseVersion", licInfo.Version);
					writer.WriteEndElement();

					writer.WriteEndDocument();
				}
				
				// Encryption takes the UserId and the server time. The zip step takes the machine
				// id, so LoadLicFile must pass the same machine id to open the file.
				if (!_filesSvc.EncryptFile(UserId, licInfo.ServerTime, out err))
					throw new Exception("Encrypt error: " + err);

				if (!_filesSvc.Zip_File(_confSvc.GetMachineId(), out err))
					throw new Exception("Zip error: " + err);

				// Runs only after both encryption and zipping have succeeded, storing the server
				// time and the inner file's last access time.
				if(!_filesSvc.IsTest())
				{
					_confSvc.Write("LicenseVerifierLibrary_Server", licInfo.ServerTime.ToString());
					_confSvc.Write("LicenseVerifierLibrary_key", _filesSvc.GetLastAccessTime(_filesSvc.GetInnerFile()));
				}
				
				_filesSvc.ClearInnerFile();
				
			}
			catch (Exception ex)
			{
				_filesSvc.ClearInnerFile();
				_logSvc.LogError("Exception in CreateNewXML: " + ex.Message, false);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sets Status to FILE_NOT_EXISTS or FILE_ERROR for the failures it detects, and sets
		/// ReadOk only after the XML has been read. On an exception it logs and returns the object
		/// as filled so far, without setting ReadOk itself.
		/// </summary>
		public LicFileInfo LoadLicFile(string UserId)
		{
			string err;
			LicFileInfo fileInfo = new LicFileInfo();
			try
			{
				_filesSvc.ClearInnerFile();
				if (!_filesSvc.CheckFileExists(_filesSvc.GetMainFile()))
				{
					fileInfo.Status = CVERROR.FILE_NOT_EXISTS;
					return fileInfo;
				}

				// Read LicenseId from metadata file inside the ZIP
				// We need to decrypt with the SAME LicenseId used during encryption
				string licenseIdFromZip = _filesSvc.GetLicenseIdFromZip();
				if (string.IsNullOrEmpty(licenseIdFromZip))
				{
					licenseIdFromZip = UserId; // Fallback: use UserId
					_logSvc.LogInfo("No metadata.txt found in license file, using registry UserId for decryption");
				}
				else
				{
					_logSvc.LogInfo("Found LicenseId in metadata.txt, using it for decryption");
				}

				if (!_filesSvc.UnZip_File(_confSvc.GetMachineId(), out err))
				{
					_filesSvc.ClearInnerFile();
					// Distinguish password mismatch from actual file corruption
					if (err != null && (err.Contains("password") || err.Contains("Invalid")))
						_logSvc.LogError("Unzip error: License file was created for a different machine. Password mismatch. " + err, true);
					else
						_logSvc.LogError("Unzip error: " + err, true);
					fileInfo.Status = CVERROR.FILE_ERROR;
					return fileInfo;
				}
				// Taken after unzipping and before decryption, while the inner file holds the
				// unzipped content.
				fileInfo.LastAccessTime = _filesSvc.GetLastAccessTime(_filesSvc.GetInnerFile());
				
				if (!_filesSvc.DecryptFile(licenseIdFromZip, _confSvc.GetMachineId(), out err))
				{
					_logSvc.LogError("Decrypt error: " + err, false);
					fileInfo.Status = CVERROR.FILE_ERROR;
					return fileInfo;
				}
				
				fileInfo.Data = new DataSet();
				fileInfo.Data.ReadXml(_filesSvc.GetInnerFile());
				_filesSvc.ClearInnerFile();
				
				// A file that decrypts but yields no tables still counts as unread.
				fileInfo.ReadOk = fileInfo.Data != null && fileInfo.Data.Tables.Count > 0;

				return fileInfo;
			}
		
		catch (Exception ex)
		{
			_logSvc.LogError("Failed to load Lic file. Error: " + ex.Message, false);
			_filesSvc.ClearInnerFile();
			return fileInfo;
		}

		}

		/// <summary>
		/// Each save increments the SERVER time by one, so a copy saved earlier carries a smaller
		/// value. For example, 1004 becomes 1005, and the file and, outside test mode,
		/// configuration both receive 1005. The SERVER row is replaced with "LOCAL" and the new
		/// count, so later reads see LOCAL as the server name. The main file is cleared before
		/// encryption, and configuration is written before zipping.
		/// </summary>
		public bool WriteXML(string UserId, LicFileInfo fileInfo)
		{
			string err;
			try
			{
				if (!fileInfo.ReadOk || fileInfo.Data == null || fileInfo.Data.Tables.Count == 0)
					return false;

				long data = long.Parse(fileInfo.Data.Tables["SERVER"].Rows[0].ItemArray[(int)Server.ServerTime].ToString());
				data++;

				fileInfo.Data.Tables["SERVER"].Rows[0].ItemArray = new string[] { "LOCAL", data.ToString() };
				fileInfo.Data.WriteXml(_filesSvc.GetInnerFile());

				_filesSvc.ClearMainFile();
				if (!_filesSvc.EncryptFile(UserId, data, out err))
					throw new Exception("Failed to encrypt file. Error: " + err);
				
				if (!_filesSvc.IsTest())
				{
					_confSvc.Write("LicenseVerifierLibrary_Server", data.ToString());
					_confSvc.Write("LicenseVerifierLibrary_key", _filesSvc.GetLastAccessTime(_filesSvc.GetInnerFile()));
				}

				if (!_filesSvc.Zip_File(_confSvc.GetMachineId(), out err))
					throw new Exception("Failed to zip file. Error: " + err);
				
				_filesSvc.ClearInnerFile();
				
				return true;

			}
			catch (Exception ex)
			{
				_filesSvc.ClearInnerFile();
				_logSvc.LogError("WriteXML failed. " + ex.Message, false);
				return false;
			}
		}
	}
}
