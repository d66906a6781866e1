namespace LanveVio.Models
{
    /// <summary>
    /// Three values sent together as the params of a worker command.
    /// </summary>
    public class Trinca<T1, T2, T3>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }

        public Trinca(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }
    }
}
