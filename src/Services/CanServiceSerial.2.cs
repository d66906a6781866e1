using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanveVio.Models;
using LanveVio.Models.Enums;

namespace LanveVio.Services;

/// <summary>
/// Serviço responsável por gerenciar a comunicação serial CAN,
/// incluindo filtragem e processamento de mensagens.
/// </summary>
public class CanServiceSerial : ICanService, IDisposable
{
    public SerialPort? _PortaCAN;

    // Controle de concorrência para operações seriais
    private object _lock = new object();

    private ConcurrentQueue<string> FramesRecebidos = new ConcurrentQueue<string>();
    private System.Text.StringBuilder SerialCANBuffer = new System.Text.StringBuilder();
    private readonly ConcurrentDictionary<byte, ICanMessageHandler> _roteadores = new ConcurrentDictionary<byte, ICanMessageHandler>();
    private int _baudRate;

    private byte? _ultimoIdEnviado = null;

    private AsyncTaskTimerModel tmrEnviarCAN;
    private AsyncTaskTimerModel tmrOuvirCAN;
    private AsyncTaskTimerModel tmrProcessarCAN;

    private List<CanMessage> Mensagens = new List<CanMessage>();
    private readonly object _LockMensagens = new object();
    private bool DebugMode = false;
    public string? _portName { get; set; }
    public bool IsConnected { get; private set; }

    public bool Iniciado
    {
        get
        {
            // This is true when at least one CAN device has a mapping whose status is not
            // Desconectado.
            return SerialService.DispositivosCan.Any(d => SerialService.DispositivosMapeados.Any(x => x.Status != StatusConexaoDispositivo.Desconectado && x.Dispositivo == d));
        }
    }

    private void MostrarLog(string message, byte id)
    {
        // Logging happens only in debug mode and only for ID 0x12.
        if (DebugMode && new List<byte> { 0x12 }.Contains(id))
        {
            Console.WriteLine($"[CAN] {message}");
        }
    }

    /// <summary>
    /// Registra dinamicamente um roteador para tratar mensagens de um endereço CAN específico.
    /// </summary>
    public void RegistrarHandler(byte endereco_rx, ICanMessageHandler handler)
    {
        _roteadores[endereco_rx] = handler;
        MostrarLog($"Roteador registrado: {endereco_rx:X}", endereco_rx);
    }

    /// <summary>
    /// Abre a porta serial CAN e inicia as tarefas cíclicas de leitura, envio e processamento.
    /// </summary>
    public bool Inicializar(SerialPort? Porta = null)
    {
        try
        {
            if (Porta == null && _PortaCAN?.IsOpen is true)
            {
                Porta = _PortaCAN;
            }
            if (Porta == null && _PortaCAN == null)
            {
                return false;
            }

            // The passed port is closed first, so the new SerialPort below can open the same port
            // name. When Porta is null at this point, this throws and the catch returns false.
            if (!IsConnected) { Porta.Close(); }

            if (_PortaCAN == null || !IsConnected)
            {
                lock (_lock)
                {
                    _portName = Porta.PortName;
                    // The serial link always runs at 115200 baud, whatever rate the given port
                    // used. The CAN bus rate is set separately, by the S6 command below.
                    _baudRate = 115200;
                    _PortaCAN = new SerialPort(_portName, _baudRate, Parity.None, 8, StopBits.One);
                    _PortaCAN.Open();

                    // The adapter commands must go in this order: set the bit rate first, then
                    // open the channel. The 100 ms pauses give the adapter time to apply each
                    // command.
                    EnviarComando("S6\r"); // Ajusta baudrate para 1 Mbps
                    Thread.Sleep(100);
                    EnviarComando("O\r"); // Abre o canal CAN
                    Thread.Sleep(100);

                    // Any existing timers are disposed before new ones are created, so a reconnect
                    // does not leave two loops reading or sending at once.
                    tmrOuvirCAN?.Dispose();
                    tmrOuvirCAN = new AsyncTaskTimerModel("tmrOuvirCAN", OuvirCAN, 5);
                    tmrOuvirCAN.Start();

                    tmrEnviarCAN?.Dispose();
                    tmrEnviarCAN = new AsyncTaskTimerModel("tmrEnviarCAN", EnviarCAN, 5);
                    tmrEnviarCAN.Start();

                    tmrProcessarCAN?.Dispose();
                    tmrProcessarCAN = new AsyncTaskTimerModel("tmrProcessarCAN", ProcessarCAN, 10);
                    tmrProcessarCAN.Start();

                    IsConnected = true;

                }
            }
            if (_PortaCAN != null && !_PortaCAN.IsOpen)
            {
                _PortaCAN.Open(); // Garante que a porta está aberta
            }

            return IsConnected;
        }
        catch (Exception ex)
        {
            // Dropping the port reference on failure means the next call must pass a port again,
            // otherwise it returns false.
            _PortaCAN = null;
            return false;
        }
    }

