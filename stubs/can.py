"""Stand-in for the serial CAN adapter (SLCAN / Lawicel text protocol) and the robot's CAN modules.

The adapter answers its setup lines ("C", "Z0", "S5", "O": "\\r"; a frame it sends: "z\\r"; anything
else: BELL) and passes frames "tIIIL<data>\\r" both ways. Behind it, the modules answer from the
state they keep, which follows the commands the program sends:
  sen    sensing module, CAN 0x11 (T_Code 102): its components (temperatures, power buses, lights,
         brake servos, ambient sensors) are the ones the program configures (Config1: component
         code, on/off); on a data request it sends, for each one switched on, its status and its
         readings; lights and servos take the state and angle commanded (a command is answered
         with the component's new reading, in both modules); its LoRa radio (0xFB)
         answers status and parameters and logs what the program sends to the base.
  atu    spraying module, CAN 0x12 (T_Code 103): pump (51), flow (61), tank mass MASRS (62),
         line pressure (63), nozzles (71-74). The pump builds pressure towards the commanded
         setpoint; each open nozzle lets out flow, which drains the tank mass.
  oid1..oid4  traction drives (OID) at CAN 1-4: queries 0x0F (error, eRPM, duty, power, voltage,
         currents, temperature); the commanded eRPM (0x02) is reached in a short ramp.
  mks5..mks8  steering drives (MKS SERVO57D) at CAN 5-8: version 0x40, readings 0x30-0x34; moves
         (0xF4/0xF5/0xFD) turn the shaft at the commanded speed and report start and end.
A module left out does not answer (its frames are logged as unanswered).
    python3 can.py PORTA [MODULO...]        (no module given: all of them)
Control FIFO: "desligar MODULO...", "ligar MODULO...", "massa KG" (tank refilled to KG),
"valor ID_NUM V1 [V2 V3]" (readings of a sensing-module component), "erro oidN CODIGO".
"""
import math
import os
import sys
import time

from standin import Dispositivo

T_SEN, T_ATU = 102, 103
S_MOD, S_TOD, S_LRA = 0x00, 0xFA, 0xFB
STATUS, DADOS_ALL, DADOS1, DADOS2, CONFIG1, CONFIG2, COMMAND1 = 0, 1, 2, 3, 51, 52, 101
# S_Code dos componentes
sNTC, sCOR, sFLX, sMAS, sBIC, sPRS, sBMB, sLED, sRLE, sFRO = 4, 6, 8, 10, 11, 12, 14, 15, 21, 22
sIMU, sGAS, sSHT, sLUZ, sIUV, sQAR, sCHV = 25, 28, 29, 30, 31, 32, 33


def i16(v):
    return int(round(v)).to_bytes(2, 'big', signed=True)


def i32(v):
    return int(round(v)).to_bytes(4, 'big', signed=True)


def c100(*valores):
    return b''.join(i16(v * 100) for v in valores)


class Modulo:
    def __init__(self, nome, endereco):
        self.nome, self.endereco, self.presente = nome, endereco, True

    def passo(self, dt):
        pass


