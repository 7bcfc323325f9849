namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player data document "Needs": one field per need, named as the need (-1: not set yet, the need keeps its value from the XML).
    /// </summary>
    public class FluxNeedsData
    {
        public int Hunger = -1;
        public int Fun = -1;
        public int Rest = -1;
        public int Hygiene = -1;
        public int Social = -1;
    }
}
