"""Stand-in for the robot's RS-485/TCP converter (transparent mode, TCP port 8899) and the motor
drivers on its RS-485 line: four OID traction drivers (Modbus RTU, addresses 1 to 4) and four MKS
SERVO57D_485 steering drivers (MKS frames FA/FB with a sum checksum, addresses 5 to 8), the
addresses of the Mvd modules. The program reaches it at the Mvd settings IP_Mov and IP_Dir.

    python3 stubs/conversor485.py 127.0.0.1 8899

Each driver answers from its own state: an OID reports its error code, the speed it was last
commanded in speed mode (ModoControle 1; none in the brake mode 6 or while in error), and a motor
and bus current, duty cycle and power that follow that speed; its holding registers keep what is
written (functions 6 and 16). An MKS reports its version, pulses, inputs and speed, and takes
zero, move and stop commands. A read of a register a driver does not have gets the Modbus
exception "illegal data address"; an address no driver has gets no answer.

Control FIFO commands:
    erro ADDR CODIGO     error code of the OID driver at ADDR (0: no error)
    tensao V             supply voltage the OID drivers report
"""
import socket
import sys

from modbus import crc16, palavras
from standin import Dispositivo


class OID:
    def __init__(self, endereco):
        self.endereco = endereco
        self.erro = 0
        self.tensao = 48
        self.holding = dict.fromkeys(range(6000, 6031), 0)

    def erpm(self):
        if self.erro or self.holding[6001] != 1:
            return 0
        v = self.holding[6003] << 16 | self.holding[6004]
        return v - (1 << 32) if v & 0x80000000 else v

    def entrada(self):
        erpm = self.erpm()
        corrente = (abs(erpm) // 20 + 50 if erpm else 0) * (1 if erpm >= 0 else -1)  # 10 mA
        barramento = abs(corrente) // 2
        valores = [self.erro] + palavras(erpm, 2) + [max(-1000, min(1000, erpm // 40)) & 0xFFFF, self.tensao * barramento // 100,
                                                      self.tensao, corrente & 0xFFFF, barramento, 30]
        return dict(zip(range(5000, 5021), valores + [0] * 13))


class MKS:
    versao = (3, 1, 0, 3)  # código de hardware (MKS SERVO57D_485) e firmware

    def __init__(self, endereco):
        self.endereco = endereco
        self.pulsos = self.rpm = 0

    def responder(self, registro, dados):
        if registro == 0x40:
            return bytes(self.versao)
        if registro == 0x33:
            return (self.pulsos & 0xFFFFFFFF).to_bytes(4, 'big')
        if registro == 0x34:
            return bytes([0x0F])  # entradas e saídas inativas (nível invertido)
        if registro == 0x32:
            return (self.rpm & 0xFFFF).to_bytes(2, 'big')
        if registro == 0x92:
            self.pulsos = 0
            return bytes([1])
        if registro in (0xF4, 0xF5, 0xFD):
            # velocidade (com o sentido no bit 7) nos bytes 0-1, aceleração no 2, valor nos 3-6
            valor = int.from_bytes(dados[3:7], 'big', signed=True)
            self.pulsos = valor if registro == 0xF5 else self.pulsos + (valor if dados[0] & 0x80 else -valor)
            return bytes([2])
        return None


class Conversor(Dispositivo):
    def __init__(self, host, porta):
        super().__init__()
        self.oids = {a: OID(a) for a in range(1, 5)}
        self.mks = {a: MKS(a) for a in range(5, 9)}
        self.servidor = socket.socket()
        self.servidor.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
        self.servidor.bind((host, int(porta)))
        self.servidor.listen()
        self.fontes[self.servidor.fileno()] = self.aceitar
        self.lidos = set()

    def aceitar(self):
        cliente, origem = self.servidor.accept()
        buffer = [b'']
        self.fontes[cliente.fileno()] = lambda: self.ler(cliente, buffer)

    def ler(self, cliente, buffer):
        try:
            dados = cliente.recv(4096)
        except ConnectionResetError:  # o programa desfez a conexão para reconectar
            dados = b''
        if not dados:
            del self.fontes[cliente.fileno()]
            cliente.close()
            return
        buffer[0] += dados
        while len(buffer[0]) >= 4:
            b = buffer[0]
            if b[0] == 0xFA:  # quadro MKS: FA, endereço, registrador, dados, soma
                tamanho = {0x92: 5, 0xF4: 11, 0xF5: 11, 0xFD: 11}.get(b[2], 4)
                valido = len(b) < tamanho or sum(b[:tamanho - 1]) % 256 == b[tamanho - 1]
            else:  # Modbus RTU
                tamanho = 9 + b[6] if b[1] == 16 and len(b) > 6 else {3: 8, 4: 8, 6: 8, 16: 7}.get(b[1], 0)
                valido = tamanho and (len(b) < tamanho or crc16(b[:tamanho - 2]) == b[tamanho - 2:tamanho])
            if not valido:
                buffer[0] = b[1:]  # fora de sincronia: descarta um byte
                continue
            if len(b) < tamanho:
                return
            buffer[0] = b[tamanho:]
            resposta = self.mks_responder(b[:tamanho]) if b[0] == 0xFA else self.modbus_responder(b[:tamanho])
            if resposta:
                cliente.sendall(resposta)

    def mks_responder(self, quadro):
        mks = self.mks.get(quadro[1])
        dados = mks and mks.responder(quadro[2], quadro[3:-1])
        if dados is None:
            return None
        if (quadro[1], quadro[2]) not in self.lidos or quadro[2] > 0x40:
            self.lidos.add((quadro[1], quadro[2]))
            self.log(f'MKS {quadro[1]}: comando {quadro[2]:#04x} {quadro[3:-1].hex(" ")}')
        resposta = bytes([0xFB, quadro[1], quadro[2]]) + dados
        return resposta + bytes([sum(resposta) % 256])

    def modbus_responder(self, quadro):
        oid = self.oids.get(quadro[0])
        if not oid:
            return None
        funcao, registro = quadro[1], quadro[2] << 8 | quadro[3]
        if funcao in (3, 4):
            tabela = oid.entrada() if funcao == 4 else oid.holding
            pedidos = range(registro, registro + (quadro[4] << 8 | quadro[5]))
            if all(r in tabela for r in pedidos):
                if (oid.endereco, funcao, registro) not in self.lidos:
                    self.lidos.add((oid.endereco, funcao, registro))
                    self.log(f'OID {oid.endereco}: primeira leitura de {len(pedidos)} registradores a partir de {registro}')
                resposta = quadro[:2] + bytes([2 * len(pedidos)]) + b''.join(tabela[r].to_bytes(2, 'big') for r in pedidos)
                return resposta + crc16(resposta)
        elif funcao in (6, 16):
            valores = [quadro[4] << 8 | quadro[5]] if funcao == 6 else [quadro[7 + i] << 8 | quadro[8 + i] for i in range(0, quadro[6], 2)]
            if all(registro + i in oid.holding for i in range(len(valores))):
                for i, v in enumerate(valores):
                    oid.holding[registro + i] = v
                if registro != 6000:  # o batimento não vai para o log
                    self.log(f'OID {oid.endereco}: escreve {registro} = {valores}; velocidade {oid.erpm()} erpm')
                return quadro[:6] + crc16(quadro[:6])
        resposta = bytes([quadro[0], funcao | 0x80, 2])
        return resposta + crc16(resposta)

    def comando(self, p):
        if p[0] == 'erro':
            self.oids[int(p[1])].erro = int(p[2])
        elif p[0] == 'tensao':
            for oid in self.oids.values():
                oid.tensao = int(p[1])


if __name__ == '__main__':
    Conversor(sys.argv[1], sys.argv[2]).rodar()
