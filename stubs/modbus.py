"""Stand-in for the robot's Modbus RTU sensor line: a PZEM-017 power meter on the battery, a WT901C
inclinometer and an A05 four-channel ultrasonic sensor on one RS-485 bus behind a USB adapter (the
program's ModbusService keeps one port for the three), seen by the program as a serial port.

    python3 stubs/modbus.py /dev/ttyS22

Each sensor answers reads and writes of its own registers from the state it keeps, with the CRC16
of Modbus RTU; the register scales are those the program reads (PZEMService, WT901CService,
UltrasonicA05Service). The PZEM and the A05 both keep the address the program polls them at (1):
on this bus a request goes to the sensor at its address that has the registers asked for, and a
request that none has gets the exception "illegal data address". The PZEM's current is the load it
is given and its energy counter accumulates voltage x current over time.

Control FIFO commands:
    carga A                      current drawn from the battery, in amperes (PZEM)
    tensao V                     battery voltage, in volts (PZEM)
    angulos ROLL PITCH YAW       orientation, in degrees (WT901C)
    distancias D1 D2 D3 D4       distances of the four channels, in millimetres (A05)
"""
import math
import sys
import time

from standin import Dispositivo


def crc16(dados):
    crc = 0xFFFF
    for b in dados:
        crc ^= b
        for _ in range(8):
            crc = (crc >> 1) ^ 0xA001 if crc & 1 else crc >> 1
    return bytes([crc & 0xFF, crc >> 8])


def palavras(valor, n):
    """Valor inteiro em n registradores de 16 bits, o mais significativo primeiro."""
    valor &= (1 << (16 * n)) - 1
    return [(valor >> (16 * (n - 1 - i))) & 0xFFFF for i in range(n)]


class Sensor:
    nome = ''
    escrita = range(0)  # registradores de escrita (função 6)

    def __init__(self, endereco):
        self.endereco = endereco

    def registros(self, funcao):
        """Registradores que a função 3 ou 4 lê, {número: valor}."""
        return {}

    def escrever(self, registro, valor):
        pass


class PZEM(Sensor):
    nome = 'PZEM'
    escrita = range(4)

    def __init__(self, endereco):
        super().__init__(endereco)
        self.tensao, self.corrente, self.energia_wh = 40.0, 0.0, 0.0
        self.ajustes = [4200, 3600, endereco, 0]  # alarmes de tensão (0,01 V), endereço, faixa de corrente
        self.momento = time.time()

    def acumular(self):
        agora = time.time()
        self.energia_wh += self.tensao * self.corrente * (agora - self.momento) / 3600
        self.momento = agora

    def registros(self, funcao):
        if funcao == 3:
            return dict(enumerate(self.ajustes))
        self.acumular()
        valores = [round(self.tensao * 100), round(self.corrente / 0.025)]
        # potência e energia em 32 bits, palavra menos significativa primeiro, como no PZEM-017
        valores += palavras(round(self.tensao * self.corrente * 1000), 2)[::-1] + palavras(int(self.energia_wh), 2)[::-1]
        valores += [0xFFFF if self.tensao * 100 > self.ajustes[0] else 0, 0xFFFF if self.tensao * 100 < self.ajustes[1] else 0]
        return dict(enumerate(valores))

    def escrever(self, registro, valor):
        self.ajustes[registro] = valor


