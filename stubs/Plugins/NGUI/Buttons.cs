// Replaces NGUI (the Unity UI plug-in): buttons, play-tween triggers, toggles, inputs, progress bars and sliders, keeping and reporting their values.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled
    }

    public GameObject tweenTarget;

    protected State mState = State.Normal;
    protected UIWidget mWidget;
    protected bool mInitDone = false;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null)
        {
            tweenTarget = gameObject;
        }
        mWidget = tweenTarget.GetComponent<UIWidget>();
    }

    protected virtual void Awake()
    {
        if (!mInitDone)
        {
            OnInit();
        }
    }

    protected virtual void Start()
    {
        if (!isEnabled)
        {
            SetState(State.Disabled, true);
        }
    }

    /// <summary>
    /// SetState only records the state in this stub; NGUI's UIButtonColor also tweens the target
    /// widget to the state's colour, and its hover and press handlers change the state, which
    /// nothing here does.
    /// </summary>
    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone)
        {
            OnInit();
        }
        mState = state;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    UISprite mSprite;
    string mNormalSprite;
    bool mColliderEnabled = true;

    // Enabled, and (as NGUI's collider) not switched off through isEnabled.
    public override bool isEnabled
    {
        get { return enabled && mColliderEnabled; }
        set
        {
            if (isEnabled == value)
            {
                return;
            }
            mColliderEnabled = value;
            if (value && !enabled)
            {
                enabled = true;
            }
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public string normalSprite
    {
        get
        {
            if (!mInitDone)
            {
                OnInit();
            }
            return mNormalSprite;
        }
        set
        {
            if (!mInitDone)
            {
                OnInit();
            }
            mNormalSprite = value;
            if (mState == State.Normal)
            {
                SetSprite(value);
            }
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        mSprite = mWidget as UISprite;
        if (mSprite != null)
        {
            mNormalSprite = mSprite.spriteName;
        }
    }

    // Sent by NGUI's event system (here: SendMessage("OnClick")): runs onClick with UIButton.current set.
    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onClick);
            }
            finally
            {
                current = null;
            }
        }
    }

    /// <summary>
    /// Only the Normal state sets a sprite here; NGUI's UIButton also shows its hover, pressed and
    /// disabled sprites.
    /// </summary>
    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        if (mSprite == null)
        {
            return;
        }
        if (state == State.Normal)
        {
            SetSprite(mNormalSprite);
        }
    }

    protected void SetSprite(string sprite)
    {
        if (mSprite != null && !string.IsNullOrEmpty(sprite) && mSprite.spriteName != sprite)
        {
            mSprite.spriteName = sprite;
        }
    }
}

public class UIPlayTween : MonoBehaviour
{
    public static UIPlayTween current;

    public GameObject tweenTarget;
    public int tweenGroup = 0;
    public AnimationOrTween.Trigger trigger = AnimationOrTween.Trigger.OnClick;
    public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
    public bool resetOnPlay = false;
    public bool resetIfDisabled = false;
    public AnimationOrTween.EnableCondition ifDisabledOnPlay = AnimationOrTween.EnableCondition.DoNothing;
    public AnimationOrTween.DisableCondition disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
    public bool includeChildren = false;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    UITweener[] mTweens;
    int mActive = 0;

    void Start()
    {
        if (tweenTarget == null)
        {
            tweenTarget = gameObject;
        }
    }

