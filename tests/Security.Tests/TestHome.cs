using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using LicenseModels.DTOs;
using LicenseModels.Tools;
using LicenseVerifierLibrary;
using LicenseVerifierLibrary.Connect;
using LicenseVerifierLibrary.Encryption;
using LicenseVerifierLibrary.Files;
using LicenseVerifierLibrary.Interfaces;
using LicenseVerifierLibrary.Tools;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// Every test starts from an empty settings store and licence folder (HOME is a new folder
    /// for the whole run).
    /// </summary>
    public abstract class TestHome : IDisposable
    {
        public static readonly string LocalFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VELVORIX");

        public static string LicenceFile => Path.Combine(LocalFolder, "License.lic");

        protected TestHome()
        {
            Clear();
        }

        public virtual void Dispose()
        {
            Clear();
        }

        private static void Clear()
        {
            FilesService.Test = false;
            // The background update checks may write into the folder while it is deleted.
            for (int i = 0; Directory.Exists(LocalFolder); i++)
            {
                try
                {
                    Directory.Delete(LocalFolder, true);
                }
                catch (IOException) when (i < 5)
                {
                    Thread.Sleep(100);
                }
            }
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\VELVORIX", false);
        }

        /// <summary>
        /// The request service wired as License wires it, over the given settings store.
        /// </summary>
        public static LicRequestService RequestService(Func<IConfigService, IConfigService> wrap = null)
        {
            FilesService files = new FilesService(new Crypt());
            IConfigService conf = new AccessData(files);
            if (wrap != null)
                conf = wrap(conf);
            Logger log = new Logger(conf, files);
            XMLService xml = new XMLService(conf, files, log);
            return new LicRequestService(conf, log, new LicFileService(conf, log, xml), new ConnectService(conf, files, log));
        }

        /// <summary>
        /// A server reply that grants ProgA version 3 for the given days with the given features.
        /// </summary>
        public static LicenseInfoResponseDTO Grant(int days, params string[] features)
        {
            LicProgramDTO program = new LicProgramDTO
            {
                Id = 1,
                Name = "ProgA",
                Version = new GenericDTO { Id = 3, Name = "3.0" },
                RemainingDays = days
            };
            for (int i = 0; i < features.Length; i++)
                program.Features.Add(new GenericDTO { Id = i + 1, Name = features[i] });

            LicenseInfoResponseDTO info = new LicenseInfoResponseDTO { ServerTime = 100 };
            info.Programs.Add(program);
            info.LicensedProgs.Add(new LicenseResposne { ProgramId = 1, Program = "ProgA", LicenseId = "lic-1", Status = (int)Responses.LICENSE.NEW_LICENSE });
            return info;
        }

        public static Enums.LICENSE_ERROR WriteLicence(int days, params string[] features)
        {
            return RequestService().HandleResponse("alice", new[] { "ProgA" }, Grant(days, features));
        }
    }

    /// <summary>
    /// Runs the licence server stand-in on the port the tests' configuration names, with an
    /// updates folder, for the tests of one class.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        public readonly string Updates = Path.Combine(Path.GetTempPath(), "updates-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// What the stand-in printed: one line for each request it got.
        /// </summary>
        public readonly List<string> Output = new List<string>();
        private readonly Process process;

        public StandInServer()
        {
            Directory.CreateDirectory(Updates);
            process = Process.Start(new ProcessStartInfo(typeof(LicenseServer.Program).Assembly.Location, "5000 --updates " + Updates)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            process.OutputDataReceived += (sender, line) => { lock (Output) Output.Add(line.Data); };
            process.BeginOutputReadLine();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new WebClient().OpenRead("http://127.0.0.1:5000/api/LicenseAuth/health")) return;
                }
                catch (WebException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("The licence server stand-in did not start");
        }

        /// <summary>
        /// Whether the stand-in printed a matching line. Its output arrives asynchronously, so this
        /// waits up to five seconds for it.
        /// </summary>
        public bool Printed(Predicate<string> match)
        {
            for (int i = 0; i < 50; i++)
            {
                lock (Output)
                    if (Output.Exists(line => line != null && match(line)))
                        return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            Directory.Delete(Updates, true);
        }
    }
}
