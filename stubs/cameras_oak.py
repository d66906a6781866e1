"""Stand-in for the OAK camera list script (list_oak-<versão>.py, versioned file from the server)
that OAKCameraService runs through PythonService.RunScriptWithCallback: prints the JSON list of
the OAK (Luxonis, USB vendor 03e7) devices attached to this machine, as the program parses it
(OAKCameraModel); on a machine without them, an empty list. Standard library only.
"""
import glob
import json
import os


def ler(pasta, campo):
    try:
        with open(os.path.join(pasta, campo)) as f:
            return f.read().strip()
    except OSError:
        return None


cameras = [{'Id': ler(p, 'serial') or os.path.basename(p), 'Name': ler(p, 'product') or 'OAK', 'State': 'X_LINK_UNBOOTED',
            'Usb_Speed': ler(p, 'speed')}
           for p in sorted(glob.glob('/sys/bus/usb/devices/*')) if ler(p, 'idVendor') == '03e7']
print(json.dumps(cameras))