    void OnEnable()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        if (toggle != null)
        {
            EventDelegate.Add(toggle.onChange, OnToggle);
        }
    }

    void OnDisable()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        if (toggle != null)
        {
            EventDelegate.Remove(toggle.onChange, OnToggle);
        }
    }

    /// <summary>
    /// Only click, double-click and toggle triggers play here; NGUI's UIPlayTween also plays on
    /// hover, press and select.
    /// </summary>
    void OnClick()
    {
        if (enabled && trigger == AnimationOrTween.Trigger.OnClick)
        {
            Play(true);
        }
    }

    void OnDoubleClick()
    {
        if (enabled && trigger == AnimationOrTween.Trigger.OnDoubleClick)
        {
            Play(true);
        }
    }

    void OnToggle()
    {
        if (!enabled || UIToggle.current == null)
        {
            return;
        }
        bool value = UIToggle.current.value;
        if (trigger == AnimationOrTween.Trigger.OnActivate
            || (trigger == AnimationOrTween.Trigger.OnActivateTrue && value)
            || (trigger == AnimationOrTween.Trigger.OnActivateFalse && !value))
        {
            Play(value);
        }
    }

    void Update()
    {
        if (disableWhenFinished == AnimationOrTween.DisableCondition.DoNotDisable || mTweens == null)
        {
            return;
        }
        bool isFinished = true;
        bool properDirection = true;
        foreach (UITweener tw in mTweens)
        {
            if (tw.tweenGroup != tweenGroup)
            {
                continue;
            }
            if (tw.enabled)
            {
                isFinished = false;
                break;
            }
            if ((int)tw.direction != (int)disableWhenFinished)
            {
                properDirection = false;
            }
        }
        if (isFinished)
        {
            if (properDirection)
            {
                NGUITools.SetActive(tweenTarget, false);
            }
            mTweens = null;
        }
    }

    // Plays the target's tweens of the group; onFinished runs once all of them have finished.
    public void Play(bool forward)
    {
        mActive = 0;
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        if (!NGUITools.GetActive(go))
        {
            if (ifDisabledOnPlay != AnimationOrTween.EnableCondition.EnableThenPlay)
            {
                return;
            }
            NGUITools.SetActive(go, true);
        }
        mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        if (mTweens.Length == 0)
        {
            if (disableWhenFinished != AnimationOrTween.DisableCondition.DoNotDisable)
            {
                NGUITools.SetActive(tweenTarget, false);
            }
            return;
        }
        if (playDirection == AnimationOrTween.Direction.Reverse)
        {
            forward = !forward;
        }
        foreach (UITweener tw in mTweens)
        {
            if (tw.tweenGroup != tweenGroup)
            {
                continue;
            }
            ++mActive;
            if (playDirection == AnimationOrTween.Direction.Toggle)
            {
                EventDelegate.Add(tw.onFinished, OnFinished, true);
                tw.Toggle();
            }
            else
            {
                if (resetOnPlay || (resetIfDisabled && !tw.enabled))
                {
                    tw.Play(forward);
                    tw.ResetToBeginning();
                }
                EventDelegate.Add(tw.onFinished, OnFinished, true);
                tw.Play(forward);
            }
        }
    }

    void OnFinished()
    {
        if (--mActive == 0 && current == null)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onFinished);
            }
            finally
            {
                current = null;
            }
        }
    }
}

public class UIToggle : UIWidgetContainer
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group = 0;
    public UIWidget activeSprite;
    public bool invertSpriteState = false;
    public bool startsActive = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted = false;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
            }
            else if (group == 0 || value || optionCanBeNone)
            {
                Set(value, true);
            }
        }
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Start()
    {
        if (mStarted)
        {
            return;
        }
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive, true);
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }

    public void Set(bool state)
    {
        Set(state, true);
    }

    // Changes the state: the other toggles of the group are switched off, and onChange runs with UIToggle.current set.
    public void Set(bool state, bool notify)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            UpdateSprite();
            return;
        }
        if (mIsActive == state)
        {
            return;
        }
        if (group != 0 && state)
        {
            foreach (UIToggle other in list.ToArray())
            {
                if (other != this && other.group == group)
                {
                    other.Set(false);
                }
            }
        }
        mIsActive = state;
        UpdateSprite();
        if (notify && current == null)
        {
            UIToggle before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = before;
            }
        }
    }

    /// <summary>
    /// The alpha changes at once here; NGUI's UIToggle fades activeSprite with a short tween unless
    /// instantTween is set or the toggle is inactive.
    /// </summary>
    void UpdateSprite()
    {
        if (activeSprite != null)
        {
            activeSprite.alpha = invertSpriteState ? (mIsActive ? 0f : 1f) : (mIsActive ? 1f : 0f);
        }
    }
}

