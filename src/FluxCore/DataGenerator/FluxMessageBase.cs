namespace FluxCore.DataGenerator
{
    /// <summary>
    /// What a message says.
    /// </summary>
    public class FluxMessageBase
    {
        public string MessageContext;
    }
}
