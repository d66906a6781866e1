// Stand-in for AForge.Video and AForge.Video.DirectShow (AForge.NET 2.2): only the members LanveVio uses.
// No DirectShow here: video input devices are the V4L2 nodes listed in /sys/class/video4linux
// (none on a machine without a camera), then those a caller attached with
// FilterInfoCollection.AttachDevice. There is no capture backend, so a started device
// delivers no frames; it runs until stopped or until its device node is gone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;

namespace AForge.Video
{
    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame) { Frame = frame; }
        public Bitmap Frame { get; }
    }

    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);
}

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public FilterInfo(string name, string monikerString) { Name = name; MonikerString = monikerString; }
        public string Name { get; }
        public string MonikerString { get; }
    }

    public class FilterInfoCollection : CollectionBase
    {
        private static readonly List<FilterInfo> Anexados = new List<FilterInfo>();

        /// <summary>Attaches a video input device (for tests), listed after the machine's own.</summary>
        public static void AttachDevice(string name, string monikerString)
        {
            lock (Anexados) Anexados.Add(new FilterInfo(name, monikerString));
        }

        public static void DetachDevice(string monikerString)
        {
            lock (Anexados) Anexados.RemoveAll(x => x.MonikerString == monikerString);
        }

        public FilterInfoCollection(Guid category)
        {
            const string sys = "/sys/class/video4linux";
            if (category != FilterCategory.VideoInputDevice) return;
            foreach (var dir in Directory.Exists(sys) ? Directory.GetDirectories(sys, "video*").OrderBy(x => x) : Enumerable.Empty<string>())
            {
                string arq = Path.Combine(dir, "name");
                string nome = File.Exists(arq) ? File.ReadAllText(arq).Trim() : Path.GetFileName(dir);
                InnerList.Add(new FilterInfo(nome, "/dev/" + Path.GetFileName(dir)));
            }
            lock (Anexados) InnerList.AddRange(Anexados);
        }
    }

    public class VideoCaptureDevice
    {
        private readonly string moniker;
        private Thread thread;
        private ManualResetEvent parar;

        public VideoCaptureDevice(string deviceMoniker) { moniker = deviceMoniker; }

        public event NewFrameEventHandler NewFrame;

        public bool IsRunning => thread != null && thread.IsAlive;

        public void Start()
        {
            if (IsRunning) return;
            parar = new ManualResetEvent(false);
            thread = new Thread(() =>
            {
                while (File.Exists(moniker) && !parar.WaitOne(100)) { }
            }) { IsBackground = true, Name = moniker };
            thread.Start();
        }

        public void Stop()
        {
            if (!IsRunning) return;
            parar.Set();
            thread.Join();
        }
    }
}