class ModuloProprio(Modulo):
    """Módulo da própria empresa (Sen, Atu): componentes configurados pelo programa."""

    def __init__(self, nome, endereco, t_code, versao):
        super().__init__(nome, endereco)
        self.t_code, self.versao = t_code, versao
        self.configurado = False
        self.componentes = {}  # ID_Num -> {'codigo': S_Code, 'ligado': bool, ...estado}

    def quadro(self, posicao, id_num, dados=b''):
        return (self.endereco, bytes([posicao, id_num]) + dados)

    def status(self, id_num):
        if id_num == S_MOD:
            return self.quadro(STATUS, S_MOD, bytes([self.t_code, 1 if self.configurado else 0, self.versao]))
        c = self.componentes.get(id_num)
        return self.quadro(STATUS, id_num, bytes([1 if c and c['ligado'] else 0]))

    def recebido(self, dados):
        posicao, id_num, resto = dados[0], dados[1], dados[2:]
        if posicao == CONFIG1 and id_num == S_MOD:
            self.configurado = bool(resto[:1] == b'\x01')
            log('%s: módulo %s' % (self.nome, 'configurado' if self.configurado else 'desligado'))
            return [self.status(S_MOD)]
        if posicao == CONFIG1 and len(resto) >= 2:
            c = self.componentes.setdefault(id_num, {})
            if c.get('ligado') != (resto[1] == 1):
                log('%s: componente %d (S_Code %d) %s' % (self.nome, id_num, resto[0], 'ligado' if resto[1] == 1 else 'desligado'))
            c.update(codigo=resto[0], ligado=resto[1] == 1)
            self.iniciar(id_num, c)
            return [self.status(id_num)]
        if posicao == STATUS:
            return [self.status(id_num)]
        if posicao == DADOS_ALL:
            resposta = []
            for i, c in sorted(self.componentes.items()):
                if c.get('ligado'):
                    resposta.append(self.status(i))
                    resposta += [self.quadro(p, i, d) for p, d in self.leituras(i, c)]
            return resposta + [self.quadro(DADOS_ALL, S_TOD, i16(12))]  # latência do laço: 12 ms
        if posicao in (DADOS1, DADOS2) and id_num in self.componentes:
            return [self.quadro(p, id_num, d) for p, d in self.leituras(id_num, self.componentes[id_num]) if p == posicao]
        if posicao == COMMAND1 and id_num in self.componentes:
            # Executado o comando, o componente responde com sua leitura nova.
            c = self.componentes[id_num]
            self.comandado(id_num, c, resto)
            return [self.quadro(p, id_num, d) for p, d in self.leituras(id_num, c) if p == DADOS1]
        return []

    def iniciar(self, id_num, c):
        pass

    def comandado(self, id_num, c, dados):
        pass


# Barramentos de alimentação da placa do Sen (ID_Num: tensão V, corrente mA) e leituras iniciais.
BARRAMENTOS = {11: (3.3, 120), 12: (5.05, 620), 13: (7.2, 250), 14: (12.1, 400), 15: (19.0, 300), 16: (24.2, 500), 17: (36.5, 900)}
AMBIENTE = {sNTC: (25.0,), sLUZ: (12000.0,), sIUV: (3.5,), sGAS: (150.0,), sQAR: (12.0, 20.0, 1, 101.3, 55.0), sSHT: (24.5, 55.0), sCHV: (0.0,)}


class Sensoriamento(ModuloProprio):
    def __init__(self):
        super().__init__('sen', 0x11, T_SEN, 10)
        self.lora = {'configurado': False, 'parametros': bytes([2, 0x60, 0xC0, 23, 0x43]), 'base': 1}
        self.valores = {}  # ID_Num -> leituras dadas pelo FIFO

    def iniciar(self, id_num, c):
        if c['codigo'] == sCOR:
            c.setdefault('valores', list(self.valores.get(id_num, BARRAMENTOS.get(id_num, (5.0, 100)))))
        elif c['codigo'] in AMBIENTE:
            c.setdefault('valores', list(self.valores.get(id_num, AMBIENTE[c['codigo']])))
        c.setdefault('led', 0)
        c.setdefault('estado', 0)
        c.setdefault('angulo', 0)

    def leituras(self, id_num, c):
        cod, v = c['codigo'], c.get('valores', [])
        if cod == sCOR:
            volts, ma = v[0], v[1] + (150 if id_num == 13 and c.get('movendo') else 0)
            return [(DADOS1, c100(volts) + i16(ma / 10) + i16(volts * ma / 10)), (DADOS2, i16(volts * ma / 100) + c100(31.0) + i16(0))]
        if cod == sNTC:
            return [(DADOS1, c100(v[0]))]
        if cod == sLED:
            return [(DADOS1, bytes([c['led'], c['led']]))]
        if cod == sRLE:
            return [(DADOS1, bytes([c['estado']]))]
        if cod == sFRO:
            return [(DADOS1, bytes([c['angulo']]))]
        if cod in (sLUZ, sGAS):
            return [(DADOS1, i32(v[0] * 100))]
        if cod in (sIUV, sCHV):
            return [(DADOS1, c100(v[0]))]
        if cod == sSHT:
            return [(DADOS1, c100(v[0], v[1]))]
        if cod == sQAR:
            return [(DADOS1, c100(v[0], v[1]) + bytes([int(v[2])])), (DADOS2, c100(v[3], v[4]))]
        return []

    def comandado(self, id_num, c, dados):
        if c['codigo'] == sLED and dados:
            c['led'] = dados[0]
        elif c['codigo'] == sRLE and dados:
            c['estado'] = dados[0]
        elif c['codigo'] == sFRO and dados:
            if c['angulo'] != dados[0]:
                log('sen: servo %d em %d°' % (id_num, dados[0]))
            c['angulo'] = dados[0]
            # O servo do freio puxa corrente do barramento de 7,2 V enquanto se move.
            barra = self.componentes.get(13)
            if barra:
                barra['movendo'] = time.time() + 1

    def passo(self, dt):
        barra = self.componentes.get(13)
        if barra and barra.get('movendo') and barra['movendo'] < time.time():
            barra['movendo'] = None

    def status_lora(self):
        return self.quadro(STATUS, S_LRA, bytes([1, 1 if self.lora['configurado'] else 0]))

    def recebido(self, dados):
        if dados[1] != S_LRA:
            resposta = super().recebido(dados)
            # O rádio LoRa da placa também informa seu estado junto com as leituras.
            return resposta[:-1] + [self.status_lora()] + resposta[-1:] if dados[0] == DADOS_ALL else resposta
        posicao, resto, lora = dados[0], dados[2:], self.lora
        if posicao == CONFIG1 and resto:
            lora['base'] = resto[0]
        elif posicao == CONFIG2 and len(resto) >= 5:
            lora['parametros'], lora['configurado'] = bytes(resto[:5]), True
            log('sen: LoRa parametrizado (endereço %d, canal %d), base %d' % (resto[0], resto[3], lora['base']))
        elif posicao == COMMAND1:
            return [self.quadro(DADOS1, S_LRA, lora['parametros'])]
        elif posicao >= 102:
            log('sen: LoRa para a base %d: tipo %d, %s' % (lora['base'], posicao, resto.hex()))
            return []
        return [self.status_lora()] if posicao in (STATUS, CONFIG1, CONFIG2) else []


