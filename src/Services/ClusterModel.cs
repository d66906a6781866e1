/*
 * Plain data holder pairing a cluster id with a Y range and depth.
 */
namespace LanveVio.Services
{
    public class ClusterModel
    {
        public int clusterId { get; set; }
        public int minY { get; set; }
        public int maxY { get; set; }

        public double depth { get; set; }
    }
}
