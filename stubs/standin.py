"""Shared by the device stand-ins in stubs/ (it plays no device itself).

A serial stand-in makes its own pseudo-terminal and links it under the port name that the
program scans (/dev/ttyS<n>); it keeps the terminal's other end open, so the program can open and
close the port as often as it likes. Every stand-in takes commands, one a line, from its control
FIFO ($STANDINS/<name>.in, <name> from $STANDIN_NOME), which the tests and the user write to;
what it prints goes to its log ($STANDINS/<name>.log, made by stubs/standins).

Mqtt is the small MQTT 3.1.1 client of the Python-side stand-ins that the program runs from
Python/Scripts (mapas.py, camera_caminho.py); the build copies this file there beside them.
"""
import atexit
import os
import select
import signal
import socket
import sys
import time
import tty


class Dispositivo:
    periodo = None  # segundos entre chamadas de a_cada(), ou None

    def __init__(self, porta=None):
        self.nome = os.environ.get('STANDIN_NOME', os.path.splitext(os.path.basename(sys.argv[0]))[0])
        self.fontes = {}  # descritor -> função chamada quando ele tem dados
        self.mestre = None
        if porta:
            self.mestre, escravo = os.openpty()
            tty.setraw(escravo)
            self._escravo = escravo  # mantido aberto: fechar a porta no programa não derruba o terminal
            os.set_blocking(self.mestre, False)  # com a porta parada, o que se escreve se perde, como numa UART
            if os.path.lexists(porta):
                os.unlink(porta)
            os.symlink(os.ttyname(escravo), porta)
            atexit.register(lambda: os.path.islink(porta) and os.unlink(porta))
            self.fontes[self.mestre] = lambda: self.recebido(os.read(self.mestre, 4096))
        pasta = os.environ.get('STANDINS')
        if pasta:
            fifo = os.path.join(pasta, self.nome + '.in')
            if not os.path.exists(fifo):
                os.mkfifo(fifo)
            self._controle = os.open(fifo, os.O_RDWR | os.O_NONBLOCK)
            self._pendente = b''
            self.fontes[self._controle] = self._ler_controle
        signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))

    def log(self, *msg):
        print(time.strftime('%H:%M:%S'), *msg, flush=True)

    def escrever(self, dados):
        if isinstance(dados, str):
            dados = dados.encode('ascii')
        try:
            os.write(self.mestre, dados)
        except BlockingIOError:
            pass

    def _ler_controle(self):
        self._pendente += os.read(self._controle, 4096)
        *linhas, self._pendente = self._pendente.split(b'\n')
        for linha in linhas:
            palavras = linha.decode().split()
            if palavras:
                self.log('comando:', *palavras)
                self.comando(palavras)

    # Para os stand-ins redefinirem.
    def recebido(self, dados):
        pass

    def comando(self, palavras):
        pass

    def a_cada(self):
        pass

    def rodar(self):
        self.log('pronto')
        proximo = time.time()
        while True:
            espera = max(0, proximo - time.time()) if self.periodo else None
            prontos, _, _ = select.select(list(self.fontes), [], [], espera)
            for fd in prontos:
                self.fontes[fd]()
            if self.periodo and time.time() >= proximo:
                proximo += self.periodo
                self.a_cada()


class Mqtt:
    """Cliente do broker local: inscreve os tópicos dados, publica e lê as publicações."""

    def __init__(self, topicos=()):
        self.s = socket.create_connection(('127.0.0.1', 1883))
        cliente = b'lanvevio-py-%d' % os.getpid()
        self.pacote(0x10, b'\x00\x04MQTT\x04\x02\x00\x3c' + len(cliente).to_bytes(2, 'big') + cliente)
        if topicos:
            self.pacote(0x82, b'\x00\x01' + b''.join(len(t).to_bytes(2, 'big') + t.encode() + b'\x00' for t in topicos))
        self.buf = b''

    def pacote(self, tipo, corpo):
        n, tamanho = len(corpo), b''
        while True:
            n, d = n // 128, n % 128
            tamanho += bytes([d | (0x80 if n else 0)])
            if not n:
                break
        self.s.sendall(bytes([tipo]) + tamanho + corpo)

    def publicar(self, topico, texto):
        t = topico.encode()
        self.pacote(0x30, len(t).to_bytes(2, 'big') + t + texto.encode())

    def recebidas(self):
        """Lê o que chegou e devolve as publicações completas: [(tópico, texto)]."""
        dados = self.s.recv(65536)
        if not dados:
            raise ConnectionError('broker fechou a conexão')
        self.buf += dados
        mensagens = []
        while True:
            i = 1  # o tamanho restante vem em 1 a 4 bytes depois do tipo, 7 bits cada
            while i < len(self.buf) and self.buf[i] & 0x80:
                i += 1
            if i >= len(self.buf):
                break
            n = sum((b & 0x7f) << (7 * k) for k, b in enumerate(self.buf[1:i + 1]))
            if len(self.buf) < i + 1 + n:
                break
            tipo, corpo, self.buf = self.buf[0], self.buf[i + 1:i + 1 + n], self.buf[i + 1 + n:]
            if tipo >> 4 == 3:  # PUBLISH
                t = int.from_bytes(corpo[:2], 'big')
                inicio = 2 + t + (2 if tipo & 0x06 else 0)
                mensagens.append((corpo[2:2 + t].decode(), corpo[inicio:].decode()))
        return mensagens