class Atuador(ModuloProprio):
    def __init__(self, massa):
        super().__init__('atu', 0x12, T_ATU, 11)
        self.massa, self.pressao = massa, 0.0
        self.bomba_ligada, self.pressao_sp = False, 0

    def vazao_bico(self):
        return 8.0 * math.sqrt(max(self.pressao, 0) / 85.0)  # mL/s por bico aberto

    def bicos_abertos(self):
        return sum(1 for c in self.componentes.values() if c['codigo'] == sBIC and c.get('estado'))

    def leituras(self, id_num, c):
        cod = c['codigo']
        if cod == sBMB:
            return [(DADOS1, bytes([int(self.bomba_ligada), 80 if self.bomba_ligada else 0, min(self.pressao_sp, 255), min(int(self.pressao), 255)]))]
        if cod == sFLX:
            return [(DADOS1, c100(self.vazao_bico() * self.bicos_abertos()))]
        if cod == sMAS:
            return [(DADOS1, c100(self.massa))]
        if cod == sPRS:
            return [(DADOS1, c100(self.pressao))]
        if cod == sBIC:
            return [(DADOS1, bytes([c.get('estado', 0)]))]
        return []

    def comandado(self, id_num, c, dados):
        if c['codigo'] == sBMB and dados:
            self.bomba_ligada = dados[0] == 1
            self.pressao_sp = dados[1] if len(dados) > 1 else self.pressao_sp
            log('atu: bomba %s (pressão alvo %d PSI)' % ('ligada' if self.bomba_ligada else 'desligada', self.pressao_sp))
        elif c['codigo'] == sBIC and dados:
            if c.get('estado') != dados[0]:
                log('atu: bico %d %s' % (id_num, 'aberto' if dados[0] else 'fechado'))
            c['estado'] = dados[0]

    def passo(self, dt):
        abertos = self.bicos_abertos()
        if self.bomba_ligada:
            self.pressao += (self.pressao_sp - self.pressao) * min(1.0, 2.0 * dt)
        else:
            self.pressao -= (1.0 + 15.0 * abertos) * dt
        self.pressao = max(self.pressao, 0.0)
        # O herbicida (1,1 g/mL) que sai pelos bicos abertos sai do reservatório.
        self.massa = max(0.0, self.massa - self.vazao_bico() * abertos * dt * 1.1 / 1000)


