using LanveVio.Models;
using LanveVio.Models.Operadores;
using LanveVio.Models.Operadores.Manager;
using StackExchange.Redis;
using System.Text.Json;

namespace LanveVio.Services
{
}
