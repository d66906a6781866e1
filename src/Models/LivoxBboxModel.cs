namespace LanveVio.Models
{
    /// <summary>
    /// Axis-aligned obstacle box from the Livox lidar, in metres: centre (cx ahead, cy to the
    /// left, cz up) and size (d along X, w along Y, h along Z).
    /// </summary>
    public class LivoxBboxModel
    {
        public double cx { get; set; }
        public double cy { get; set; }
        public double cz { get; set; }
        public double w { get; set; }
        public double d { get; set; }
        public double h { get; set; }
        public double dist_xy_m { get; set; }
        public double frente_m { get; set; }
        public int voxels { get; set; }
        public double t_ms { get; set; }
    }

    /// <summary>
    /// One lidar analysis: the obstacle boxes found in a scan.
    /// </summary>
    public class LivoxModel
    {
        public System.Collections.Generic.List<LivoxBboxModel> bboxes { get; set; } = new System.Collections.Generic.List<LivoxBboxModel>();
    }
}