    private async Task ProcessarCAN()
    {
        // Processar múltiplas mensagens se houver na fila
        int mensagensParaProcessar = Math.Min(FramesRecebidos.Count, 10);
        for (int i = 0; i < mensagensParaProcessar; i++)
        {
            if (FramesRecebidos.TryDequeue(out string? frame))
            {
                ProcessarFrameCAN(frame);
            }
            else
            {
                break; // Fila vazia
            }
        }

        // Limpeza periódica de mensagens antigas
        LimparMensagensAntigas();


    }

    private async Task OuvirCAN()
    {
        if ((_PortaCAN?.BytesToRead ?? 0) > 0)
        {
            var dados = await SerialService.LerDadosDaPortaSerialAsync(_PortaCAN, _PortaCAN.BytesToRead, timeoutMs: 500);
            foreach (var b in dados)
            {
                // The adapter's replies are ASCII and terminated by CR. Bytes accumulate across
                // reads until a CR arrives, so a frame split between two reads is still rebuilt
                // whole. Blank lines are dropped.
                char c = (char)b;
                if (c == '\r')
                {
                    string frame = SerialCANBuffer.ToString();
                    SerialCANBuffer.Clear();
                    if (!string.IsNullOrWhiteSpace(frame))
                        FramesRecebidos.Enqueue(frame);
                }
                else
                {
                    SerialCANBuffer.Append(c);
                }
            }
        }
    }