class WT901C(Sensor):
    nome = 'WT901C'
    escrita = range(0x100)

    def __init__(self, endereco):
        super().__init__(endereco)
        self.tabela = [0] * 0x100
        self.tabela[0x1A] = endereco
        self.tabela[0x2E] = 0x1234  # versão
        self.angulos = [0.0, 0.0, 0.0]

    def registros(self, funcao):
        t = time.localtime()
        roll, pitch, yaw = (math.radians(a) for a in self.angulos)
        g = [-math.sin(pitch), math.sin(roll) * math.cos(pitch), math.cos(roll) * math.cos(pitch)]
        self.tabela[0x30:0x34] = [t.tm_mon << 8 | t.tm_year % 100, t.tm_hour << 8 | t.tm_mday, t.tm_sec << 8 | t.tm_min, 0]
        self.tabela[0x34:0x37] = [round(x * 32768 / 16) & 0xFFFF for x in g]  # aceleração, faixa de 16 g
        self.tabela[0x3D:0x40] = [round(a * 32768 / 180) & 0xFFFF for a in self.angulos]
        self.tabela[0x40] = 2500  # temperatura, 0,01 °C
        return dict(enumerate(self.tabela))

    def escrever(self, registro, valor):
        self.tabela[registro] = valor


class A05(Sensor):
    nome = 'A05'

    def __init__(self, endereco):
        super().__init__(endereco)
        self.distancias = [1500, 1500, 1500, 1500]

    def registros(self, funcao):
        return {0x0106 + i: d for i, d in enumerate(self.distancias)} if funcao == 3 else {}


class Barramento(Dispositivo):
    def __init__(self, porta):
        super().__init__(porta)
        self.pzem, self.wt, self.a05 = PZEM(1), WT901C(0x50), A05(1)
        self.sensores = [self.pzem, self.wt, self.a05]
        self.buffer = b''
        self.lidos = set()

    def comando(self, p):
        if p[0] == 'carga':
            self.pzem.acumular()
            self.pzem.corrente = float(p[1])
        elif p[0] == 'tensao':
            self.pzem.acumular()
            self.pzem.tensao = float(p[1])
        elif p[0] == 'angulos':
            self.wt.angulos = [float(x) for x in p[1:4]]
        elif p[0] == 'distancias':
            self.a05.distancias = [int(x) for x in p[1:5]]

    def recebido(self, dados):
        self.buffer += dados
        while len(self.buffer) >= 4:
            funcao = self.buffer[1]
            tamanho = {3: 8, 4: 8, 6: 8, 0x42: 4}.get(funcao, 0)
            if tamanho and len(self.buffer) < tamanho:
                return
            quadro = self.buffer[:tamanho]
            if not tamanho or crc16(quadro[:-2]) != quadro[-2:]:
                self.buffer = self.buffer[1:]  # fora de sincronia: descarta um byte
                continue
            self.buffer = self.buffer[tamanho:]
            resposta = self.responder(quadro[0], funcao, quadro[2:-2])
            if resposta:
                self.escrever(resposta + crc16(resposta))

    def responder(self, endereco, funcao, dados):
        sensores = [s for s in self.sensores if s.endereco == endereco]
        if not sensores:
            return None
        cabecalho = bytes([endereco, funcao])
        if funcao in (3, 4):
            registro, quantidade = dados[0] << 8 | dados[1], dados[2] << 8 | dados[3]
            pedidos = range(registro, registro + quantidade)
            for s in sensores:
                tabela = s.registros(funcao)
                if all(r in tabela for r in pedidos):
                    if (s.nome, funcao, registro) not in self.lidos:
                        self.lidos.add((s.nome, funcao, registro))
                        self.log(f'{s.nome}: primeira leitura de {quantidade} registradores a partir de {registro:#06x}')
                    return cabecalho + bytes([2 * quantidade]) + b''.join(tabela[r].to_bytes(2, 'big') for r in pedidos)
        elif funcao == 6:
            registro, valor = dados[0] << 8 | dados[1], dados[2] << 8 | dados[3]
            for s in sensores:
                if registro in s.escrita:
                    s.escrever(registro, valor)
                    self.log(f'{s.nome}: registrador {registro:#06x} = {valor}')
                    return cabecalho + dados
        elif funcao == 0x42 and self.pzem in sensores:
            self.pzem.acumular()
            self.pzem.energia_wh = 0
            self.log('PZEM: energia zerada')
            return cabecalho
        return bytes([endereco, funcao | 0x80, 2])


if __name__ == '__main__':
    Barramento(sys.argv[1]).rodar()
