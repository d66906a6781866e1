/*
 * Declares an empty internal model class with no members or behavior.
 */
namespace LanveVio.Models
{
    internal class VersionamentoModel
    {
    }
}
