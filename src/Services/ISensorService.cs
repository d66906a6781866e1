using LanveVio.Models;
using LanveVio.Models.Enums;
using LanveVio.Models.Modules;

namespace LanveVio.Services
{
}
