using UnityEngine;

/// <summary>
/// Base of every screen: showing and hiding, and the tweened transitions run by the master's
/// animator.
/// </summary>
public class UIViewController : MonoBehaviour
{
    public enum TweenTypes
    {
        alphaIN, alphaOUT, bottomIN, bottomOUT, leftIN, leftOUT, rightOUT, topOUT, zoomOUT
    }

    public UIMaster master;

    [HideInInspector]
    public bool loadedFromMemory;

    private CanvasGroup _canvasGroup;
    public CanvasGroup canvasGroup
    {
        get
        {
            if (_canvasGroup == null)
                _canvasGroup = GetComponent<CanvasGroup>();
            return _canvasGroup;
        }
        set { _canvasGroup = value; }
    }

    public RectTransform rectTransform
    {
        get { return GetComponent<RectTransform>(); }
    }

    public virtual void Start()
    {
        if (master == null)
        {
            master = FindObjectOfType<UIMaster>();
        }
    }

    /// <summary>
    /// Also makes the screen visible and clickable again after an alpha hide left it at zero.
    /// </summary>
    public virtual void Show()
    {
        gameObject.SetActive(true);
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades the screen in through AnimatedShow, so a screen's own AnimatedShow override runs.
    /// </summary>
    public virtual void AlphaAnimationShow()
    {
        AnimatedShow(TweenTypes.alphaIN);
    }

    /// <summary>
    /// The fade deactivates the object when it ends; Hide is not called, since some Hide overrides
    /// come back here through ScreenDestroy.
    /// </summary>
    public virtual void AlphaAnimationHide()
    {
        UIMasterGamePlay.instance.viewControllersCurrentlyOn.Remove(name);
        Tween(Vector2.zero, UITween.TweenType.alpha, 1f, this, false);
    }

    /// <summary>
    /// Registers the screen as open and current; pop-ups' overrides leave the current screen as it
    /// is.
    /// </summary>
    public virtual void AnimatedShow(TweenTypes tweenType, float speed = 1f)
    {
        UIMasterGamePlay.instance.viewControllersCurrentlyOn.Add(name);
        UIMasterGamePlay.instance.uICurrentlyOn = gameObject;
        Animate(tweenType, speed);
        Show();
    }

    public void AnimatedHide(TweenTypes tweenType, float speed)
    {
        UIMasterGamePlay.instance.viewControllersCurrentlyOn.Remove(name);
        Animate(tweenType, speed);
    }

    /// <summary>
    /// Side types slide between the rest position (0 on the moving axis) and one own width or
    /// height off that side. With hideAtEnd an OUT type hides the screen when it ends; alpha types
    /// always act on this screen, since the alpha tween reads its canvas group.
    /// </summary>
    public void Animate(TweenTypes tweenType, float speed, bool hideAtEnd = true)
    {
        bool fadeIn = tweenType.ToString().EndsWith("IN");
        UIViewController owner = hideAtEnd && !fadeIn ? this : null;
        RectTransform rect = rectTransform;
        Vector2 position = rect.anchoredPosition;
        Vector2 side;

        switch (tweenType)
        {
            case TweenTypes.alphaIN:
            case TweenTypes.alphaOUT:
                Tween(Vector2.zero, UITween.TweenType.alpha, speed, this, fadeIn);
                return;
            case TweenTypes.zoomOUT:
                Tween(Vector2.zero, UITween.TweenType.zoom, speed, owner, false);
                return;
            case TweenTypes.bottomIN:
            case TweenTypes.bottomOUT:
                side = new Vector2(0, -rect.rect.height);
                break;
            case TweenTypes.topOUT:
                side = new Vector2(0, rect.rect.height);
                break;
            case TweenTypes.leftIN:
            case TweenTypes.leftOUT:
                side = new Vector2(-rect.rect.width, 0);
                break;
            default:
                side = new Vector2(rect.rect.width, 0);
                break;
        }

        Vector2 rest = tweenType >= TweenTypes.leftIN && tweenType <= TweenTypes.rightOUT ? new Vector2(0, position.y) : new Vector2(position.x, 0);
        if (fadeIn)
        {
            rect.anchoredPosition = rest + side;
            Tween(rest, UITween.TweenType.position, speed, owner, true);
        }
        else
        {
            Tween(rest + side, UITween.TweenType.position, speed, owner, false);
        }
    }

    /// <summary>
    /// A new tween replaces any still running on this screen, so a late fade-out cannot hide a
    /// screen that was shown again.
    /// </summary>
    void Tween(Vector2 target, UITween.TweenType type, float speed, UIViewController owner, bool fadeIn)
    {
        RectTransform rect = rectTransform;
        master.animator.tweens.RemoveAll(t => t.tweenedObject == rect);
        master.animator.AddTween(rect, target, type, speed, owner, fadeIn);
    }

    public virtual void ScreenDestroy()
    {
        UIMasterGamePlay.instance.ScreenDestroy(this);
    }

    public virtual void BackToReef()
    {
        if (loadedFromMemory)
        {
            ScreenDestroy();
        }
        else
        {
            AlphaAnimationHide();
            UIGamePlayViewController.instance.BackToGameplay();
        }
    }

    public virtual void MenuButton()
    {
        if (loadedFromMemory)
            UIMasterGamePlay.instance.ScreenDestroy(this, false);
        else
            AlphaAnimationHide();

        UIMenuViewController.instance.AlphaAnimationShow();
    }

    public void BringToFront()
    {
        transform.SetAsLastSibling();
    }
}
