/*
 * Common popup data: source tags, an optional focus target and a darkening switch.
 */
using System;

public class PopUpDataBase
{
    
    public object SourceType;
    public string Source = string.Empty;
    public object ToFocusObject;
    public Type ToFocusComponentType;
    public bool DarkenPopUpBackground = true;
}