/// <summary>
/// Text comes in only through value, Set and the saved PlayerPrefs entry in this stub; NGUI's
/// UIInput also takes typing from the keyboard, with a caret and selection.
/// </summary>
public class UIInput : MonoBehaviour
{
    public enum Validation
    {
        None,
        Integer,
        Float,
        Alphanumeric,
        Username,
        Name,
        Filename
    }

    public static UIInput current;

    public UILabel label;
    public Validation validation = Validation.None;
    public int characterLimit = 0;
    public string savedAs;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    protected string mValue = "";
    bool mLoadSavedValue = true;

    public string value
    {
        get
        {
            LoadSavedValue();
            return mValue;
        }
        set { Set(value, true); }
    }

    void Start()
    {
        LoadSavedValue();
        UpdateLabel();
    }

    void LoadSavedValue()
    {
        if (!mLoadSavedValue)
        {
            return;
        }
        mLoadSavedValue = false;
        if (!string.IsNullOrEmpty(savedAs) && PlayerPrefs.HasKey(savedAs))
        {
            mValue = Validate(PlayerPrefs.GetString(savedAs));
        }
    }

    // Sets the text after validation; onChange runs when it changed.
    public void Set(string text, bool notify)
    {
        LoadSavedValue();
        text = Validate(text);
        if (mValue == text)
        {
            return;
        }
        mValue = text;
        if (!string.IsNullOrEmpty(savedAs))
        {
            PlayerPrefs.SetString(savedAs, mValue);
        }
        UpdateLabel();
        if (notify)
        {
            ExecuteOnChange();
        }
    }

    // What pressing return does: runs onSubmit with UIInput.current set.
    public void Submit()
    {
        if (current != null)
        {
            return;
        }
        current = this;
        try
        {
            EventDelegate.Execute(onSubmit);
        }
        finally
        {
            current = null;
        }
    }

