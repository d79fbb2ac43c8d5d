// Stand-in for NGUI (global namespace, as NGUI's own scripts): the widgets and tweens the game's
// scripts use. Nothing is drawn: widgets keep their values, and a tween only becomes enabled and
// remembers that it played. No registry serves NGUI.
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) => go.SetActive(state);
}

public class UILabel : MonoBehaviour
{
    public string text;
    public Color gradientTop, gradientBottom;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UISprite : MonoBehaviour
{
    public float fillAmount = 1;
}

public class UIToggle : MonoBehaviour
{
    public bool value;
}

public class UITweener : MonoBehaviour
{
    public int tweenGroup;
    public float delay;
    public int timesPlayed { get; private set; }

    public void ResetToBeginning() { }

    public void PlayForward()
    {
        enabled = true;
        timesPlayed++;
    }
}

public class TweenAlpha : UITweener { }
public class TweenScale : UITweener { }
public class TweenColor : UITweener { }
public class TweenPosition : UITweener { }

public class UIPlayTween : MonoBehaviour
{
    public void Play(bool forward) { }
}
