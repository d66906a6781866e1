using System;
using System.IO;
using System.Threading.Tasks;

namespace LanveVio.Tests
{
    /// <summary>
    /// Os substitutos dos dispositivos e servidores que tests/run inicia com stubs/standins, como o
    /// início do README: cada um recebe comandos, um por linha, pelo seu FIFO de controle e
    /// registra o que faz no seu log, ambos na pasta $STANDINS.
    /// </summary>
    internal static class Bancada
    {
        internal static string Pasta => Environment.GetEnvironmentVariable("STANDINS") ?? "/tmp/lanvevio-standins";

        public static void Enviar(string nome, string comando)
        {
            using (var fifo = new FileStream(Path.Combine(Pasta, nome + ".in"), FileMode.Open, FileAccess.Write))
            using (var w = new StreamWriter(fifo))
                w.Write(comando + "\n");
        }

        public static string Log(string nome)
        {
            using (var f = new FileStream(Path.Combine(Pasta, nome + ".log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var r = new StreamReader(f))
                return r.ReadToEnd();
        }

        /// <summary>Espera a condição ficar verdadeira, até o limite; devolve o último valor dela.</summary>
        public static async Task<bool> Esperar(Func<bool> condicao, int limiteMs = 20000)
        {
            var fim = DateTime.Now.AddMilliseconds(limiteMs);
            while (!condicao())
            {
                if (DateTime.Now > fim) return false;
                await Task.Delay(100);
            }
            return true;
        }
    }
}
