"""Stand-in for the company's file server that APIService talks to (EnderecoServidor,
http://127.0.0.1:8000), for VersionamentoService and SyncDataService:

- GET /download/<name>: the file of that name from the folder it serves, 404 when absent;
- POST /uploadTrainFiles (multipart/form-data: field operacaoId, file part files): stores each
  file received in <received folder>/<operacaoId>/ and answers 200.

  python3 servidor.py SERVED_FOLDER RECEIVED_FOLDER [PORT]

Control FIFO commands: "parar" closes the port (the server is off the network), "recusar" keeps
it on the network but answers each upload with 503 and stores nothing, "iniciar" opens it again
and accepts uploads. Standard library only.
"""
import email.parser
import email.policy
import http.server
import json
import os
import sys

from standin import Dispositivo


class Pedido(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        nome = os.path.basename(self.path[len('/download/'):]) if self.path.startswith('/download/') else ''
        caminho = os.path.join(self.server.servidos, nome)
        if not nome or not os.path.isfile(caminho):
            self.send_error(404)
            return
        with open(caminho, 'rb') as f:
            dados = f.read()
        self.send_response(200)
        self.send_header('Content-Length', str(len(dados)))
        self.end_headers()
        self.wfile.write(dados)

    def do_POST(self):
        if self.path != '/uploadTrainFiles':
            self.send_error(404)
            return
        corpo = self.rfile.read(int(self.headers['Content-Length']))
        if self.server.recusar:
            self.send_error(503)
            return
        mensagem = email.parser.BytesParser(policy=email.policy.HTTP).parsebytes(
            b'Content-Type: ' + self.headers['Content-Type'].encode() + b'\r\n\r\n' + corpo)
        partes = {p.get_param('name', header='content-disposition'): p for p in mensagem.iter_parts()}
        operacao = os.path.basename(partes['operacaoId'].get_content().strip())
        pasta = os.path.join(self.server.recebidos, operacao)
        os.makedirs(pasta, exist_ok=True)
        arquivos = [p for p in mensagem.iter_parts() if p.get_filename()]
        for p in arquivos:
            with open(os.path.join(pasta, os.path.basename(p.get_filename())), 'wb') as f:
                f.write(p.get_payload(decode=True))
            self.server.log('recebido', operacao, p.get_filename())
        resposta = json.dumps({'operacaoId': operacao, 'arquivos': [p.get_filename() for p in arquivos]}).encode()
        self.send_response(200)
        self.send_header('Content-Type', 'application/json')
        self.send_header('Content-Length', str(len(resposta)))
        self.end_headers()
        self.wfile.write(resposta)


class Servidor(Dispositivo):
    def __init__(self, servidos, recebidos, porta=8000):
        super().__init__()
        self.servidos, self.recebidos, self.porta = servidos, recebidos, porta
        self.http = None
        self.iniciar()

    def iniciar(self):
        if not self.http:
            self.http = http.server.HTTPServer(('127.0.0.1', self.porta), Pedido)
            self.http.servidos, self.http.recebidos, self.http.log = self.servidos, self.recebidos, self.log
            self.fontes[self.http.fileno()] = self.http.handle_request
        self.http.recusar = False

    def comando(self, palavras):
        if palavras[0] == 'parar' and self.http:
            del self.fontes[self.http.fileno()]
            self.http.server_close()
            self.http = None
        elif palavras[0] in ('iniciar', 'recusar'):
            self.iniciar()
            self.http.recusar = palavras[0] == 'recusar'
        self.log('servidor', 'parado' if not self.http else 'recusando envios' if self.http.recusar else 'no ar')


if __name__ == '__main__':
    Servidor(sys.argv[1], sys.argv[2], *map(int, sys.argv[3:4])).rodar()