    /// <summary>
    /// Processa um frame CAN recebido no formato ASCII padrão ("tABCN112233...")
    /// Esse frame é dividido em ID, quantidade de bytes e payload.
    /// O conteúdo é encaminhado para o roteador registrado para o ID.
    /// </summary>
    private void ProcessarFrameCAN(string frame)
    {
        if (!frame.StartsWith("t")) return;

        try
        {
            if (frame.Length < 5) return;

            int id = Convert.ToInt32(frame.Substring(1, 3), 16);
            // The length is a single decimal digit after the three-character hex ID, so at most 9
            // bytes can be declared. If the string is shorter than the declared payload, Substring
            // throws and the catch below logs it.
            int dataLength = int.Parse(frame.Substring(4, 1));
            byte[] data = new byte[dataLength];

            for (int i = 0; i < dataLength; i++)
            {
                data[i] = Convert.ToByte(frame.Substring(5 + (i * 2), 2), 16);
            }
            MostrarLog($"Processando frame: {frame}", (byte)id);


            // Verifica se o handler existe mas NÃO cria um novo
            _roteadores.TryGetValue((byte)id, out var roteador);
            // When no handler is registered for the address, the device falls back to the sentinel
            // value -1, and the check further down uses that same sentinel to decide whether to
            // route the reply.
            T_Code dispositivo = (T_Code)(roteador?.Dispositivo ?? (T_Code)(-1)); ;

            // Extração dos campos padrão
            byte receivedfunCode = data[0];
            // A frame with fewer than two data bytes throws here. The exception is caught and
            // logged, so the reply is dropped without reaching any handler.
            byte segundoByte = data[1];
            string chaveInterna = GerarChaveMensagem(dispositivo, (byte)id, data);

            // Critério mais robusto para encontrar a mensagem correspondente
            CanMessage? canMsg = null;
            lock (_LockMensagens)
            {
                // A reply is matched to a sent, unanswered request by receive address and second
                // data byte. The first match in insertion order wins when several requests share
                // both.
                canMsg = Mensagens.FirstOrDefault(x =>
                    x.Enviado &&
                    !x.Respondido &&
                    x.Dispositivo == x.Dispositivo &&
                    x.IdRx == id &&  x.DataTx.Length > 1 && x.DataTx[1] == data[1]
                    );
            }

            // Se não encontrar, criar uma nova mensagem para processar a resposta
            if (canMsg == null)
            {
                // An unmatched reply still reaches its handler, wrapped in a fresh message that is
                // not added to the pending list, so cleanup never sees it.
                canMsg = new CanMessage
                {
                    Dispositivo = dispositivo,
                    IdTx = (byte)id,
                    IdRx = (byte)id,
                    funcCodeRx = receivedfunCode,
                    DataRx = data,
                    ChaveInterna = chaveInterna
                };
            }

            // Atualiza conteúdo recebido
            canMsg!.DataRx = data;
            canMsg.Respondido = true;
            canMsg.RespondidoEm = DateTime.Now;

            // Verifica se há roteador registrado (dispositivo diferente de -1)
            if (((int)(roteador?.Dispositivo ?? (T_Code)(-1))) != -1)
            {
                roteador.ProcessarMensagem(canMsg);
            }
            else
            {
                MostrarLog($"Roteador não registrado! ID_Num não tratado: 0x{id:X2}, fCodeRx: 0x{receivedfunCode:X2}, frame: {frame}", (byte)id);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[CAN] Erro ao processar frame: {ex.Message}");
        }
    }

    /// <summary>
    /// Enfileira uma mensagem para ser enviada via CAN.
    /// Evita duplicidade com base no ID + conteúdo.
    /// </summary>
    public void AdicionarMensagemNaFila(T_Code Dispositivo, byte idTx, byte idRx, byte funcCodeTx, byte funcCodeRx, byte[]? payload = null, bool get = true)
    {

        if (_PortaCAN?.IsOpen != true) return;

        List<byte> dados = new List<byte> { funcCodeTx };
        if (payload != null)
            dados.AddRange(payload);

        // Only Mks frames carry a trailing checksum, which is appended after the function code and
        // payload. It is therefore part of the sent data and of the duplicate comparison.
        if (Dispositivo == T_Code.Mks)
        {
            byte checksum = CalcularChecksum(idTx, dados.ToArray());
            dados.Add(checksum);
        }

        var novaMensagem = new CanMessage
        {
            Momento = DateTime.Now,
            Dispositivo = Dispositivo,
            IdTx = idTx,
            IdRx = idRx,
            funcCodeTx = funcCodeTx,
            funcCodeRx = funcCodeRx,
            DataTx = dados.ToArray(),
            ComResposta = get,
            ChaveInterna = GerarChaveMensagem(Dispositivo, idRx, dados.ToArray())
        };

        // Verifica duplicidade para todas as mensagens, incluindo comandos sem resposta
        bool existe;
        lock (_LockMensagens)
        {
            // A duplicate is an identical ID pair and payload that is still unsent, or sent with a
            // reply expected and not yet answered. An answered request, or a sent command with no
            // reply, lets the same data be queued again.
            existe = Mensagens.Any(x =>
                (
                    (!x.Enviado) || // mensagens não enviadas sempre contam como duplicadas,
                    (x.ComResposta && x.Enviado && !x.Respondido) // mensagens enviadas com resposta, mas ainda não respondidas também contam como duplicadas
                ) &&
                (x.IdTx == idTx && x.IdRx == idRx) &&
                x.DataTx.SequenceEqual(dados.ToArray())
            );

            if (!existe)
            {
                Mensagens.Add(novaMensagem);
                MostrarLog($"Mensagem adicionada na fila. ID: {novaMensagem.IdTx}, Data: {FuncoesGlobais.ConverterComandoBytesParaTexto(novaMensagem.DataTx)}", idTx);
            }
            else
            {
                MostrarLog($"Mensagem já pendente e idêntica. ID: {novaMensagem.IdTx}, Data: {FuncoesGlobais.ConverterComandoBytesParaTexto(novaMensagem.DataTx)}", idTx);
            }
        }
    }

    /// <summary>
    /// Retorna a próxima mensagem pendente (não enviada) da fila.
    /// Garante que, em caso de múltiplas mensagens para o mesmo ID,
    /// ela envie primeiro os comandos sem resposta e depois os com resposta.
    /// </summary>
    private CanMessage? ObterProximaMensagem()
    {
        byte proximoId;
        List<CanMessage> mensagensPendentes;

        // Obtém a lista de mensagens não enviadas de forma segura
        lock (_LockMensagens)
        {
            mensagensPendentes = Mensagens
                .Where(x => !x.Enviado)
                .ToList();
        }

        if (!mensagensPendentes.Any()) return null;

        // Filtra mensagens sem resposta esperada
        var mensagensSemResposta = mensagensPendentes
            .Where(x => !x.ComResposta)
            .ToList();

        // Decide quais mensagens usar na busca
        var mensagensParaUsar = mensagensSemResposta.Any()
            ? mensagensSemResposta
            : mensagensPendentes;

        // Ordena IDs disponíveis para envio
        var idsDisponiveis = mensagensParaUsar
            .Select(x => x.IdTx)
            .Distinct()
            .OrderBy(x => x)
            .ToList();

        // Determina o próximo ID na fila
        if (_ultimoIdEnviado == null || !idsDisponiveis.Contains(_ultimoIdEnviado.Value))
        {
            proximoId = idsDisponiveis.First();
        }
        else
        {
            int indiceAtual = idsDisponiveis.IndexOf(_ultimoIdEnviado.Value);
            proximoId = (indiceAtual + 1 < idsDisponiveis.Count)
                ? idsDisponiveis[indiceAtual + 1]
                : idsDisponiveis.First();
        }

        // Busca a mensagem mais antiga com o próximo ID escolhido
        var mensagem = mensagensParaUsar
            .Where(x => x.IdTx == proximoId)
            .OrderBy(x => x.Momento)
            .FirstOrDefault();

        return mensagem;
    }

    /// <summary>
    /// Método assíncrono que envia a próxima mensagem CAN disponível.
    /// </summary>
    private async Task EnviarCAN()
    {
        if (_PortaCAN?.IsOpen != true) return;

        CanMessage? msg = ObterProximaMensagem();

        if (msg != null)
        {

            string frame = CriarFrame(msg);

            // Adiciona delay para mks caso envie duas mensagens do mesmo id em sequencia
            if (_ultimoIdEnviado.HasValue && msg.IdTx == _ultimoIdEnviado.Value)
            {
                await Task.Delay(5);
            }
            // Delay adicional para mensagens MKS
            if (msg.Dispositivo == T_Code.Mks)
            {

                await Task.Delay(10);
            }


            if (!EnviarComando(frame))
            {
                MostrarLog("Erro ao enviar frame", msg.IdTx);
            }

            // The message is marked sent even when the write failed, so it is never retried. It is
            // removed by cleanup later, or when its reply timeout expires.
            msg.Enviado = true;
            msg.EnviadoEm = DateTime.Now;
            _ultimoIdEnviado = msg.IdTx;
        }
    }

    /// <summary>
    /// Cria o frame ASCII CAN padrão no formato "tIIINDD...\r", onde:
    /// - III = ID em hex
    /// - N = quantidade de bytes
    /// - DD... = dados em hex
    /// </summary>
    private string CriarFrame(CanMessage msg)
    {
        string frame = $"t{msg.IdTx:X3}{msg.DataTx.Length}";
        foreach (byte b in msg.DataTx) frame += b.ToString("X2");
        frame += "\r";
        return frame;
    }

    /// <summary>
    /// Envia um comando diretamente pela porta serial CAN.
    /// </summary>
    private bool EnviarComando(string comando)
    {
        if (_PortaCAN?.IsOpen ?? false)
        {
            _PortaCAN.Write(comando);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Remove mensagens que não foram respondidas em tempo hábil ou que estão muito antigas.
    /// </summary>
    private void LimparMensagensAntigas()
    {
        var agora = DateTime.Now;

        lock (_LockMensagens)
        {
            // Cleanup removes sent commands without a reply, answered requests, and requests still
            // unanswered 1 s after sending. Anything older than 30 s since queuing is removed
            // regardless of state.
            var mensagensParaRemover = Mensagens.Where(x =>
                (
                    (!x.ComResposta && x.Enviado) ||
                    (x.ComResposta && x.Respondido) ||
                    (x.ComResposta && x.Enviado && !x.Respondido && x.EnviadoEm < agora.AddSeconds(-1))
                )
                || x.Momento < agora.AddSeconds(-30)
            ).ToList();

            foreach (var msg in mensagensParaRemover)
            {
                Mensagens.Remove(msg);
            }
        }

    }

    /// <summary>
    /// Libera os recursos da classe e encerra as tasks em execução.
    /// </summary>
    public void Fechar()
    {
        tmrOuvirCAN?.Dispose();
        tmrEnviarCAN?.Dispose();
        tmrProcessarCAN?.Dispose();

        lock (_LockMensagens)
        {
            Mensagens.Clear();
        }

        // Adiciona limpeza do buffer e filas
        SerialCANBuffer.Clear();
        // The receive queue is replaced rather than drained, so frames already queued are
        // discarded.
        FramesRecebidos = new ConcurrentQueue<string>();

        // Handlers are cleared as well, so they must be registered again after a reopen.
        _roteadores.Clear();
        _ultimoIdEnviado = null;


        // The adapter's channel is closed with "C" before the serial port itself is closed, while
        // the port is still open to carry the command.
        if (_PortaCAN?.IsOpen ?? false)
        {
            EnviarComando("C\r");
            _PortaCAN.Close();
        }

        IsConnected = false;
    }

    /// <summary>
    /// Libera os recursos da classe e encerra as tasks em execução.
    /// </summary>
    public void Dispose()
    {
        Fechar();
    }

    #region Funcoes Auxiliares
    private byte CalcularChecksum(byte id, byte[] data)
    {
        // The sum starts from the ID and keeps only the low 8 bits. For example, ID 0x01 with data
        // 0xF5 0x0A gives 0x100, which becomes 0x00.
        int sum = id; // Inclui o ID no cálculo
        foreach (byte b in data) sum += b;
        return (byte)(sum & 0xFF);
    }

    private string GerarChaveMensagem(T_Code Dispositivo, byte Id, byte[] data)
    {
        byte d = 0x00; // Mks não possui chave de código de função

        if (Dispositivo != T_Code.Mks)
        {
            if ((data?.Length ?? 0) > 1)
                d = data[1];
        }
        // The key has the form "id_firstByte_second". For Mks the third field is always 0. For
        // other devices it is the second data byte, or 0 when there is only one byte. Empty data
        // throws here.
        return $"{Id}_{(byte)data[0]}_{d}";
    }
    #endregion
}
