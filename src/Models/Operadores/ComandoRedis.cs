namespace LanveVio.Models.Operadores
{
    /// <summary>
    /// Typed command published to a worker channel: the same "cmd"/"params" body as
    /// Services.ComandoRedis, with the command enum sent as its number.
    /// </summary>
    public class ComandoRedis<TComando, TParametros>
    {
        public TComando cmd { get; set; }
        public TParametros @params { get; set; }

        public ComandoRedis(TComando comando, TParametros parametros)
        {
            cmd = comando;
            @params = parametros;
        }
    }
}
