using LanveVio.Models;
using LanveVio.Models.Operadores;
using StackExchange.Redis;

namespace LanveVio.Services
{
}
