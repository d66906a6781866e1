using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;

namespace LanveVio.Services
{
}
