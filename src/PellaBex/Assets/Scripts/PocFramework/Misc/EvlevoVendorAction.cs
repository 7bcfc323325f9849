/// <summary>
/// Two vendor actions; None has value 0 and is the default.
/// </summary>
public enum EvlevoVendorAction {
  None,
  ChooseGame
}
