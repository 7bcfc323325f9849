/// <summary>
/// The reason codes of the house's floor plan (the 43xxxxx codes of the house screen): shown, hidden, and its edit
/// view opened or closed.
/// </summary>
public enum LogActions
{
    HouseFloorplanShow = 4300000,
    HouseFloorplanEditViewEdit = 4302010,
    HouseFloorplanEditViewOrder = 4302020,
    HouseFloorplanHide = 4309000
}
