/*
 * Shows a borderless, topmost splash window on its own STA thread with a message loop, so the
 * calling thread stays free during startup. ShowSplash starts that thread and waits briefly until
 * the form is shown. SetStatus marshals label updates onto the splash thread. CloseSplash closes
 * the form and ends the loop. The form and thread fields are shared state guarded by _lock, and
 * CloseSplash clears them so a later ShowSplash can start a new splash.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Versioning;
using System.Threading;
using Forms = System.Windows.Forms;

namespace LicenseVerifierLibrary.Tools
{
    /// <summary>
    /// Helper class for displaying the VELVORIX splash screen during application startup
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static class SplashScreenHelper
    {
        /// <summary>
        /// Created on the splash thread, so any access from other threads must go through Invoke or
        /// BeginInvoke.
        /// </summary>
        private static Forms.Form? _splashForm;
        private static Thread? _splashThread;
        private static readonly object _lock = new object();

        /// <summary>
        /// Show the splash screen with optional status message
        /// </summary>
        public static void ShowSplash(string statusMessage = "Loading...")
        {
            // The lock stays held during the wait below, so a concurrent caller blocks until the
            // first splash is shown or two seconds pass.
            lock (_lock)
            {
                if (_splashThread != null && _splashThread.IsAlive)
                {
                    return; // Already showing
                }

                // Set by the form's Shown event, or on error, so ShowSplash returns once the
                // window is actually visible.
                ManualResetEvent readyEvent = new ManualResetEvent(false);

                _splashThread = new Thread(() =>
                {
                    RunSplash(statusMessage, readyEvent);
                });
                // Windows Forms needs an STA thread to host the form and its message loop.
                _splashThread.SetApartmentState(ApartmentState.STA);
                // A background thread does not keep the process alive if CloseSplash is never
                // called.
                _splashThread.IsBackground = true;
                _splashThread.Start();

                // Wait up to 2 seconds for splash to show
                readyEvent.WaitOne(2000);
            }
        }

        /// <summary>
        /// Runs on the splash thread and blocks inside Application.Run until the form closes or
        /// ExitThread ends the loop.
        /// </summary>
        private static void RunSplash(string statusMessage, ManualResetEvent readyEvent)
        {
            try
            {
                _splashForm = CreateSplashForm(statusMessage);

                // Handle Shown event to signal ready
                _splashForm.Shown += (s, e) =>
                {
                    readyEvent.Set();
                };

                // Starts this thread's own message loop; the form only responds to Invoke calls
                // while this loop runs.
                Forms.Application.Run(_splashForm);
            }
            catch
            {
                // Signal ready even on error so caller doesn't wait forever
                readyEvent.Set();
            }
        }

        /// <summary>
        /// Update the status message on the splash screen
        /// </summary>
        public static void SetStatus(string message)
        {
            // Returns quietly if no splash exists yet or it has already been closed.
            lock (_lock)
            {
                if (_splashForm == null || _splashForm.IsDisposed) return;

                try
                {
                    // From any other thread, BeginInvoke queues the update without waiting for the
                    // splash thread.
                    if (_splashForm.InvokeRequired)
                    {
                        _splashForm.BeginInvoke(new Action(() => UpdateStatusLabel(message)));
                    }
                    else
                    {
                        UpdateStatusLabel(message);
                    }
                }
                catch
                {
                    // Ignore if form is closing
                }
            }
        }

        /// <summary>
        /// Finds the label by its name "statusLabel", which CreateSplashForm assigns; it must run
        /// on the splash thread.
        /// </summary>
        private static void UpdateStatusLabel(string message)
        {
            if (_splashForm == null) return;

            foreach (Forms.Control control in _splashForm.Controls)
            {
                if (control is Forms.Label label && label.Name == "statusLabel")
                {
                    label.Text = message;
                    return;
                }
            }
        }

        /// <summary>
        /// Close the splash screen
        /// </summary>
        public static void CloseSplash()
        {
            // Copies taken under the lock so the close work below runs after the lock is released.
            Forms.Form? formToClose = null;
            Thread? threadToClose = null;

            lock (_lock)
            {
                if (_splashForm == null || _splashForm.IsDisposed) return;

                formToClose = _splashForm;
                threadToClose = _splashThread;
                // Clearing the fields makes SetStatus ignore later calls and lets ShowSplash start
                // a new splash.
                _splashForm = null;
                _splashThread = null;
            }

            try
            {
                if (formToClose != null && !formToClose.IsDisposed)
                {
                    // Invoke blocks until the splash thread has closed the form and ended its
                    // message loop.
                    if (formToClose.InvokeRequired)
                    {
                        formToClose.Invoke(new Action(() =>
                        {
                            try
                            {
                                formToClose.Close();
                                // Ends the Application.Run loop on the splash thread so that
                                // thread can finish.
                                Forms.Application.ExitThread();
                            }
                            catch { }
                        }));
                    }
                    else
                    {
                        formToClose.Close();
                        Forms.Application.ExitThread();
                    }
                }

                // Wait a bit for the thread to exit cleanly
                if (threadToClose != null && threadToClose.IsAlive)
                {
                    // Waits at most one second, so a stuck splash thread cannot hang the caller.
                    threadToClose.Join(1000);
                }
            }
            catch
            {
                // Ignore errors during close
            }
        }

        /// <summary>
        /// Builds a 500 x 350 window; AdjustFormSize resizes it when an image is found.
        /// </summary>
        private static Forms.Form CreateSplashForm(string statusMessage)
        {
            var form = new Forms.Form
            {
                FormBorderStyle = Forms.FormBorderStyle.None,
                StartPosition = Forms.FormStartPosition.CenterScreen,
                TopMost = true,
                ShowInTaskbar = false,
                BackColor = Color.White,
                Size = new Size(500, 350)
            };

            // Create picture box for image
            var pictureBox = new Forms.PictureBox
            {
                Dock = Forms.DockStyle.Fill,
                SizeMode = Forms.PictureBoxSizeMode.Zoom,
                BackColor = Color.Transparent
            };

            // Create status label
            var statusLabel = new Forms.Label
            {
                Name = "statusLabel",
                Text = statusMessage,
                Dock = Forms.DockStyle.Bottom,
                Height = 25,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 9F, FontStyle.Regular),
                ForeColor = Color.FromArgb(80, 80, 80),
                BackColor = Color.White
            };

            // Create progress bar
            var progressBar = new Forms.ProgressBar
            {
                Dock = Forms.DockStyle.Bottom,
                Height = 5,
                Style = Forms.ProgressBarStyle.Marquee,
                MarqueeAnimationSpeed = 30
            };

            // Docking runs from the last-added control back, so the progress bar sits at the very
            // bottom, the label above it, and the picture fills what remains.
            form.Controls.Add(pictureBox);
            form.Controls.Add(statusLabel);
            form.Controls.Add(progressBar);

            // Try to load the splash image
            var image = LoadSplashImage();
            // Without an image, the form keeps its default size and shows only the white
            // background, label and progress bar.
            if (image != null)
            {
                pictureBox.Image = image;

                // Adjust form size to image aspect ratio (max 600x450)
                AdjustFormSize(form, image);
            }

            // Add border
            form.Paint += (s, e) =>
            {
                // Draws a one-pixel grey frame; width and height minus 1 keep the right and bottom
                // edges inside the form.
                using (var pen = new Pen(Color.FromArgb(200, 200, 200), 1))
                {
                    e.Graphics.DrawRectangle(pen, 0, 0, form.Width - 1, form.Height - 1);
                }
            };

            return form;
        }

        /// <summary>
        /// Searches embedded resources first, then the entry assembly's folder and the desktop; it
        /// returns null if nothing is found or loading fails.
        /// </summary>
        private static Image? LoadSplashImage()
        {
            try
            {
                // Try to load from embedded resource first
                var assembly = Assembly.GetExecutingAssembly();
                var resourceNames = assembly.GetManifestResourceNames();

                foreach (var name in resourceNames)
                {
                    // Matches by suffix, ignoring case, because manifest resource names carry a
                    // namespace prefix.
                    if (name.EndsWith("velvorix_splash.png", StringComparison.OrdinalIgnoreCase))
                    {
                        using (var stream = assembly.GetManifestResourceStream(name))
                        {
                            if (stream != null)
                            {
                                // The copy no longer needs the stream, which is closed here.
                                using (var loaded = Image.FromStream(stream))
                                {
                                    return new Bitmap(loaded);
                                }
                            }
                        }
                    }
                }

                // Try to load from file in various locations
                string[] possiblePaths = new[]
                {
                    Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location ?? Assembly.GetExecutingAssembly().Location)!, "velvorix_splash.png"),
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "velvorix_splash.png")
                };

                // Paths are tried in order, and the first existing file wins.
                foreach (var path in possiblePaths)
                {
                    if (File.Exists(path))
                    {
                        // Loaded directly from the file, unlike the resource branch, which copies
                        // into a new Bitmap.
                        return Image.FromFile(path);
                    }
                }
            }
            catch
            {
                // Ignore errors, return null if image cannot be loaded
            }

            return null;
        }

        /// <summary>
        /// Fits the image inside 600 x 450 and adds 30 pixels of height for the 25-pixel label and
        /// the 5-pixel progress bar.
        /// </summary>
        private static void AdjustFormSize(Forms.Form form, Image image)
        {
            if (image == null) return;

            int maxWidth = 600;
            int maxHeight = 450;

            int imgWidth = image.Width;
            int imgHeight = image.Height;

            // Scale down if too large
            if (imgWidth > maxWidth || imgHeight > maxHeight)
            {
                // The smaller ratio keeps the aspect ratio, for example 1200 x 600 gives min(0.5,
                // 0.75) = 0.5, so the image becomes 600 x 300 and the form 600 x 330.
                float ratio = Math.Min((float)maxWidth / imgWidth, (float)maxHeight / imgHeight);
                imgWidth = (int)(imgWidth * ratio);
                imgHeight = (int)(imgHeight * ratio);
            }

            // Set form size with some padding for the bottom bar
            form.Size = new Size(imgWidth, imgHeight + 30);
        }
    }
}
