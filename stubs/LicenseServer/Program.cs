// Stand-in for the licence server, which cannot be had here. It speaks the LicenseModels DTOs
// as JSON on http://127.0.0.1:PORT/api/ and refuses every licence; it also serves updates
// from a folder given with --updates DIR.
// Usage: LicenseServer.exe [PORT] [--updates DIR]   (PORT 5000 when none)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using LicenseModels.DTOs;
using LicenseModels.Tools;
using Newtonsoft.Json;

namespace LicenseServer
{
    public static class Program
    {
        private static string prefix;
        private static string updates;

        public static void Main(string[] args)
        {
            int at = Array.IndexOf(args, "--updates");
            if (at >= 0 && at + 1 < args.Length)
            {
                updates = args[at + 1];
                args = args.Where((_, i) => i != at && i != at + 1).ToArray();
            }
            prefix = string.Format("http://127.0.0.1:{0}/api/", args.Length > 0 ? args[0] : "5000");

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Licence server stand-in listening on " + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("  error: " + ex.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string route = request.Url.AbsolutePath.Substring(new Uri(prefix).AbsolutePath.Length);
            string body = new StreamReader(request.InputStream).ReadToEnd();
            Console.WriteLine("{0} {1} Authorization: {2} {3}", request.HttpMethod, route, request.Headers["Authorization"], body);

            if (request.HttpMethod == "POST" && route == "LicenseAuth/request")
            {
                Reply(context, 200, JsonConvert.SerializeObject(Request(JsonConvert.DeserializeObject<RequestLicenseDTO>(body))));
            }
            else if (request.HttpMethod == "POST" && route == "LicenseAuth/free")
            {
                FreeLicenseDTO free = JsonConvert.DeserializeObject<FreeLicenseDTO>(body);
                // It holds no seat, so there is nothing to free.
                if (free.Validate())
                    Reply(context, 200, "false");
                else
                    Reply(context, 400, free.Error);
            }
            else if (request.HttpMethod == "GET" && route.StartsWith("LicenseAuth/programs/"))
            {
                Reply(context, 200, "[]");
            }
            else if (request.HttpMethod == "GET" && route == "LicenseAuth/health")
            {
                Reply(context, 200, "OK");
            }
            else if (request.HttpMethod == "GET" && route.StartsWith("LicenseAuth/update/"))
            {
                Update(context, route.Substring("LicenseAuth/update/".Length));
            }
            else if (request.HttpMethod == "GET" && route.StartsWith("LicenseAuth/download/") && updates != null)
            {
                string file = Path.Combine(updates, Path.GetFileName(route));
                if (File.Exists(file))
                    Reply(context, 200, File.ReadAllBytes(file));
                else
                    Reply(context, 404, "Not found");
            }
            else
            {
                Reply(context, 404, "Not found");
            }
        }

        private static LicenseInfoResponseDTO Request(RequestLicenseDTO dto)
        {
            LicenseInfoResponseDTO info = new LicenseInfoResponseDTO { UserId = dto.UserId };
            if (!dto.Validate())
            {
                info.IsOk = false;
                info.Error = dto.Error;
                return info;
            }
            info.MachineId = dto.MachineId;
            info.ServerTime = DateTime.UtcNow.Ticks;
            foreach (string program in dto.Programs)
            {
                info.LicensedProgs.Add(new LicenseResposne
                {
                    Program = program,
                    Status = (int)Responses.LICENSE.LICENSE_NOT_OWNED,
                    Description = "Licence for " + program + " refused: the licence server stand-in grants no licences"
                });
            }
            return info;
        }

        /// <summary>
        /// The highest version among files named {program}-{version}.{ext} in the updates folder.
        /// </summary>
        private static void Update(HttpListenerContext context, string program)
        {
            var newest = (updates == null || !Directory.Exists(updates) ? new string[0] : Directory.GetFiles(updates, program + "-*"))
                .Select(path => Path.GetFileName(path))
                .Select(name => new { name, version = Path.GetFileNameWithoutExtension(name).Substring(program.Length + 1) })
                .Where(file => Version.TryParse(file.version, out _))
                .OrderByDescending(file => Version.Parse(file.version))
                .FirstOrDefault();
            if (newest == null)
            {
                Reply(context, 404, "No update");
                return;
            }
            Reply(context, 200, JsonConvert.SerializeObject(new { Version = newest.version, DownloadUrl = prefix + "LicenseAuth/download/" + newest.name }));
        }

        private static void Reply(HttpListenerContext context, int status, string text)
        {
            Reply(context, status, Encoding.UTF8.GetBytes(text));
        }

        private static void Reply(HttpListenerContext context, int status, byte[] data)
        {
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(data, 0, data.Length);
            Console.WriteLine("  -> " + status);
        }
    }
}
