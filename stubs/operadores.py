"""Stand-in for the Python AI side that the program starts itself (PythonService.RunScript):

- run as Python/Scripts/workers/main_async.py (OperadoresService; installed beside the program):
  the manager, visual, health, camera and weed workers over the program's Redis. Each publishes
  its heartbeat (ctx:dados_<worker>_worker, field "momento"), answers its command channel
  (cmd_rx:<worker> -> cmd_tx:<worker>), releases the operation in ctx:dados_operacao once the
  program has configured it and the modules it lists are connected, analyses the image it is
  given (EnviarImagemMock) and, during an automatic run, sends the steering setpoints towards
  the trajectory the program published, and a stop when the program finishes the run or when it
  finishes the run itself at the trajectory's end;
- run as mpc_controller-<versão>.py (ControladorMPCModel.Compute, versioned file from the
  server): prints the command for the pose it is given, a proportional rule on the heading
  error towards the trajectory the program published;
- run as weed_detector-<versão>.py or green_detector-<versão>.py (detection scripts the operation
  parameters name, versioned files from the server): `IMAGE [STRIPS]` prints the detections of
  the image, one vertical strip per nozzle (green areas at any amount for the green detector).

No neural network and no camera: the analyses are plain rules on the pixels of the image given
(JPEG read with djpeg, libjpeg-turbo-progs), and the camera worker lists in ctx:dados_cameras
the OAK cameras it plays (the path camera and two ground cameras, whose frames are those of that
image), with this machine's temperature and memory use. Standard library only; Redis over RESP.
"""
import base64
import json
import math
import os
import select
import socket
import struct
import subprocess
import sys
import time
import zlib

WORKERS = ('manager', 'visual', 'health', 'camera', 'weed')
MODULOS = {53: 'Imu', 100: 'Mov', 101: 'Dir', 102: 'Sen', 103: 'Atu', 104: 'Gps', 105: 'Pzm', 106: 'Lra',
           107: 'Wit', 108: 'Bld', 109: 'Mvd', 110: 'Mbs', 111: 'Mks', 112: 'Cam', 113: 'Knt', 114: 'A05',
           115: 'Mod', 116: 'Oid', 117: 'Snr', 118: 'Trj'}
# Enums do programa
NAO_INICIADO, PARAMETRIZANDO, CALIBRANDO, AGUARDANDO, EM_ANDAMENTO = range(5)
DESCONECTADO, OPERANTE = 0, 4
RODAS_DIANTEIRAS = 0  # TipoMovimentoDirecional: o programa configura a tração e a direção para ele
CAMERAS = (('caminho', 117), ('solo0', 112), ('solo1', 112))  # (nome, T_Code: Snr ou Cam)
TIPOS_FRAME = {1: 'rgb', 2: 'heatmap', 3: 'radar', 4: 'segmentacao', 5: 'debug'}  # nomes que os Resultados leem


class Redis:
    def __init__(self):
        self.s = socket.create_connection(('127.0.0.1', 6379))
        self.buf = b''

    def enviar(self, *args):
        partes = [a if isinstance(a, bytes) else str(a).encode() for a in args]
        self.s.sendall(b'*%d\r\n' % len(partes) + b''.join(b'$%d\r\n%s\r\n' % (len(p), p) for p in partes))

    def _ate(self, n):
        while len(self.buf) < n:
            dados = self.s.recv(65536)
            if not dados:
                raise ConnectionError('Redis fechou a conexão')
            self.buf += dados

    def ler(self):
        while b'\r\n' not in self.buf:
            self._ate(len(self.buf) + 1)
        linha, self.buf = self.buf.split(b'\r\n', 1)
        tipo, resto = linha[:1], linha[1:]
        if tipo == b'-':
            raise RuntimeError(resto.decode())
        if tipo == b'+':
            return resto.decode()
        if tipo == b':':
            return int(resto)
        if tipo == b'*':
            return [self.ler() for _ in range(int(resto))]
        n = int(resto)
        if n < 0:
            return None
        self._ate(n + 2)
        dados, self.buf = self.buf[:n], self.buf[n + 2:]
        return dados.decode()

    def comando(self, *args):
        self.enviar(*args)
        return self.ler()

    def json(self, chave):
        try:
            valor = json.loads(self.comando('GET', chave) or '{}')
        except ValueError:
            valor = None
        return valor if isinstance(valor, dict) else {}

    def mesclar(self, chave, campos):
        """Lê, atualiza só os campos dados e grava: o programa escreve os outros campos da chave."""
        valor = self.json(chave)
        valor.update(campos)
        self.comando('SET', chave, json.dumps(valor))


