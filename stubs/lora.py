"""Stand-in for the base station's LoRa radio (serial LoRa module in fixed-transmission mode).

It answers the parameter request C1 00 0B with its parameters (C1 00 06 ADDH ADDL SPEED OPTIONS
CHANNEL TRANMODE) and takes new ones from C0 00 06 ... (answering them the same way). What the
base sends (00 ADDR CHANNEL, then AA LEN SENDER TARGET DATA SUM 55) it decodes and logs. For each
robot it is given, it relays every 2 s the frames that robot's radio would send with its
position: AA LEN SENDER TARGET DATA SUM 55, DATA as the robot's program builds it (GPS quality,
latitude, longitude, general data).
    python3 lora.py PORTA ENDERECO CANAL [ROBO_ENDERECO:LATITUDE:LONGITUDE:RUMO ...]
Control FIFO: "robo ENDERECO LATITUDE LONGITUDE RUMO", "sem robo ENDERECO", "ruido ENDERECO LATITUDE"
(that robot's latitude arrives once with a bit flipped and once cut short, as interference does).
"""
import sys

from standin import Dispositivo

GPS_QUALIDADE, GPS_LATITUDE, GPS_LONGITUDE, GPS_GERAIS = 103, 104, 105, 106
ID_LRA = 0xFB  # endereço do rádio no barramento do robô, que o robô põe em cada dado


def coordenada(valor):
    return int(valor * 1e7).to_bytes(8, 'little', signed=True)[:6]


def u16(valor):
    return int(round(valor)).to_bytes(2, 'little')


class RadioLoRa(Dispositivo):
    periodo = 2.0

    def __init__(self, porta, endereco, canal, robos):
        super().__init__(porta)
        self.parametros = bytes([0x00, endereco, 0x60, 0x00, canal, 0x47])  # ADDH ADDL SPEED OPTIONS CHANNEL TRANMODE
        self.robos = robos
        self.entrada = b''

    def recebido(self, dados):
        self.entrada += dados
        while self.entrada:
            e = self.entrada
            if e[0] == 0xC1:
                if len(e) < 3:
                    return
                self.entrada = e[3:]
                self.log('parâmetros pedidos')
                self.escrever(b'\xc1\x00\x06' + self.parametros)
            elif e[0] in (0xC0, 0xC2):
                if len(e) < 9:
                    return
                self.parametros, self.entrada = bytes(e[3:9]), e[9:]
                self.log('parâmetros novos: endereço %d, canal %d' % (self.parametros[1], self.parametros[4]))
                self.escrever(b'\xc1\x00\x06' + self.parametros)
            elif e[0] == 0x00:
                if len(e) < 5:
                    return
                tamanho = e[4]
                if len(e) < 3 + tamanho + 6:
                    return
                quadro, self.entrada = e[3:3 + tamanho + 6], e[3 + tamanho + 6:]
                dados = quadro[4:4 + tamanho]
                ok = quadro[0] == 0xAA and quadro[-1] == 0x55 and quadro[-2] == sum(dados) % 256
                self.log('da base %d para %d (canal %d): %s%s' % (quadro[2], e[1], e[2], self.descrever(dados), '' if ok else ' [quadro inválido]'))
            else:
                self.log('byte desconhecido descartado: %02x' % e[0])
                self.entrada = e[1:]

    def descrever(self, dados):
        tipo = dados[0] if dados else 0
        if tipo in (GPS_LATITUDE, GPS_LONGITUDE) and len(dados) >= 8:
            valor = int.from_bytes(dados[2:8], 'little', signed=True) / 1e7
            return '%s %.7f' % ('latitude' if tipo == GPS_LATITUDE else 'longitude', valor)
        return 'tipo %d: %s' % (tipo, dados.hex())

    def quadro(self, remetente, dados):
        return bytes([0xAA, len(dados), remetente, self.parametros[1]]) + dados + bytes([sum(dados) % 256, 0x55])

    def a_cada(self):
        for endereco, (lat, lon, rumo) in self.robos.items():
            for dados in (bytes([GPS_QUALIDADE, ID_LRA, 1, 4, 14]) + u16(1),
                          bytes([GPS_LATITUDE, ID_LRA]) + coordenada(lat),
                          bytes([GPS_LONGITUDE, ID_LRA]) + coordenada(lon),
                          bytes([GPS_GERAIS, ID_LRA]) + u16(850) + u16(0) + u16(rumo)):
                self.escrever(self.quadro(endereco, dados))

    def comando(self, palavras):
        if palavras[0] == 'robo':
            self.robos[int(palavras[1])] = tuple(float(v) for v in palavras[2:5])
        elif palavras[:2] == ['sem', 'robo']:
            self.robos.pop(int(palavras[2]), None)
        elif palavras[0] == 'ruido':
            # Interferência: a latitude de um robô chega com um bit trocado e, de novo, cortada antes do fim.
            quadro = self.quadro(int(palavras[1]), bytes([GPS_LATITUDE, ID_LRA]) + coordenada(float(palavras[2])))
            self.escrever(quadro[:6] + bytes([quadro[6] ^ 1]) + quadro[7:] + quadro[:-1])


if __name__ == '__main__':
    a = sys.argv[1:]
    robos = {int(r.split(':')[0]): tuple(float(v) for v in r.split(':')[1:4]) for r in a[3:]}
    RadioLoRa(a[0], int(a[1]), int(a[2]), robos).rodar()