    protected void ExecuteOnChange()
    {
        if (current != null || !EventDelegate.IsValid(onChange))
        {
            return;
        }
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = null;
        }
    }

    void UpdateLabel()
    {
        if (label != null)
        {
            label.text = mValue;
        }
    }

    public string Validate(string val)
    {
        if (string.IsNullOrEmpty(val))
        {
            return "";
        }
        var sb = new StringBuilder(val.Length);
        foreach (char ch in val)
        {
            char c = ch;
            if (validation != Validation.None)
            {
                c = Validate(sb.ToString(), sb.Length, c);
            }
            if (c != 0)
            {
                sb.Append(c);
            }
        }
        if (characterLimit > 0 && sb.Length > characterLimit)
        {
            return sb.ToString(0, characterLimit);
        }
        return sb.ToString();
    }

    // The character as the validation lets it in at this place, or 0 when it is refused.
    protected char Validate(string text, int pos, char ch)
    {
        if (validation == Validation.None || !enabled)
        {
            return ch;
        }
        if (validation == Validation.Integer)
        {
            if (ch >= '0' && ch <= '9')
            {
                return ch;
            }
            if (ch == '-' && pos == 0 && !text.Contains("-"))
            {
                return ch;
            }
        }
        else if (validation == Validation.Float)
        {
            if (ch >= '0' && ch <= '9')
            {
                return ch;
            }
            if (ch == '-' && pos == 0 && !text.Contains("-"))
            {
                return ch;
            }
            if (ch == '.' && !text.Contains("."))
            {
                return ch;
            }
        }
        else if (validation == Validation.Alphanumeric)
        {
            if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9'))
            {
                return ch;
            }
        }
        else if (validation == Validation.Username)
        {
            if (ch >= 'A' && ch <= 'Z')
            {
                return (char)(ch - 'A' + 'a');
            }
            if ((ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9'))
            {
                return ch;
            }
        }
        else if (validation == Validation.Filename)
        {
            if (":/\\<>|^*;\"`\t\n".IndexOf(ch) >= 0)
            {
                return (char)0;
            }
            return ch;
        }
        else if (validation == Validation.Name)
        {
            char lastChar = text.Length > 0 ? text[Mathf.Clamp(pos, 0, text.Length - 1)] : ' ';
            char nextChar = text.Length > 0 ? text[Mathf.Clamp(pos + 1, 0, text.Length - 1)] : '\n';
            if (ch >= 'a' && ch <= 'z')
            {
                return lastChar == ' ' ? (char)(ch - 'a' + 'A') : ch;
            }
            if (ch >= 'A' && ch <= 'Z')
            {
                return lastChar != ' ' && lastChar != '\'' ? (char)(ch - 'A' + 'a') : ch;
            }
            if (ch == '\'')
            {
                if (lastChar != ' ' && lastChar != '\'' && nextChar != '\'' && !text.Contains("'"))
                {
                    return ch;
                }
            }
            else if (ch == ' ')
            {
                if (lastChar != ' ' && lastChar != '\'' && nextChar != ' ' && nextChar != '\'')
                {
                    return ch;
                }
            }
        }
        return (char)0;
    }
}

/// <summary>
/// Unlike NGUI's UIProgressBar, this one has no thumb and no numberOfSteps, so the value is never
/// snapped to steps and no thumb follows it.
/// </summary>
public class UIProgressBar : UIWidgetContainer
{
    public enum FillDirection
    {
        LeftToRight,
        RightToLeft,
        BottomToTop,
        TopToBottom
    }

    public static UIProgressBar current;

    public FillDirection fillDirection = FillDirection.LeftToRight;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    protected UIWidget mBG;
    protected UIWidget mFG;
    protected float mValue = 1f;
    protected bool mStarted = false;

    public UIWidget foregroundWidget
    {
        get { return mFG; }
        set { mFG = value; }
    }

    public UIWidget backgroundWidget
    {
        get { return mBG; }
        set { mBG = value; }
    }

    public float value
    {
        get { return mValue; }
        set { Set(value, true); }
    }

    protected void Start()
    {
        mStarted = true;
        if (current == null)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
        ForceUpdate();
    }

    // Keeps the value within 0..1; once started, a change runs onChange with UIProgressBar.current set.
    protected void Set(float val, bool notify)
    {
        val = Mathf.Clamp01(val);
        if (mValue == val)
        {
            return;
        }
        float before = value;
        mValue = val;
        if (mStarted && before != value)
        {
            if (notify && NGUITools.GetActive(this) && current == null)
            {
                current = this;
                try
                {
                    EventDelegate.Execute(onChange);
                }
                finally
                {
                    current = null;
                }
            }
        }
        ForceUpdate();
    }

    // Shows the value on the foreground: the fill amount of a filled sprite, otherwise the widget's draw region.
    public void ForceUpdate()
    {
        if (mFG == null)
        {
            return;
        }
        float v = value;
        bool horizontal = fillDirection == FillDirection.LeftToRight || fillDirection == FillDirection.RightToLeft;
        bool inverted = fillDirection == FillDirection.RightToLeft || fillDirection == FillDirection.TopToBottom;
        var sprite = mFG as UIBasicSprite;
        // A filled sprite only gets its fill amount here; NGUI's UIProgressBar also sets the
        // sprite's fill direction and inversion from fillDirection.
        if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
        {
            sprite.fillAmount = v;
            return;
        }
        if (horizontal)
        {
            mFG.drawRegion = inverted ? new Vector4(1f - v, 0f, 1f, 1f) : new Vector4(0f, 0f, v, 1f);
        }
        else
        {
            mFG.drawRegion = inverted ? new Vector4(0f, 1f - v, 1f, 1f) : new Vector4(0f, 0f, 1f, v);
        }
        mFG.enabled = v > 0.001f;
    }
}

/// <summary>
/// An empty subclass: dragging the foreground or background and arrow keys change nothing here,
/// unlike NGUI's UISlider, where they set the value.
/// </summary>
public class UISlider : UIProgressBar
{
}
