/// <summary>
/// Seven vendor sub-actions; None is 0, the default, and declaration order fixes each underlying
/// value.
/// </summary>
public enum EvlevoVendorSubAction {
  None,
  Show,
  LocalSelect,
  CancelSelect,
  RemoteSelect,
  RemoteRestartStart,
  RemoteRestartComplete
}