def cameras():
    with open('/proc/meminfo') as f:
        mem = {l.split(':')[0]: int(l.split()[1]) for l in f}
    try:
        with open('/sys/class/thermal/thermal_zone0/temp') as f:
            temperatura = int(f.read()) / 1000
    except (OSError, ValueError):
        temperatura = 0.0
    return {'OAK-' + nome: {'mx_id': 'OAK-' + nome, 'modelo': 'OAK-D', 'dispositivo': codigo, 'versao': 1, 'CPU_Temp': temperatura,
                            'RAM_Usage_Percent': round(100 * (1 - mem['MemAvailable'] / mem['MemTotal']), 1)} for nome, codigo in CAMERAS}


def distancia_rumo(lat1, lon1, lat2, lon2):
    """Distância (m) e rumo (graus, do norte no sentido horário) de um ponto a outro."""
    dy = (lat2 - lat1) * 111320
    dx = (lon2 - lon1) * 111320 * math.cos(math.radians(lat1))
    return math.hypot(dx, dy), math.degrees(math.atan2(dx, dy)) % 360


def comando_direcao(dir_, lat, lon, orientacao, alvo=None):
    """Comando de direção para a pose: ganho 1 sobre o erro de rumo até o ponto alvo (o primeiro
    da trajetória, a partir de alvo ou do ponto mais próximo, que ainda está além da distância de
    proximidade), limitado ao ângulo máximo, nas rodas dianteiras. Devolve também o novo alvo."""
    traj = dir_.get('Trajetoria') or {}
    pontos = traj.get('Pontos') or []
    proximidade = traj.get('DistanciaProximidade', 2.5)
    if alvo is None:
        alvo = min(range(len(pontos)), key=lambda i: distancia_rumo(lat, lon, pontos[i]['Latitude'], pontos[i]['Longitude'])[0], default=0)
    while alvo < len(pontos) and distancia_rumo(lat, lon, pontos[alvo]['Latitude'], pontos[alvo]['Longitude'])[0] < proximidade:
        alvo += 1
    if alvo >= len(pontos):
        return None, alvo
    _, rumo = distancia_rumo(lat, lon, pontos[alvo]['Latitude'], pontos[alvo]['Longitude'])
    erro = (rumo - orientacao + 180) % 360 - 180
    maximo = dir_.get('Angulo_Max') or 30
    angulo = max(-maximo, min(maximo, erro))
    return {'tipo': RODAS_DIANTEIRAS, 'angulo': round(angulo, 2), 'erro': erro}, alvo


# Imagens: JPEG lido pelo djpeg (PPM), quadros devolvidos em PNG e gravados em JPEG (cjpeg).
def ler_imagem(caminho):
    ppm = subprocess.run(['djpeg', '-pnm', caminho], capture_output=True, check=True).stdout
    campos = ppm.split(maxsplit=4)
    larg, alt = int(campos[1]), int(campos[2])
    pixels = campos[4]
    if campos[0] == b'P5':  # tons de cinza
        pixels = bytes(b for v in pixels for b in (v, v, v))
    return larg, alt, pixels


def png(larg, alt, pixels):
    def bloco(tipo, dados):
        return struct.pack('>I', len(dados)) + tipo + dados + struct.pack('>I', zlib.crc32(tipo + dados))
    linhas = b''.join(b'\0' + pixels[y * larg * 3:(y + 1) * larg * 3] for y in range(alt))
    return (b'\x89PNG\r\n\x1a\n' + bloco(b'IHDR', struct.pack('>IIBBBBB', larg, alt, 8, 2, 0, 0, 0))
            + bloco(b'IDAT', zlib.compress(linhas)) + bloco(b'IEND', b''))


def jpeg(larg, alt, pixels):
    return subprocess.run(['cjpeg'], input=b'P6 %d %d 255\n' % (larg, alt) + pixels, capture_output=True, check=True).stdout


def planta(pixels, i):
    r, g, b = pixels[i], pixels[i + 1], pixels[i + 2]
    return g > r + 10 and g > b + 10


