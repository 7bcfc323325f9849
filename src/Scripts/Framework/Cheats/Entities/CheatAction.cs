/*
 * Wraps one cheat command: a callback that receives the text typed by the user, plus the
 * validation mode and default text used to prepare a UIInput field for it. ProcessInputField sets
 * up the field first, and DoAction later hands the field's text to the callback.
 */
using System;
using UnityEngine;

public class CheatAction
{
    public CheatAction(Action<string> toDoAction, UIInput.Validation inputValidation, string inputDefaultValue = "")
    {
        ToDoAction = toDoAction;
        InputValidation = inputValidation;
        InputDefaultValue = inputDefaultValue;
    }

    public string InputDefaultValue { get; protected set; }

    public UIInput.Validation InputValidation { get; protected set; }

    public virtual bool IsInputAllowed
    {
        get { return true; }
    }

    public Action<string> ToDoAction { get; protected set; }

    public void DoAction(string value)
    {
        ToDoAction(value);
    }

    /// <summary>
    /// A null field is ignored. Otherwise, depending on IsInputAllowed, the field is either cleared
    /// and disabled or enabled with this action's validation and default text.
    /// </summary>
    public void ProcessInputField(UIInput inputField)
    {
        if (inputField == null)
        {
            return;
        }
        if (!IsInputAllowed)
        {
            inputField.value = string.Empty;
            inputField.enabled = false;
        }
        else
        {
            inputField.enabled = true;
            inputField.validation = InputValidation;
            inputField.value = InputDefaultValue;
        }
    }
}
