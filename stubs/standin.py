"""Shared by the device stand-ins in stubs/ (it plays no device itself).

A serial stand-in makes its own pseudo-terminal and links it under the port name that the
program scans (/dev/ttyS<n>); it keeps the terminal's other end open, so the program can open and
close the port as often as it likes. Every stand-in takes commands, one a line, from its control
FIFO ($STANDINS/<name>.in, <name> from $STANDIN_NOME), which the tests and the user write to;
what it prints goes to its log ($STANDINS/<name>.log, made by stubs/standins).
"""
import atexit
import os
import select
import signal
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
