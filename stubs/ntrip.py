"""Stand-in for the NTRIP caster that serves the GPS corrections (GPSService.AplicarCorrecaoRTK).

It listens on TCP, answers "GET /<mountpoint>" with the right Basic credentials by "ICY 200 OK"
(otherwise "ICY 401 Unauthorized" or, for another mountpoint, its source table), then relays
the corrections of its reference station to every client: each second an RTCM 3 message 1005
(station position, from the coordinates on its command line), and, on the command "arquivo
CAMINHO", the bytes of that file as they are.
    python3 ntrip.py PORTA MOUNTPOINT USUARIO SENHA LATITUDE LONGITUDE ALTITUDE
Control FIFO: "arquivo CAMINHO".
"""
import base64
import math
import socket
import sys

from gps import crc24q
from standin import Dispositivo


def bits(campos):
    """Junta (valor, largura) em bits, do mais significativo para o menos."""
    total, n = 0, 0
    for valor, largura in campos:
        total = (total << largura) | (valor & ((1 << largura) - 1))
        n += largura
    return total.to_bytes(n // 8, 'big')


def rtcm1005(estacao, lat, lon, alt):
    # Coordenadas geodésicas (WGS-84) para ECEF, em décimos de milímetro.
    a, e2 = 6378137.0, 6.69437999014e-3
    la, lo = math.radians(lat), math.radians(lon)
    n = a / math.sqrt(1 - e2 * math.sin(la) ** 2)
    x = (n + alt) * math.cos(la) * math.cos(lo)
    y = (n + alt) * math.cos(la) * math.sin(lo)
    z = (n * (1 - e2) + alt) * math.sin(la)
    corpo = bits([(1005, 12), (estacao, 12), (0, 6), (1, 1), (1, 1), (1, 1), (0, 1), (round(x * 1e4), 38),
                  (0, 1), (0, 1), (round(y * 1e4), 38), (0, 2), (round(z * 1e4), 38)])
    quadro = bytes([0xD3, len(corpo) >> 8, len(corpo) & 0xFF]) + corpo
    return quadro + crc24q(quadro).to_bytes(3, 'big')


class Caster(Dispositivo):
    periodo = 1.0

    def __init__(self, porta, mountpoint, usuario, senha, lat, lon, alt):
        super().__init__()
        self.mountpoint = mountpoint
        self.credencial = base64.b64encode(('%s:%s' % (usuario, senha)).encode()).decode()
        self.posicao = (lat, lon, alt)
        self.servidor = socket.socket()
        self.servidor.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
        self.servidor.bind(('127.0.0.1', porta))
        self.servidor.listen()
        self.fontes[self.servidor.fileno()] = self.aceitar
        self.clientes = {}  # socket -> pedido recebido até agora (None depois de aceito)
        self.enviados = 0

    def aceitar(self):
        cliente, endereco = self.servidor.accept()
        self.clientes[cliente] = b''
        self.fontes[cliente.fileno()] = lambda: self.ler(cliente)
        self.log('conexão de %s:%d' % endereco)

    def fechar(self, cliente):
        del self.fontes[cliente.fileno()]
        del self.clientes[cliente]
        cliente.close()

    def ler(self, cliente):
        dados = cliente.recv(4096)
        if not dados:
            self.log('cliente saiu')
            return self.fechar(cliente)
        if self.clientes[cliente] is None:
            return  # o cliente pode mandar sua posição (GGA); nada a fazer com ela
        pedido = self.clientes[cliente] + dados
        if b'\r\n\r\n' not in pedido:
            self.clientes[cliente] = pedido
            return
        linhas = pedido.decode('latin-1').split('\r\n')
        partes = linhas[0].split()
        autorizacao = next((l.split(None, 2)[2] for l in linhas if l.lower().startswith('authorization: basic ')), '')
        if len(partes) < 2 or partes[0] != 'GET' or partes[1] != '/' + self.mountpoint:
            self.log('pedido de %r: tabela de fontes' % linhas[0])
            cliente.sendall(('SOURCETABLE 200 OK\r\n\r\nSTR;%s;%s;RTCM 3.2;1005(1);2;GPS;;BRA;%.2f;%.2f;0;0;stand-in;none;B;N;0;\r\nENDSOURCETABLE\r\n'
                             % (self.mountpoint, self.mountpoint, self.posicao[0], self.posicao[1])).encode())
            return self.fechar(cliente)
        if autorizacao != self.credencial:
            self.log('credenciais recusadas para /%s' % self.mountpoint)
            cliente.sendall(b'ICY 401 Unauthorized\r\n\r\n')
            return self.fechar(cliente)
        self.clientes[cliente] = None
        cliente.sendall(b'ICY 200 OK\r\n')
        self.log('cliente aceito em /%s' % self.mountpoint)

    def repassar(self, dados):
        for cliente, pedido in list(self.clientes.items()):
            if pedido is None:
                try:
                    cliente.sendall(dados)
                    self.enviados += len(dados)
                except OSError:
                    self.fechar(cliente)

    def a_cada(self):
        if any(p is None for p in self.clientes.values()):
            self.repassar(rtcm1005(1, *self.posicao))

    def comando(self, palavras):
        if palavras[0] == 'arquivo':
            with open(palavras[1], 'rb') as f:
                self.repassar(f.read())
            self.log('arquivo repassado; %d bytes enviados no total' % self.enviados)


if __name__ == '__main__':
    a = sys.argv[1:]
    Caster(int(a[0]), a[1], a[2], a[3], float(a[4]), float(a[5]), float(a[6])).rodar()