class Imagem:
    """A última imagem dada ao worker visual, com a máscara de planta (verde) de cada pixel."""
    FAIXAS = 8

    def __init__(self, caminho):
        self.caminho = caminho
        self.larg, self.alt, self.pixels = ler_imagem(caminho)
        n = self.larg * self.alt
        self.mascara = bytes(1 if planta(self.pixels, i * 3) else 0 for i in range(n))

    def quadro(self, tipo, formato=png):
        if tipo == 1:
            pixels = self.pixels
        elif tipo == 2:  # brilho
            pixels = bytes(v for i in range(0, len(self.pixels), 3) for v in (sum(self.pixels[i:i + 3]) // 3,) * 3)
        else:  # segmentação: planta em verde, solo em marrom
            pixels = b''.join(b'\x00\xc8\x00' if m else b'\x8c\x5a\x28' for m in self.mascara)
        return formato(self.larg, self.alt, pixels)

    def faixas(self):
        """Para cada faixa horizontal, de baixo para cima: (y do centro, x das colunas de solo)."""
        altura = self.alt // self.FAIXAS
        for f in range(self.FAIXAS):
            y0 = self.alt - (f + 1) * altura
            solo = [x for x in range(self.larg)
                    if sum(self.mascara[y * self.larg + x] for y in range(y0, y0 + altura, 4)) * 4 < altura / 2]
            yield y0 + altura / 2, solo

    def analise_visual(self):
        centros, perfil, corredor = [], [], []
        for f, (y, solo) in enumerate(self.faixas()):
            perfil.append(round(len(solo) / self.larg, 3))
            if solo:
                cx = sum(solo) / len(solo)
                centros.append([cx, y])
                escala = 2.0 / self.larg  # metros por pixel, a imagem cobre 2 m
                corredor.append({'distancia_m': 0.5 * (f + 1), 'esquerda_m': (cx - min(solo)) * escala,
                                 'direita_m': (max(solo) - cx) * escala, 'largura_m': (max(solo) - min(solo)) * escala})
        erro_lateral = (centros[0][0] - self.larg / 2) / (self.larg / 2) * 100 if centros else 0
        erro_angular = (math.degrees(math.atan2(centros[-1][0] - centros[0][0], centros[0][1] - centros[-1][1]))
                        if len(centros) > 1 else 0)
        agora = time.time()
        return {
            'ts_analise': agora,
            'imagem': self.caminho,
            'segmentacao': {'timestamp': agora, 'width': self.larg, 'height': self.alt, 'erro_angular': round(erro_angular, 2),
                            'erro_lateral_pct': round(erro_lateral, 2), 'status_corredor': 2 if centros else 0,
                            'status_corredor_anterior': 0, 'centros_corredor': centros},
            'anomalias': {'deteccoes': [], 'sombras': []},
            'perfil_corredor': {'segmentacao': corredor, 'profundidade': []},
            'solo': {'perfil': perfil, 'percent_y': round(sum(1 for p in perfil if p > 0) / len(perfil), 3),
                     'inclinacao': round(erro_angular, 2)},
        }

    def ervas(self, bicos, limiar):
        """Uma faixa vertical da metade de baixo da imagem por bico: erva onde o verde passa do limiar."""
        deteccoes = []
        for b in range(bicos):
            x0, x1 = self.larg * b // bicos, self.larg * (b + 1) // bicos
            verdes = [(x, y) for y in range(self.alt // 2, self.alt, 2) for x in range(x0, x1, 2) if self.mascara[y * self.larg + x]]
            fracao = len(verdes) * 4 / ((x1 - x0) * (self.alt - self.alt // 2))
            if verdes and fracao >= limiar:
                xs, ys = [p[0] for p in verdes], [p[1] for p in verdes]
                deteccoes.append({'id': b, 'centro': [sum(xs) / len(xs), sum(ys) / len(ys)], 'bbox': [min(xs), min(ys), max(xs), max(ys)],
                                  'class_id': 0, 'ultimo_frame': 0, 'frames_detectada': 1, 'status': 'ativa',
                                  'descricao': 'erva', 'confianca': round(min(1.0, fracao), 3), 'bico': b})
        return deteccoes


class Operadores:
    def __init__(self):
        self.r = Redis()
        self.sub = Redis()
        self.sub.enviar('SUBSCRIBE', *['cmd_rx:%s_worker' % w for w in WORKERS])
        self.imagem = None
        self.controle_ervas = None
        self.inicio_espera = None
        self.alvo = None
        self.finalizou = False
        self.ultimo_setpoint = 0
        self.pai = os.getppid()
        for w in WORKERS:
            self.publicar(w, 1)  # ScriptCarregado

    def log(self, *msg):
        print('[operadores]', *msg, flush=True)

    def publicar(self, worker, cmd, params=None):
        self.r.comando('PUBLISH', 'cmd_tx:%s_worker' % worker, json.dumps({'cmd': cmd, 'params': params}))

    def rodar(self):
        proximo = 0
        while os.getppid() == self.pai:  # termina com o programa que o iniciou
            espera = max(0, proximo - time.time())
            if select.select([self.sub.s], [], [], espera)[0] or self.sub.buf:
                mensagem = self.sub.ler()
                if mensagem[0] == 'message':
                    self.comando(mensagem[1].split(':')[1][:-len('_worker')], mensagem[2])
            if time.time() >= proximo:
                proximo = time.time() + 0.5
                self.ciclo()

    def comando(self, worker, texto):
        corpo = json.loads(texto)
        cmd, params = corpo.get('cmd', corpo.get('idx')), corpo.get('params')  # o programa manda ao gerente {"idx": 3}
        if worker == 'visual' and cmd == 7:  # EnviarImagemMock
            self.imagem = Imagem(params)
            self.r.mesclar('ctx:dados_visual_worker', self.imagem.analise_visual())
            self.log('imagem analisada:', params)
        elif (worker, cmd) in (('visual', 5), ('weed', 4)):  # GetCameraFrame
            if self.imagem:
                self.publicar(worker, cmd, {'tipo': params, 'frame': base64.b64encode(self.imagem.quadro(params)).decode(),
                                            'timestamp': time.time()})
        elif (worker, cmd) in (('visual', 6), ('weed', 5)):  # SaveCameraFrames
            nome, pasta, tipos = (params['Item1'], params['Item2'], params['Item3']) if worker == 'visual' else (params['nome'], params['caminho'], params['frames'])
            for tipo in tipos if self.imagem else []:
                with open(os.path.join(pasta, '%s_%s.jpeg' % (nome, TIPOS_FRAME.get(tipo, tipo))), 'wb') as f:
                    f.write(self.imagem.quadro(tipo, jpeg))
        elif worker == 'visual' and cmd == 2:  # CalibrarProfundidade
            self.r.mesclar('ctx:dados_visual_worker', {'calibracao': {'frames': params, 'momento': time.time(), 'profundidade': False}})
        elif worker == 'weed' and cmd == 7:  # ReiniciarDeteccoes
            self.controle_ervas = None
        self.log(worker, 'comando', cmd)

    def ciclo(self):
        agora = time.time()
        for w in WORKERS:
            self.r.mesclar('ctx:dados_%s_worker' % w, {'momento': agora, 'frequencia': 2.0, 'latencia': 0.0})
        self.r.comando('SET', 'ctx:dados_cameras', json.dumps(cameras()))
        op = self.r.json('ctx:dados_operacao')
        self.operacao(op)
        self.ervas(op)
        self.gerente(op)

    def conectado(self, codigo):
        dados = self.r.json('ctx:dados_modulo_' + MODULOS.get(codigo, str(codigo)))
        # Módulos de um endereço escrevem os campos na raiz; Dir e Mov, um objeto por endereço.
        entradas = [dados] if 'conectado' in dados else [v for k, v in dados.items() if k != 'saude' and isinstance(v, dict) and 'conectado' in v]
        return bool(entradas) and all(e['conectado'] and time.time() - e.get('timestamp', 0) < 5 for e in entradas)

    def operacao(self, op):
        # A saúde de cada módulo que o programa publica e de cada obrigatório; só os obrigatórios
        # prendem a liberação, que vale também durante a execução.
        mandatorios = op.get('modulos_mandatorios') or []
        chaves = self.r.comando('KEYS', 'ctx:dados_modulo_*')
        publicados = [c for c, nome in MODULOS.items() if 'ctx:dados_modulo_' + nome in chaves]
        modulos = []
        for m in sorted(set(mandatorios) | set(publicados)):
            ok = self.conectado(m)
            modulos.append({'modulo': m, 'conectado': ok, 'status': OPERANTE if ok else DESCONECTADO, 'saude': 100 if ok else 0,
                            'motivos': [] if ok else ['Desconectado'], 'saude_individual': [], 'condicoes_operacionais': []})
        pendentes = [MODULOS.get(m['modulo'], str(m['modulo'])) for m in modulos if not m['conectado'] and m['modulo'] in mandatorios]
        liberado = bool(op.get('configurado')) and not pendentes
        motivo = ('' if liberado else 'Operação não configurada' if not op.get('configurado')
                  else 'Módulos obrigatórios não conectados: ' + ', '.join(pendentes))
        campos = dict(liberado=liberado, motivo_nao_liberado=motivo, status_modulos=modulos)
        if op.get('iniciado'):
            if op.get('calibrando'):
                campos['status'] = CALIBRANDO
            elif self.inicio_espera is None:
                self.inicio_espera = int(time.time())
                campos.update(status=AGUARDANDO, tempo_aguardando=self.inicio_espera)
            elif time.time() - self.inicio_espera >= op.get('tempo_aguardar_inicio_operacao', 0):
                campos['status'] = EM_ANDAMENTO
        else:
            self.inicio_espera, self.alvo, self.finalizou = None, None, False
            campos['status'] = PARAMETRIZANDO if op.get('configurado') else NAO_INICIADO
        if any(op.get(k) != v for k, v in campos.items()):
            self.r.mesclar('ctx:dados_operacao', campos)

    def ervas(self, op):
        bicos = (op.get('Atu') or {}).get('QuantidadeBicos') or 0
        limiar = self.r.json('ctx:dados_equipamento').get('path_ia_model_ervas')
        try:
            with open(limiar) as f:
                limiar = json.load(f).get('fracao_verde_minima', 0.2)
        except (OSError, TypeError, ValueError):
            limiar = 0.2
        deteccoes = self.imagem.ervas(bicos, limiar) if self.imagem else []
        controle = {str(b): any(d['bico'] == b for d in deteccoes) for b in range(bicos)}
        agora = time.time()
        self.r.mesclar('ctx:dados_weed_worker', {'ts_analise': agora, 'analise': {
            'timestamp': agora, 'width': self.imagem.larg if self.imagem else 0, 'height': self.imagem.alt if self.imagem else 0,
            'deteccoes': deteccoes, 'controle': controle,
            'ervas_identificadas': [{'erva': 1} if controle[str(b)] else {} for b in range(bicos)]}})
        # Os bicos só seguem as detecções com a pulverização automática ligada pelo programa.
        if controle != self.controle_ervas and self.r.json('ctx:dados_controle').get('pulverizador_automatico'):
            self.controle_ervas = controle
            self.publicar('weed', 6, controle)  # EnviarDadosControle

    def gerente(self, op):
        if op.get('status') != EM_ANDAMENTO or self.finalizou or not self.r.json('ctx:dados_controle').get('movimento_automatico'):
            return
        if op.get('finalizando'):  # o programa está finalizando a execução
            self.parar()
            return
        gps = self.r.json('ctx:dados_modulo_Gps')
        if 'lat' not in gps:
            return
        comando, self.alvo = comando_direcao(op.get('Dir') or {}, gps['lat'], gps['lon'], gps.get('theta', 0), self.alvo)
        if comando is None:
            self.parar()
            self.publicar('manager', 5)  # FinalizarOperacao: chegou ao fim da trajetória
            return
        mov = op.get('Mov') or {}
        vmax, vmin = mov.get('PercentualVelocidadeMax', 50), mov.get('PercentualVelocidadeMin', 20)
        maximo = (op.get('Dir') or {}).get('Angulo_Max') or 30
        self.setpoint(comando['angulo'], comando['tipo'], round(vmax - (vmax - vmin) * min(1, abs(comando['erro']) / maximo), 1))

    def setpoint(self, angulo, tipo, velocidade):
        self.ultimo_setpoint = time.time()
        self.publicar('manager', 4, {'angulo_sp': angulo, 'tipo_movimento_direcional': tipo, 'velocidade_sp': velocidade})

    def parar(self):
        """Fim da execução: a parada (velocidade e ângulo 0), uma vez. O programa deixa de mandar à
        tração um setpoint que chega até 500 ms depois do comando anterior (DelayEnvioComando) e
        não o manda depois: a parada espera esse intervalo."""
        self.finalizou = True
        time.sleep(max(0.0, self.ultimo_setpoint + 0.6 - time.time()))
        self.setpoint(0, RODAS_DIANTEIRAS, 0)


def mpc(args):
    lat, lon, orientacao, _velocidade = (float(a) for a in args[:4])
    comando, _ = comando_direcao(Redis().json('ctx:dados_operacao').get('Dir') or {}, lat, lon, orientacao)
    print(json.dumps({k: v for k, v in (comando or {'tipo': RODAS_DIANTEIRAS, 'angulo': 0}).items() if k != 'erro'}))


if __name__ == '__main__':
    papel = os.path.basename(sys.argv[0])
    if papel.startswith('mpc_controller'):
        mpc(sys.argv[1:])
    elif papel.startswith(('weed_detector', 'green_detector')):
        print(json.dumps(Imagem(sys.argv[1]).ervas(int(sys.argv[2]) if len(sys.argv) > 2 else 4, 0 if papel.startswith('green') else 0.2)))
    else:
        Operadores().rodar()
