"""Stand-in for the map scripts that the program starts through PythonService.RunScript
(versioned files from the server), one role by the name it runs under:

- map_load-<versão>.py (ScriptMapConverter), with the arguments of MapasService.CarregarMapa
  (folder, name, output file, map page, GPS topic, street-selection topic, dynamic-trajectory
  topic, "1" for a GeoJSON map / "0" for a shapefile): reads the GeoJSON map, writes the streets
  (its LineStrings, one feature per street, with their length) as the FeatureCollection the
  program reads (CarregarDadosMapa) and a plain HTML page of them (MapaUrl), then exits;
- map_follow-<versão>.py (ScriptMapFollower): the same, then stays and relays the MQTT topics
  into the page: the robot's GPS position, the dynamic trajectory and the selected streets;
- gps_viewer-<versão>.py (ScriptMapGPS, arguments "1" "1" "1" page GPS-topic): a page with the
  GPS positions received on the topic.

Shapefiles are not read. Files go to Python/Output beside the Python/Scripts folder it runs
from. Standard library only; MQTT through standin.Mqtt. Ends with the program that started it.
"""
import html
import json
import math
import os
import select
import sys
import time

from standin import Mqtt

SAIDA = os.path.join(os.path.dirname(os.path.abspath(sys.argv[0])), '..', 'Output')


def comprimento(coords):
    return sum(math.hypot((b[0] - a[0]) * 111320 * math.cos(math.radians(a[1])), (b[1] - a[1]) * 111320)
               for a, b in zip(coords, coords[1:]))


def ruas(mapa):
    """As ruas do mapa: cada LineString (as de MultiLineString também) vira uma feature."""
    linhas = []
    for f in mapa.get('features', []):
        g = f.get('geometry') or {}
        partes = [g['coordinates']] if g.get('type') == 'LineString' else g.get('coordinates', []) if g.get('type') == 'MultiLineString' else []
        for coords in partes:
            props = f.get('properties') or {}
            linhas.append({'type': 'Feature', 'geometry': {'type': 'LineString', 'coordinates': [c[:2] for c in coords]},
                           'properties': {'Id': str(props.get('Id', len(linhas) + 1)), 'Name': props.get('Name', ''),
                                          'Length': round(comprimento(coords), 2), 'Dist1': props.get('Dist1', 0), 'Dist2': props.get('Dist2', 0)}})
    return {'type': 'FeatureCollection', 'features': linhas}


class Pagina:
    """A página do mapa: as ruas em SVG (as selecionadas em destaque), a trajetória dinâmica e a
    posição do robô; recarrega-se a cada segundo enquanto o script a acompanha."""

    def __init__(self, arquivo, colecao, acompanhar):
        self.arquivo, self.colecao, self.acompanhar = arquivo, colecao, acompanhar
        self.selecionadas, self.trajetoria, self.posicoes = [], [], []
        self.escrever()

    def escrever(self):
        linhas = [f['geometry']['coordinates'] for f in self.colecao['features']]
        pontos = [c for l in linhas for c in l] + [p[:2] for p in self.posicoes] + self.trajetoria
        x0, x1 = min((p[0] for p in pontos), default=0), max((p[0] for p in pontos), default=1)
        y0, y1 = min((p[1] for p in pontos), default=0), max((p[1] for p in pontos), default=1)
        escala = 560 / max(x1 - x0, y1 - y0, 1e-9)

        def xy(p):
            return '%.1f,%.1f' % (20 + (p[0] - x0) * escala, 580 - (p[1] - y0) * escala)
        svg = ['<polyline points="%s" fill="none" stroke="%s" stroke-width="4"><title>%s</title></polyline>'
               % (' '.join(map(xy, l)), 'orange' if str(i) in self.selecionadas else 'green', i) for i, l in enumerate(linhas)]
        if self.trajetoria:
            svg.append('<polyline points="%s" fill="none" stroke="blue" stroke-dasharray="4"/>' % ' '.join(map(xy, self.trajetoria)))
        svg += ['<circle cx="%s" cy="%s" r="6" fill="red"/>' % tuple(xy(p).split(',')) for p in self.posicoes[-1:]]
        svg.append('<polyline points="%s" fill="none" stroke="red"/>' % ' '.join(map(xy, self.posicoes)))
        with open(self.arquivo + '.tmp', 'w') as f:
            f.write('<!DOCTYPE html><html><head><meta charset="utf-8">%s<title>Mapa</title></head><body>'
                    '<svg width="600" height="600">%s</svg><p>%d ruas; posição: %s</p></body></html>'
                    % ('<meta http-equiv="refresh" content="1">' if self.acompanhar else '', ''.join(svg),
                       len(linhas), html.escape(json.dumps(self.posicoes[-1:]))))
        os.replace(self.arquivo + '.tmp', self.arquivo)


def acompanhar(pagina, topico_gps, topico_selecao=None, topico_trajetoria=None):
    pai = os.getppid()
    mqtt = Mqtt([t for t in (topico_gps, topico_selecao, topico_trajetoria) if t])
    ultimo_ping = time.time()
    while os.getppid() == pai:  # termina com o programa que o iniciou
        if select.select([mqtt.s], [], [], 1)[0]:
            for topico, texto in mqtt.recebidas():
                try:
                    valor = json.loads(texto)
                    if topico == topico_gps:
                        pagina.posicoes = (pagina.posicoes + [[valor['Longitude'], valor['Latitude'], valor.get('Orientacao', 0)]])[-500:]
                    elif topico == topico_selecao:  # o programa publica o texto "[0,2]" como string JSON
                        pagina.selecionadas = [str(x) for x in json.loads(valor if isinstance(valor, str) else json.dumps(valor))]
                    elif topico == topico_trajetoria:
                        pagina.trajetoria = [[p['Longitude'], p['Latitude']] for p in valor]
                except (ValueError, KeyError, TypeError) as ex:
                    print('[mapas] mensagem ignorada em %s: %s' % (topico, ex), flush=True)
                    continue
                pagina.escrever()
        if time.time() - ultimo_ping > 30:
            mqtt.pacote(0xC0, b'')
            ultimo_ping = time.time()


def main(args):
    papel = os.path.basename(sys.argv[0]).split('-')[0]
    os.makedirs(SAIDA, exist_ok=True)
    if papel == 'gps_viewer':
        acompanhar(Pagina(os.path.join(SAIDA, args[3]), ruas({}), True), args[4])
        return 0
    pasta, nome, saida, pagina, topico_gps, topico_selecao, topico_trajetoria, eh_json = args[:8]
    if eh_json != '1':
        print('[mapas] shapefile não é lido por este substituto: use um mapa GeoJSON', flush=True)
        return 1
    with open(os.path.join(pasta, nome + '.json'), encoding='utf-8-sig') as f:
        colecao = ruas(json.load(f))
    with open(os.path.join(SAIDA, saida), 'w', encoding='utf-8') as f:
        json.dump(colecao, f)
    pagina = Pagina(os.path.join(SAIDA, pagina), colecao, papel == 'map_follow')
    print('[mapas] %d ruas de %s' % (len(colecao['features']), nome), flush=True)
    if papel == 'map_follow':
        acompanhar(pagina, topico_gps, topico_selecao, topico_trajetoria)
    return 0


if __name__ == '__main__':
    sys.exit(main(sys.argv[1:]))
