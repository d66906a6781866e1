/*
 * Declares an empty internal MotorComum class with no members.
 */
using System.Management;

namespace LanveVio.Models
{
    internal class MotorComum
    {

    }
}
