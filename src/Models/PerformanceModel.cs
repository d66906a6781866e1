/*
 * Samples CPU, GPU, RAM and disk figures through OpenHardwareMonitor, along with process and
 * thread-pool counts. All instances share one static Computer. The first constructor creates and
 * opens it. AtualizarDadosPerformance then, at most about once a second, walks the sensors of each
 * hardware item, picks fixed sensor names and stores the values for PerformanceStr to format.
 * Clone copies the stored values into an instance that reuses the same Computer.
 */
using System;
using System.Threading;
using Hardware = OpenHardwareMonitor.Hardware;
namespace LanveVio.Models
{
    public class PerformanceModel
    {
        /// <summary>
        /// Set at construction, so calls made in the first second after creating an instance
        /// refresh nothing.
        /// </summary>
        private DateTime UltimaLeituraPerformance = DateTime.Now;


        /// <summary>
        /// Static, so only the first construction sets up hardware access; later instances, clones
        /// included, reuse it.
        /// </summary>
        static Hardware.Computer computer;
        public PerformanceModel()
        {
            if (computer == null)
            {
                // instanciar o  OpenHardwareMonitor
                computer = new Hardware.Computer()
                {
                    CPUEnabled = true,
                    GPUEnabled = true,
                    RAMEnabled = true,
                    HDDEnabled = true
                };

                // Exceptions from Open are caught and dropped, so the field keeps its instance
                // whether or not Open succeeded. Only the null checks in AtualizarDadosPerformance
                // stop sampling.
                try
                {
                    computer.Open();
                }
                catch (ArgumentOutOfRangeException) { }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Null means no refresh has run yet, or the matching sensor was missing in the last
        /// refresh.
        /// </summary>
        public float? CPU_load { get; set; }
        public float? GPU_load { get; set; }
        public float? HDD_load { get; set; }
        public float? RAM_usage { get; set; }
        public float? CPU_temp { get; set; }
        public float? GPU_temp { get; set; }
        public int ActiveThreads { get; set; }
        public int WorkerThreads { get; set; }
        public int CompletionPortThreads { get; set; }
        public int MaxWorkerThreads { get; set; }
        public int MaxCompletionPortThreads { get; set; }

        /// <summary>
        /// Rebuilt from the current values on every read.
        /// </summary>
        public string PerformanceStr => FuncoesGlobais.MontarStringPerformance(GPU_load, CPU_load, RAM_usage, GPU_temp, CPU_temp, HDD_load);

        public void AtualizarDadosPerformance()
        {
            if (computer == null || computer.Hardware == null) return;

            // Atualiza os valores de performance a cada 1 segundo
            if (DateTime.Now > UltimaLeituraPerformance.AddSeconds(1))
            {
                UltimaLeituraPerformance = DateTime.Now;

                // All six readings restart at null on each refresh. A value whose sensor is absent
                // therefore becomes null instead of keeping its old value.
                float? cpuLoad = null, gpuLoad = null, hddLoad = null, ramUsage = null, cpuTemp = null, gpuTemp = null;
                foreach (var item in computer.Hardware)
                {
                    // Refreshes this item's sensor values before they are read below.
                    item.Update();

                    if (item.HardwareType == Hardware.HardwareType.CPU)
                    {
                        foreach (var sensor in item.Sensors)
                        {
                            if (sensor.SensorType == Hardware.SensorType.Load && sensor.Name == "CPU Total")
                            {
                                cpuLoad = sensor.Value;
                            }
                            if (sensor.SensorType == Hardware.SensorType.Temperature && sensor.Name == "CPU Package")
                            {
                                cpuTemp = sensor.Value;
                            }
                        }
                    }
                    // Both GPU vendors feed the same fields, so with several GPUs the last one
                    // visited wins.
                    if (item.HardwareType == Hardware.HardwareType.GpuNvidia || item.HardwareType == Hardware.HardwareType.GpuAti)
                    {
                        foreach (var sensor in item.Sensors)
                        {
                            if (sensor.SensorType == Hardware.SensorType.Load && sensor.Name == "GPU Core")
                            {
                                gpuLoad = sensor.Value;
                            }
                            // Load and temperature share the name "GPU Core"; only the SensorType
                            // check tells them apart.
                            if (sensor.SensorType == Hardware.SensorType.Temperature && sensor.Name == "GPU Core")
                            {
                                gpuTemp = sensor.Value;
                            }
                        }
                    }                   

                    if (item.HardwareType == Hardware.HardwareType.RAM)
                    {
                        foreach (var sensor in item.Sensors)
                        {
                            if (sensor.SensorType == Hardware.SensorType.Load && sensor.Name == "Memory")
                            {
                                ramUsage = sensor.Value;
                            }                     
                        }
                    }
                    // With several drives, the used-space value of the last drive visited is the
                    // one kept.
                    if (item.HardwareType == Hardware.HardwareType.HDD)
                    {
                        foreach (var sensor in item.Sensors)
                        {
                            if (sensor.SensorType == Hardware.SensorType.Load && sensor.Name == "Used Space")
                            {
                                hddLoad = sensor.Value;
                            }
                        }
                    }
                }

                // Counts every OS thread of the process, not only thread-pool threads.
                int activeThreads = System.Diagnostics.Process.GetCurrentProcess().Threads.Count;

                // These are available counts, not busy ones. For example, 32767 max workers with
                // 32760 available means 7 are in use.
                ThreadPool.GetAvailableThreads(out int workerThreads, out int completionPortThreads);
                ThreadPool.GetMaxThreads(out int maxWorkerThreads, out int maxCompletionPortThreads);

                
                // All fields are written together after the loop, so until then readers see the
                // previous refresh.
                this.CPU_load = cpuLoad;
                this.GPU_load = gpuLoad;
                this.HDD_load = hddLoad;
                this.RAM_usage = ramUsage;
                this.CPU_temp = cpuTemp;
                this.GPU_temp = gpuTemp;
                this.ActiveThreads = activeThreads;
                this.WorkerThreads = workerThreads;
                this.MaxWorkerThreads = maxWorkerThreads;
                this.CompletionPortThreads = completionPortThreads;
                this.MaxCompletionPortThreads = maxCompletionPortThreads;
            }
        }
        /// <summary>
        /// Runs the constructor, which skips hardware setup because the static Computer already
        /// exists. UltimaLeituraPerformance is not copied: it becomes the clone's creation time, so
        /// the clone refreshes nothing during its first second.
        /// </summary>
        public PerformanceModel Clone()
        {
            return new PerformanceModel()
            {
                ActiveThreads = this.ActiveThreads,
                CompletionPortThreads = this.CompletionPortThreads,
                MaxWorkerThreads = this.MaxWorkerThreads,
                MaxCompletionPortThreads = this.MaxCompletionPortThreads,
                CPU_load = this.CPU_load,
                GPU_load = this.GPU_load,
                RAM_usage = this.RAM_usage,
                CPU_temp = this.CPU_temp,
                GPU_temp = this.GPU_temp,
                HDD_load = this.HDD_load,
                WorkerThreads = this.WorkerThreads,
            };
        }

    }
}
