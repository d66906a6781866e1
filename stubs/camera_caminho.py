"""Stand-in for the street detector script (street_detector-<versão>.py, versioned file from the
server, PythonService.ScriptStreetDetector) that the camera test screen (frmSenCamera) starts
through CameraService.IniciarCamera and PythonService.RunScript, with the arguments camera index,
stream port and MQTT topic. Every half second it publishes on that topic one frame of that camera
as the program reads it (CameraCoordenadasFrameModel), stamped with the current time; its objects
are those in the JSON file $STANDINS/camera_caminho.json (a list of {id, descricao, x, y, altura,
largura, confianca}), read anew for each frame; none without that file. No image is captured
(x_max, y_max 0) and no stream is served. Standard library only; MQTT through standin.Mqtt. Ends
with the program that started it.
"""
import json
import os
import sys
import time

from standin import Mqtt


def objetos():
    try:
        with open(os.path.join(os.environ.get('STANDINS', '/tmp/lanvevio-standins'), 'camera_caminho.json'), encoding='utf-8') as f:
            return json.load(f)
    except (OSError, ValueError):
        return []


def main(args):
    indice, _porta, topico = args[:3]
    pai = os.getppid()
    mqtt = Mqtt()
    while os.getppid() == pai:  # termina com o programa que o iniciou
        time.sleep(0.5)
        quadro = {'timestamp': time.time(), 'x_max': 0, 'y_max': 0, 'objetos': objetos(), 'device_data': {'Index': int(indice)}}
        mqtt.publicar(topico, json.dumps(quadro))
    return 0


if __name__ == '__main__':
    sys.exit(main(sys.argv[1:]))