class DriverOID(Modulo):
    TENSAO, TEMPERATURA = 48, 34

    def __init__(self, endereco):
        super().__init__('oid%d' % endereco, endereco)
        self.erpm, self.erpm_sp, self.erro = 0.0, 0, 0

    def corrente(self):
        return 0.0 if abs(self.erpm) < 1 else 0.4 + abs(self.erpm) / 4000.0

    def recebido(self, dados):
        func = dados[0]
        if func == 0x0F and len(dados) > 1:
            p = dados[1]
            valor = {0: i16(self.erro), 1: i32(self.erpm), 2: i16(self.erpm / 60.0), 3: i16(self.TENSAO * self.corrente() * 0.5),
                     4: i16(self.TENSAO), 5: i16(self.corrente() * 100), 6: i16(self.corrente() * 50), 7: i16(self.TEMPERATURA)}.get(p, i16(0))
            return [(self.endereco, bytes([0x0F, p]) + valor)]
        if func == 0x02 and len(dados) >= 5:
            sp = int.from_bytes(dados[1:5], 'big', signed=True)
            if sp != self.erpm_sp:
                log('%s: velocidade %d eRPM' % (self.nome, sp))
            self.erpm_sp = sp
        elif func in (0x01, 0x08, 0x09) and len(dados) >= 3:
            if self.erpm_sp:
                log('%s: %s' % (self.nome, 'freio' if func != 0x01 else 'corrente %d' % int.from_bytes(dados[1:3], 'big', signed=True)))
            self.erpm_sp = 0
        return []

    def passo(self, dt):
        self.erpm += (self.erpm_sp - self.erpm) * min(1.0, 4.0 * dt)
        if abs(self.erpm - self.erpm_sp) < 1:
            self.erpm = self.erpm_sp


