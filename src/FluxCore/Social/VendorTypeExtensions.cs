namespace FluxCore
{
    public static class VendorTypeExtensions
    {
        // Reason ids of the vendor sign-in steps: 1300000, then a digit each for the vendor, the login type, the
        // action and the sub action (e.g. 1311020: Facebook, SWITCH, ChooseGame, LocalSelect).
        private const int VendorLogReasonBase = 1300000;

        public static int GetLogReason(VendorType vendorType, LoginType loginType, EvlevoVendorAction action, EvlevoVendorSubAction subAction)
        {
            return VendorLogReasonBase + (int)vendorType * 10000 + (int)loginType * 1000 + (int)action * 100 + (int)subAction * 10;
        }
    }
}
