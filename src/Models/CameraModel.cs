/*
 * Declares an empty internal class with no members.
 */
using System.Drawing.Imaging;

namespace LanveVio.Models
{
    internal class CameraModel
    {
    }
}
