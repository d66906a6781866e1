"""Stand-in for the robot's GNSS receiver (a dual-antenna RTK receiver on a serial port).

It sends NMEA sentences ($GNGGA, $GNVTG, $GNRMC, $GNTHS) at 5 Hz from the position, heading and
speed it keeps, moving the position along the heading with its speed. It takes the receiver's
commands that the program writes ("unlog", "gngga 0.2", "gpths 0.2": which sentences it sends and
how often) and counts the RTCM 3 correction frames written to it (the fix becomes RTK fixed while
they keep coming). With no heading (command "rumo -") it sends the incomplete "$GNTHS,,V"; with
fewer than 4 satellites it has no fix and sends no position.
    python3 gps.py PORTA LATITUDE LONGITUDE RUMO [VELOCIDADE_KMH]
Control FIFO: "pos LAT LON", "rumo GRAUS" or "rumo -", "vel KMH", "satelites N".
"""
import math
import sys
import time

from standin import Dispositivo


def checksum(corpo):
    soma = 0
    for c in corpo.encode('ascii'):
        soma ^= c
    return '%02X' % soma


def nmea(corpo):
    return '$%s*%s\r\n' % (corpo, checksum(corpo))


def grau_minuto(valor, digitos, hemisferios):
    # ddmm.mmmmm (latitude, 2 dígitos de grau) ou dddmm.mmmmm (longitude, 3)
    a = abs(valor)
    graus = int(a)
    minutos = (a - graus) * 60
    return '%0*d%08.5f' % (digitos, graus, minutos), hemisferios[0] if valor >= 0 else hemisferios[1]


def crc24q(dados):
    crc = 0
    for b in dados:
        crc ^= b << 16
        for _ in range(8):
            crc <<= 1
            if crc & 0x1000000:
                crc ^= 0x1864CFB
    return crc & 0xFFFFFF


