// Stand-in for SharpDX.DirectInput (SharpDX 4.x): only the members LanveVio uses.
// No DirectInput here: GetDevices lists only devices a caller attached with DirectInput.AttachDevice,
// and a joystick's buffered data is whatever the caller fed with DirectInput.Feed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace SharpDX.DirectInput
{
    public enum DeviceType { Joystick = 20, Gamepad = 21 }

    [Flags]
    public enum DeviceEnumerationFlags { AllDevices = 0 }

    public enum JoystickOffset
    {
        X = 0, Y = 4, Z = 8, RotationX = 12, RotationY = 16, PointOfViewControllers0 = 32,
        Buttons0 = 48, Buttons1, Buttons2, Buttons3, Buttons4, Buttons5, Buttons6, Buttons7, Buttons8, Buttons9
    }

    public class DeviceInstance
    {
        public Guid InstanceGuid { get; internal set; }
        public string InstanceName { get; internal set; }
        internal DeviceType Type;
        internal ConcurrentQueue<JoystickUpdate> Fila = new ConcurrentQueue<JoystickUpdate>();
    }

    public struct JoystickUpdate
    {
        public JoystickOffset Offset { get; set; }
        public int Value { get; set; }
        public override string ToString() => $"Offset: {Offset}, Value: {Value}";
    }

    public class EffectInfo
    {
        public string Name { get; internal set; }
    }

    public class JoystickProperties
    {
        public int BufferSize { get; set; }
    }

    public class DirectInput
    {
        private static readonly List<DeviceInstance> Anexados = new List<DeviceInstance>();

        /// <summary>Attaches a device (for tests); its input comes from Feed.</summary>
        public static Guid AttachDevice(DeviceType type, string name)
        {
            var d = new DeviceInstance { InstanceGuid = Guid.NewGuid(), InstanceName = name, Type = type };
            lock (Anexados) Anexados.Add(d);
            return d.InstanceGuid;
        }

        public static void DetachDevice(Guid instance)
        {
            lock (Anexados) Anexados.RemoveAll(x => x.InstanceGuid == instance);
        }

        /// <summary>Queues one input event (axis position, POV hundredths of a degree, or button 0/128).</summary>
        public static void Feed(Guid instance, JoystickOffset offset, int value)
        {
            var d = Buscar(instance) ?? throw new ArgumentException("Device not attached.", nameof(instance));
            d.Fila.Enqueue(new JoystickUpdate { Offset = offset, Value = value });
        }

        internal static DeviceInstance Buscar(Guid instance)
        {
            lock (Anexados) return Anexados.FirstOrDefault(x => x.InstanceGuid == instance);
        }

        public IList<DeviceInstance> GetDevices(DeviceType deviceType, DeviceEnumerationFlags flags)
        {
            lock (Anexados) return Anexados.Where(x => x.Type == deviceType).ToList();
        }
    }

    public class Joystick
    {
        private readonly Guid instancia;
        private bool adquirido;

        public JoystickProperties Properties { get; } = new JoystickProperties { BufferSize = 0 };

        /// <summary>
        /// When the GUID is not attached, this stub throws InvalidOperationException, and so do
        /// Acquire, Poll and GetBufferedData when the device is lost. SharpDX raises DirectInput
        /// failure codes as SharpDXException instead.
        /// </summary>
        public Joystick(DirectInput directInput, Guid deviceGuid)
        {
            if (DirectInput.Buscar(deviceGuid) == null) throw new InvalidOperationException("DIERR_DEVICENOTREG: device not registered.");
            instancia = deviceGuid;
        }

        /// <summary>
        /// Always an empty list in this stub, whereas SharpDX lists the force-feedback effects the
        /// device supports.
        /// </summary>
        public IList<EffectInfo> GetEffects() => new List<EffectInfo>();

        public void Acquire()
        {
            Dispositivo();
            adquirido = true;
        }

        public void Poll()
        {
            Dispositivo();
            if (!adquirido) throw new InvalidOperationException("DIERR_NOTACQUIRED: device not acquired.");
        }

        public JoystickUpdate[] GetBufferedData()
        {
            var d = Dispositivo();
            if (Properties.BufferSize <= 0) throw new InvalidOperationException("DIERR_NOTBUFFERED: buffer size not set.");
            var dados = new List<JoystickUpdate>();
            while (dados.Count < Properties.BufferSize && d.Fila.TryDequeue(out var u)) dados.Add(u);
            return dados.ToArray();
        }

        private DeviceInstance Dispositivo()
        {
            return DirectInput.Buscar(instancia) ?? throw new InvalidOperationException("DIERR_INPUTLOST: device disconnected.");
        }
    }
}
