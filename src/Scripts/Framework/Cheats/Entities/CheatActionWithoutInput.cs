/*
 * A cheat action whose IsInputAllowed is false, so ProcessInputField clears and disables the input
 * field.
 */
using System;

public class CheatActionWithoutInput : CheatAction
{
    public CheatActionWithoutInput(Action<string> toDoAction) : base(toDoAction, UIInput.Validation.None, string.Empty)
    {
    }

    public override bool IsInputAllowed
    {
        get { return false; }
    }
}