class ReceptorGPS(Dispositivo):
    periodo = 0.05

    def __init__(self, porta, lat, lon, rumo, vel=0.0):
        super().__init__(porta)
        self.lat, self.lon, self.rumo, self.vel = lat, lon, rumo, vel
        self.ultimo_rumo = rumo if rumo is not None else 0.0
        self.satelites = 14
        # Sentenças ligadas e seus períodos (s); "unlog" desliga todas.
        self.saidas = {'GGA': 0.2, 'VTG': 0.2, 'RMC': 0.2, 'THS': 0.2}
        self.proximas = {}
        self.entrada = b''
        self.rtcm_quadros = 0
        self.rtcm_bytes = 0
        self.ultimo_rtcm = 0.0
        self.ultimo_passo = time.time()

    # O que o programa escreve: comandos em texto ou quadros RTCM 3 (0xD3, 10 bits de tamanho, CRC-24Q).
    def recebido(self, dados):
        self.entrada += dados
        while self.entrada:
            if self.entrada[0] == 0xD3:
                if len(self.entrada) < 3:
                    return
                tamanho = ((self.entrada[1] & 0x03) << 8) | self.entrada[2]
                if len(self.entrada) < tamanho + 6:
                    return
                quadro, self.entrada = self.entrada[:tamanho + 6], self.entrada[tamanho + 6:]
                if crc24q(quadro[:-3]) != int.from_bytes(quadro[-3:], 'big'):
                    self.log('rtcm com CRC errado, %d bytes descartados' % len(quadro))
                    continue
                self.rtcm_quadros += 1
                self.rtcm_bytes += len(quadro)
                self.ultimo_rtcm = time.time()
                tipo = ((quadro[3] << 4) | (quadro[4] >> 4)) if tamanho >= 2 else 0
                self.log('rtcm %d recebido (%d bytes); total %d quadros, %d bytes' % (tipo, len(quadro), self.rtcm_quadros, self.rtcm_bytes))
            elif b'\n' in self.entrada[:200]:
                linha, self.entrada = self.entrada.split(b'\n', 1)
                self.comando_receptor(linha.decode('ascii', 'replace').strip())
            elif len(self.entrada) >= 200 or not (32 <= self.entrada[0] < 127):
                self.log('byte desconhecido descartado: %02x' % self.entrada[0])
                self.entrada = self.entrada[1:]
            else:
                return

    def comando_receptor(self, linha):
        if not linha:
            return
        palavras = linha.lower().split()
        if palavras[0] == 'unlog':
            self.saidas.clear()
        elif palavras[0] in ('gngga', 'gpgga', 'gnvtg', 'gnrmc', 'gpths', 'gnths') and len(palavras) > 1:
            self.saidas[palavras[0][2:].upper()] = float(palavras[1])
        self.log('comando do programa: %s' % linha)

    # Comandos do FIFO de controle.
    def comando(self, palavras):
        if palavras[0] == 'pos':
            self.lat, self.lon = float(palavras[1]), float(palavras[2])
        elif palavras[0] == 'rumo':
            self.rumo = None if palavras[1] == '-' else float(palavras[1])
            if self.rumo is not None:
                self.ultimo_rumo = self.rumo
        elif palavras[0] == 'vel':
            self.vel = float(palavras[1])
        elif palavras[0] == 'satelites':
            self.satelites = int(palavras[1])

    def a_cada(self):
        agora = time.time()
        # Anda com a velocidade na direção do último rumo conhecido.
        dist = self.vel / 3.6 * (agora - self.ultimo_passo)
        self.ultimo_passo = agora
        if dist:
            r = math.radians(self.ultimo_rumo)
            self.lat += dist * math.cos(r) / 111320.0
            self.lon += dist * math.sin(r) / (111320.0 * math.cos(math.radians(self.lat)))
        envio = ''
        for tipo in ('GGA', 'VTG', 'RMC', 'THS'):
            periodo = self.saidas.get(tipo)
            if periodo and agora >= self.proximas.get(tipo, 0):
                self.proximas[tipo] = agora + periodo - 0.01
                envio += nmea(self.sentenca(tipo))
        if envio:
            self.escrever(envio)

    def sentenca(self, tipo):
        hora = time.strftime('%H%M%S.00', time.gmtime())
        lat, ns = grau_minuto(self.lat, 2, 'NS')
        lon, ew = grau_minuto(self.lon, 3, 'EW')
        nos = self.vel / 1.852
        if tipo == 'GGA' and self.satelites < 4:
            return 'GNGGA,%s,,,,,0,%02d,,,M,,M,,' % (hora, self.satelites)  # sem fix: sem posição
        if tipo == 'GGA':
            rtk = time.time() - self.ultimo_rtcm < 5
            fix, idade = (4, '%.1f' % (time.time() - self.ultimo_rtcm)) if rtk else (1, '')
            return 'GNGGA,%s,%s,%s,%s,%s,%d,%02d,0.8,850.0,M,-5.0,M,%s,%s' % (hora, lat, ns, lon, ew, fix, self.satelites, idade, '0000' if rtk else '')
        if tipo == 'VTG':
            return 'GNVTG,%.1f,T,,M,%.2f,N,%.2f,K,A' % (self.ultimo_rumo, nos, self.vel)
        if tipo == 'RMC' and self.satelites < 4:
            return 'GNRMC,%s,V,,,,,,,%s,,,N' % (hora, time.strftime('%d%m%y', time.gmtime()))
        if tipo == 'RMC':
            return 'GNRMC,%s,A,%s,%s,%s,%s,%.2f,%.1f,%s,,,A' % (hora, lat, ns, lon, ew, nos, self.ultimo_rumo, time.strftime('%d%m%y', time.gmtime()))
        if self.rumo is None:
            return 'GNTHS,,V'
        return 'GNTHS,%.2f,A' % self.rumo


if __name__ == '__main__':
    a = sys.argv[1:]
    ReceptorGPS(a[0], float(a[1]), float(a[2]), None if a[3] == '-' else float(a[3]), float(a[4]) if len(a) > 4 else 0.0).rodar()
