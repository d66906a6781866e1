/*
 * Shapes detection messages as a list of frames. Each frame has a timestamp, device data, frame
 * extents and an array of detected objects, each with an id, description, box, size and
 * confidence.
 */
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models
{
    public class CameraCoordenadasModel
    {
        public List<CameraCoordenadasFrameModel> frames { get; set; }
    }
    public class CameraCoordenadasFrameModel
    {
        public double timestamp { get; set; }
        public OAKCameraModel device_data { get; set; } = new OAKCameraModel();
        public double x_max { get; set; }
        public double y_max { get; set; }
        /// <summary>
        /// Defaults to an empty array, so Clone's ToArray works even when objetos was never
        /// assigned.
        /// </summary>
        public CameraCoordenadasObjetoModel[] objetos { get; set; } = new List<CameraCoordenadasObjetoModel>().ToArray();

        /// <summary>
        /// Copies objetos into a new array, but the objects in it are shared, so editing an object
        /// through the clone also changes the source. device_data becomes the result of its own
        /// Clone, or null when it is null.
        /// </summary>
        public CameraCoordenadasFrameModel Clone()
        {
            return new CameraCoordenadasFrameModel
            {
                timestamp = this.timestamp,
                x_max = this.x_max,
                y_max = this.y_max,
                objetos = this.objetos.ToArray(),
                device_data = this.device_data?.Clone(),
            };
        }
    }

    public class CameraCoordenadasObjetoModel
    {
        public int id { get; set; }
        public string descricao { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int altura { get; set; }
        public int largura { get; set; }
        public double confianca { get; set; }
    }
}
