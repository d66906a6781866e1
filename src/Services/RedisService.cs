using static LanveVio.Models.Enums;
using LanveVio.Models.Operadores;
using LanveVio.Services.Operadores;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Services
{
    /// <summary>
    /// Serviço de utilização do REDis para comunicação com aplicações.
    /// </summary>
    public class RedisService
    {
        private static ConnectionMultiplexer _redis;
        private static IDatabase _db;

        public const string CtxDados_Operacao = CtxKey.DadosOperacao;
        public const string CtxDados_Controle = CtxKey.DadosControle;
        public const string CtxDados_VisualWorker = CtxKey.DadosVisualWorker;
        public const string CtxDados_WeedWorker = CtxKey.DadosWeedWorker;
        public const string CtxDados_ManagerWorker = CtxKey.DadosManagerWorker;
        public const string CmdTx_VisualWorker = CmdKey.VisualWorkerTx;
        public const string CmdRx_VisualWorker = CmdKey.VisualWorkerRx;
        public const string CmdTx_ManagerWorker = CmdKey.ManagerWorkerTx;
        public const string CampoControleBicos = "controle_bicos";

        /// <summary>
        /// Inicia o acesso ao REDis.
        /// </summary>
        /// <param name="conexao">Conexão com o REDis.</param>
        public static void Iniciar(string conexao = "localhost")
        {
            // Connect throws if the server cannot be reached. Every other method needs Iniciar to
            // succeed first, or _db and _redis are null.
            _redis = ConnectionMultiplexer.Connect(conexao);
            _db = _redis.GetDatabase();
        }

        /// <summary>
        /// Gera o código chave do REDis para o dispositivo.
        /// </summary>
        /// <param name="dispositivo">Dispositivo para gerar a chave.</param>
        /// <returns>Retorna a chave do dispositivo.</returns>
        public static string ModKey(T_Code dispositivo)
        {
            // Example: a device value Pzm gives ctx:dados_modulo_Pzm. Renaming an enum member
            // changes its key.
            return "ctx:dados_modulo_" + dispositivo.ToString();
        }

        /// <summary>
        /// Busca um valor no REDis.
        /// </summary>
        /// <param name="chave">Chave a ser buscada.</param>
        /// <returns>Retorna o valor armazenado.</returns>
        public static string Get(string chave)
        {
            // A missing key returns null through RedisValue's implicit string conversion.
            return _db.StringGet(chave);
        }

        /// <summary>
        /// Armazena valor no REDis.
        /// </summary>
        /// <param name="chave">Chave para guardar.</param>
        /// <param name="valor">Valor para guardar.</param>
        private static void Set(string chave, string valor)
        {
            _db.StringSet(chave, valor);
        }

        /// <summary>
        /// Converte um objeto em json e salva no REDis na chave informada.
        /// </summary>
        /// <param name="chave">Chave para guardar.</param>
        /// <param name="valor">Objeto a ser armazenado.</param>
        public static void SetObject(string chave, object valor)
        {
            try
            {
                string json = JsonConvert.SerializeObject(valor, Formatting.None);
                Set(chave, json);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao salvar objeto no Redis: " + ex.Message);
            }
        }

        /// <summary>
        /// Atualiza vários campos do módulo de uma vez
        /// </summary>
        /// <param name="chave">Chave principal</param>
        /// <param name="campos"></param>
        public static void AtualizarCampos(string chave, params (string Campo, object Valor)[] campos)
        {
            // ToDictionary throws on a repeated field name, and that exception is not caught.
            var novosCampos = campos.ToDictionary(x => x.Campo, x => x.Valor);
            AtualizarCampos(chave, novosCampos);
        }

        /// <summary>
        /// Atualiza vários campos do módulo de uma vez
        /// </summary>
        /// <param name="chave">Chave principal</param>
        /// <param name="novosCampos"></param>
        private static void AtualizarCampos(string chave, Dictionary<string, object> novosCampos)
        {
            try
            {
                var jsonAtual = Get(chave);
                // A stored JSON empty string is treated as no state, so it is replaced with a new
                // object.
                if (jsonAtual == "\"\"")
                    jsonAtual = "";

                // This is a read-modify-write with no lock or transaction. Concurrent updates to
                // the same key can overwrite each other's fields.
                var estado = string.IsNullOrWhiteSpace(jsonAtual) ? new JObject() : JObject.Parse(jsonAtual);

                foreach (var campo in novosCampos)
                {
                    // Dotted names build nested objects. For example, "a.b" sets estado["a"]["b"]
                    // and creates "a" or replaces it with an object if it is missing or not an
                    // object.
                    var caminho = campo.Key.Split('.');
                    var atual = estado;

                    for (int i = 0; i < caminho.Length - 1; i++)
                    {
                        if (atual[caminho[i]] == null || atual[caminho[i]].Type != JTokenType.Object)
                        {
                            atual[caminho[i]] = new JObject();
                        }
                        atual = (JObject)atual[caminho[i]];
                    }

                    // A null value is stored as an empty string, not JSON null.
                    atual[caminho.Last()] = JToken.FromObject(campo.Value ?? "");
                }

                var jsonFinal = estado.ToString(Formatting.None);
                Set(chave, jsonFinal);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"❌ Erro ao atualizar campos Redis: {ex.Message}");
            }
        }

        /// <summary>
        /// Obtém um campo específico do JSON armazenado no Redis, usando caminho com pontos.
        /// </summary>
        /// <typeparam name="T">Tipo esperado do campo.</typeparam>
        /// <param name="chave">Chave principal no Redis.</param>
        /// <param name="caminhoCampo">Caminho do campo separado por ponto (ex: "status.bateria").</param>
        /// <returns>Valor do campo, ou valor padrão se não encontrado.</returns>
        public static T GetField<T>(string chave, string caminhoCampo = "", T valorDefault = default)
        {
            try
            {
                var jsonAtual = Get(chave);
                if (string.IsNullOrWhiteSpace(jsonAtual))
                    return valorDefault;

                var estado = JObject.Parse(jsonAtual);
                // An empty caminhoCampo becomes one empty segment, which looks up a property named
                // "" rather than returning the whole object.
                var caminho = caminhoCampo.Split('.');
                JToken token = estado;

                foreach (var parte in caminho)
                {
                    if (token == null || token.Type == JTokenType.Null)
                        return valorDefault;

                    if (token is JObject obj && obj.TryGetValue(parte, out var next))
                        token = next;
                    else
                        return valorDefault;
                }

                // A type mismatch throws inside ToObject and is turned into valorDefault by the
                // catch.
                return token.ToObject<T>();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"❌ Erro ao obter campo '{caminhoCampo}': {ex.Message}");
                return valorDefault;
            }
        }

        public static void Publish(string canal, string mensagem)
        {
            var pub = _redis.GetSubscriber();
            pub.Publish(canal, mensagem);
        }

        public static void Subscribe(string canal, Action<string> callback)
        {
            var sub = _redis.GetSubscriber();
            // The callback receives only the message text, not the channel.
            sub.Subscribe(canal, (ch, msg) => callback(msg));
        }

        /// <summary>
        /// Limpa os dados iniciais para que o sistema seja reiniciado.
        /// </summary>
        public static void LimparDadosIniciais()
        {
            Set("ctx:dados_cameras", JsonConvert.SerializeObject(new Dictionary<string, CameraWorkerItemModel>()));
            DefinirEquipamentoDesconectado();
        }

        /// <summary>
        /// Define que o equipamento perdeu comunicação com o núcleo de processamento central.
        /// </summary>
        public static void DefinirEquipamentoDesconectado()
        {
            // The operation is marked as not released before the modules are reset, and
            // status_modulos is written last.
            AtualizarCampos("ctx:dados_operacao",
                ("motivo_nao_liberado", "Sem comunicação com o núcleo de processamento central"),
                ("liberado", false),
                ("configurado", false)
            );

            // The in-memory health models are changed in place, so other readers of ModulosSaude
            // see the disconnected state as well.
            foreach (var modulo in HealthWorkerService.ModulosSaude)
            {
                modulo.conectado = false;
                modulo.saude = 0;
                modulo.status = StatusModulo.Desconectado;
                modulo.saude_individual = new List<ManagerWorkerMessageResponseModulosPendentesSaudeModel>();
                modulo.motivos = new List<string>() { "Desconectado" };

                AtualizarCampos(RedisService.ModKey(modulo.modulo),
                    ("saude", modulo)
                );
            }

            AtualizarCampos("ctx:dados_operacao",
                ("status_modulos", HealthWorkerService.ModulosSaude)
            );
        }
    }

    public class ComandoRedis
    {
        public int cmd { get; set; }
        public Dictionary<string, object> @params { get; set; }
    }
}