class DriverMKS(Modulo):
    CONTAGENS = 16384  # contagens do encoder por volta do eixo do motor
    PULSOS = 3200  # pulsos por volta (200 passos x 16 micropassos)

    def __init__(self, endereco):
        super().__init__('mks%d' % endereco, endereco)
        self.posicao, self.alvo, self.rpm, self.movendo, self.funcao = 0.0, 0, 0, False, 0xF5

    def quadro(self, dados):
        dados = bytes(dados)
        return (self.endereco, dados + bytes([(self.endereco + sum(dados)) & 0xFF]))

    def recebido(self, dados):
        func, p = dados[0], round(self.posicao)
        if func == 0x40:
            return [self.quadro([0x40, 1, 0, 5, 7])]
        if func == 0x30:
            return [self.quadro([0x30] + list(int(p // self.CONTAGENS).to_bytes(4, 'big', signed=True)) + list(int(p % self.CONTAGENS).to_bytes(2, 'big')))]
        if func == 0x31:
            return [self.quadro([0x31] + list(p.to_bytes(6, 'big', signed=True)))]
        if func == 0x32:
            return [self.quadro([0x32] + list((self.rpm if self.movendo else 0).to_bytes(2, 'big', signed=True)))]
        if func == 0x33:
            return [self.quadro([0x33] + list(round(p * self.PULSOS / self.CONTAGENS).to_bytes(4, 'big', signed=True)))]
        if func == 0x34:
            # IN_1 (ativo em nível baixo) é o sensor de zero do munhão: o ímã o aciona a menos de
            # 5 graus do centro (a 10 rpm do motor, o munhão passa por ele em mais de 3 s).
            graus = p / self.CONTAGENS * 360 / 20
            return [self.quadro([0x34, (0 if abs(graus) < 5 else 1) | 0x02])]
        if func == 0x36:
            return [self.quadro([0x36, 0, 0])]
        if func == 0x92:
            self.posicao = self.alvo = 0
        elif func in (0xF4, 0xF5) and len(dados) >= 7:
            self.rpm = int.from_bytes(dados[1:3], 'big')
            eixo = int.from_bytes(dados[4:7], 'big', signed=True)
            self.mover(func, eixo if func == 0xF5 else self.alvo + eixo)
            return [self.quadro([func, 1])]
        elif func == 0xFD and len(dados) >= 7:
            self.rpm = int.from_bytes(bytes([dados[1] & 0x7F, dados[2]]), 'big')
            pulsos = int.from_bytes(dados[4:7], 'big') * (1 if dados[1] & 0x80 else -1)
            self.mover(func, self.alvo + pulsos * self.CONTAGENS / self.PULSOS)
            return [self.quadro([func, 1])]
        return []

    def mover(self, funcao, alvo):
        self.funcao = funcao
        if alvo != self.alvo:
            log('%s: alvo %.1f° (%d rpm)' % (self.nome, alvo / self.CONTAGENS * 360 / 20, self.rpm))
        self.alvo, self.movendo = alvo, True

    def passo(self, dt):
        if not self.movendo:
            return
        passo = max(self.rpm, 1) * self.CONTAGENS / 60.0 * dt
        falta = self.alvo - self.posicao
        self.posicao = self.alvo if abs(falta) <= passo else self.posicao + math.copysign(passo, falta)
        if self.posicao == self.alvo:
            self.movendo = False
            return self.quadro([self.funcao, 2])


def log(*msg):
    adaptador.log(*msg)


class Adaptador(Dispositivo):
    periodo = 0.05

    def __init__(self, porta, nomes):
        super().__init__(porta)
        self.modulos = [Sensoriamento(), Atuador(30.0)] + [DriverOID(n) for n in range(1, 5)] + [DriverMKS(n) for n in range(5, 9)]
        for m in self.modulos:
            m.presente = not nomes or m.nome in nomes
        self.aberto = False
        self.linha = b''
        self.ultimo = time.time()

    def enviar(self, endereco, dados):
        self.escrever('t%03X%d%s\r' % (endereco, len(dados), dados.hex().upper()))

    def recebido(self, dados):
        self.linha += dados
        while b'\r' in self.linha:
            linha, self.linha = self.linha.split(b'\r', 1)
            self.escrever(self.linha_slcan(linha.decode('latin-1')))

    def linha_slcan(self, linha):
        if linha in ('C', 'O', 'Z0', 'Z1') or (len(linha) == 2 and linha[0] == 'S'):
            if linha in ('C', 'O') and self.aberto != (linha == 'O'):
                self.aberto = linha == 'O'
                self.log('canal %s' % ('aberto' if self.aberto else 'fechado'))
            return '\r'
        if not (linha.startswith('t') and len(linha) >= 5 and self.aberto):
            self.log('linha recusada: %r' % linha)
            return '\a'
        try:
            endereco, tamanho = int(linha[1:4], 16), int(linha[4])
            dados = bytes.fromhex(linha[5:5 + 2 * tamanho])
            if len(dados) != tamanho or not 0 < tamanho <= 8:
                raise ValueError
        except ValueError:
            self.log('quadro inválido: %r' % linha)
            return '\a'
        modulo = next((m for m in self.modulos if m.endereco == endereco), None)
        if modulo is None or not modulo.presente:
            self.log('sem resposta (%s): %s' % (modulo.nome + ' desligado' if modulo else 'ninguém no endereço', linha))
            return 'z\r'
        try:
            respostas = modulo.recebido(dados) or []
        except IndexError:
            self.log('%s: quadro curto demais: %s' % (modulo.nome, linha))
            respostas = []
        for resposta in respostas:
            self.enviar(*resposta)
        return 'z\r'

    def comando(self, palavras):
        nome = palavras[1] if len(palavras) > 1 else ''
        modulo = next((m for m in self.modulos if m.nome == nome), None)
        if palavras[0] in ('ligar', 'desligar'):
            for m in self.modulos:
                if m.nome in palavras[1:]:
                    m.presente = palavras[0] == 'ligar'
        elif palavras[0] == 'massa':
            self.modulos[1].massa = float(palavras[1])
        elif palavras[0] == 'valor':
            valores = [float(v) for v in palavras[2:]]
            sen = self.modulos[0]
            sen.valores[int(palavras[1])] = valores
            if int(palavras[1]) in sen.componentes:
                sen.componentes[int(palavras[1])]['valores'] = valores
        elif palavras[0] == 'erro' and isinstance(modulo, DriverOID):
            modulo.erro = int(palavras[2])

    def a_cada(self):
        agora = time.time()
        dt, self.ultimo = agora - self.ultimo, agora
        for m in self.modulos:
            resposta = m.passo(dt)
            if resposta and m.presente and self.aberto:
                self.enviar(*resposta)


if __name__ == '__main__':
    adaptador = Adaptador(sys.argv[1], sys.argv[2:])
    adaptador.rodar()
