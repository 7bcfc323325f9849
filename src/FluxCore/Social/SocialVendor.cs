namespace FluxCore.Social
{
    /// <summary>
    /// A friend's account on a vendor: the vendor and the id the vendor knows the friend by.
    /// </summary>
    public class SocialVendor
    {
        public VendorType Type;
        public string UniqueId;

        public SocialVendor(VendorType type, string uniqueId)
        {
            Type = type;
            UniqueId = uniqueId;
        }
    }
}
