// Stand-in for OpenHardwareMonitorLib (namespace OpenHardwareMonitor.Hardware): only the members LanveVio uses.
// Reads the host's own figures: CPU load from /proc/stat, CPU package temperature from
// /sys/class/thermal (x86_pkg_temp zone), memory load from /proc/meminfo and used space of the
// program's drive. No GPU is reported (no NVAPI/ADL here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OpenHardwareMonitor.Hardware
{
    public enum HardwareType { CPU, RAM, GpuNvidia, GpuAti, HDD }

    public enum SensorType { Temperature, Load }

    public interface ISensor
    {
        string Name { get; }
        SensorType SensorType { get; }
        float? Value { get; }
    }

    public interface IHardware
    {
        HardwareType HardwareType { get; }
        ISensor[] Sensors { get; }
        void Update();
    }

    internal class Sensor : ISensor
    {
        public Sensor(string name, SensorType type) { Name = name; SensorType = type; }
        public string Name { get; }
        public SensorType SensorType { get; }
        public float? Value { get; set; }
    }

    internal class HardwareLocal : IHardware
    {
        private readonly Action<Sensor[]> atualizar;
        public HardwareLocal(HardwareType type, Action<Sensor[]> atualizar, params Sensor[] sensors)
        {
            HardwareType = type; this.atualizar = atualizar; Sensors = sensors;
        }
        public HardwareType HardwareType { get; }
        public ISensor[] Sensors { get; }
        public void Update()
        {
            try { atualizar((Sensor[])Sensors); }
            catch (IOException) { foreach (var s in (Sensor[])Sensors) s.Value = null; }
        }
    }

    public class Computer
    {
        public bool CPUEnabled { get; set; }
        public bool GPUEnabled { get; set; }
        public bool RAMEnabled { get; set; }
        public bool HDDEnabled { get; set; }
        public IHardware[] Hardware { get; private set; } = new IHardware[0];

        public void Open()
        {
            var lista = new List<IHardware>();
            if (CPUEnabled && File.Exists("/proc/stat")) lista.Add(Cpu());
            if (RAMEnabled && File.Exists("/proc/meminfo"))
                lista.Add(new HardwareLocal(HardwareType.RAM, s =>
                {
                    var info = File.ReadAllLines("/proc/meminfo").Select(l => l.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        .Where(p => p.Length > 1).ToDictionary(p => p[0], p => double.Parse(p[1]));
                    // Only the Memory load sensor is given here, while the library's RAM hardware
                    // also reports used and available memory.
                    s[0].Value = (float)(100 * (info["MemTotal"] - info["MemAvailable"]) / info["MemTotal"]);
                }, new Sensor("Memory", SensorType.Load)));
            if (HDDEnabled)
                lista.Add(new HardwareLocal(HardwareType.HDD, s =>
                {
                    var d = new DriveInfo(Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory));
                    s[0].Value = d.TotalSize > 0 ? (float)(100.0 * (d.TotalSize - d.TotalFreeSpace) / d.TotalSize) : (float?)null;
                }, new Sensor("Used Space", SensorType.Load)));
            Hardware = lista.ToArray();
        }

        private static IHardware Cpu()
        {
            long[] anterior = LerCpu();
            string zona = Directory.Exists("/sys/class/thermal")
                ? Directory.GetDirectories("/sys/class/thermal", "thermal_zone*").FirstOrDefault(z => File.Exists(z + "/type") && File.ReadAllText(z + "/type").Trim() == "x86_pkg_temp")
                : null;
            // Only the total load and the package temperature are given here, while the library's
            // CPU hardware also reports a load and, on supported processors, a temperature for
            // each core.
            var sensores = new List<Sensor> { new Sensor("CPU Total", SensorType.Load) };
            if (zona != null) sensores.Add(new Sensor("CPU Package", SensorType.Temperature));
            return new HardwareLocal(HardwareType.CPU, s =>
            {
                long[] atual = LerCpu();
                long total = atual[0] - anterior[0], ocioso = atual[1] - anterior[1];
                if (total > 0) s[0].Value = (float)(100.0 * (total - ocioso) / total);
                anterior = atual;
                if (zona != null) s[1].Value = float.Parse(File.ReadAllText(zona + "/temp").Trim()) / 1000f;
            }, sensores.ToArray());
        }

        // {total jiffies, idle + iowait jiffies} from the aggregate "cpu" line.
        private static long[] LerCpu()
        {
            var v = File.ReadLines("/proc/stat").First().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Take(8).Select(long.Parse).ToArray();
            return new[] { v.Sum(), v[3] + v[4] };
        }
    }
}
