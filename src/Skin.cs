/*
 * One selectable cosmetic in the skins grid, for a ball, wing or hoop, with its lock state shown
 * through child images. The state is saved in PlayerPrefs under a key built from the first
 * element's sprite name and restored in OnLoadProgression. Every change made through SetState both
 * saves and redraws. A static map holds the selected skin for each type, so selecting one demotes
 * the previous holder to Unlocked. Static counters walk all registered skins so that unlock rules
 * can react to how many have been earned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(Image),typeof(Button))]
public class Skin : Multiton<Skin>, IPointerDownHandler, IPointerUpHandler, Kernel.ILoadProgression, Kernel.IBackToMenu
{
    /// <summary>
    /// Order matters: code compares states, treating anything below New as not yet earned and
    /// anything above Locked as earned.
    /// </summary>
    public enum State { Hidden, Locked, New, Unlocked, Selected };
    public enum SkinType { Ball, Wing, Hoop };
    public enum FireMode { BlackHighlight, ColorsHighlight, BlackAndWhiteHighlight, BlueHighlight };

    /// <summary>
    /// Shared by every instance, with at most one entry per SkinType.
    /// </summary>
    private static Dictionary<SkinType,Skin> selected = new Dictionary<SkinType, Skin>();

    private State currentState;
    private Button button;
    private Image background, check, newIcon, questionMark;
    private Image[] skinElements, otherElements;

    [SerializeField] private string description, unlockHint;
    [SerializeField] private State defaultState;
    [SerializeField] private int coinsCost;
    private float pressTime;

    [SerializeField] private SkinType skinType;
    [SerializeField] private FireMode fireShaderMode;

    public new static Skin GetSelected(SkinType type)
    {
        if (selected.ContainsKey(type))
            return selected[type];

        return null;
    }

    /// <summary>
    /// Used as the lookup name and inside the PlayerPrefs key, so renaming the sprite loses the
    /// saved state.
    /// </summary>
    public override string Name { get { return skinElements[0].sprite.name; } }

    public void OnBackToMenu()
    {
        // Skins still Hidden or Locked are registered again unless SkinUnlocks held a pending
        // unlock for them, which IsUncaught applies on the spot.
        if (currentState < State.New && !Singleton<SkinUnlocks>.i.IsUncaught(this))
            Register();
    }

	void Awake ()
    {
        // Set to an empty array when unassigned, so the colour loops in OnStateChanged do nothing.
        if (otherElements == null) otherElements = new Image[0];

        // Relies on a fixed child order. Ball and wing skins have one art image at index 0, then
        // the check, new icon and question mark. Hoop skins have three art images at 0–2 and the
        // same three markers at 3–5.
        switch (skinType)
        {
            case SkinType.Ball:
                skinElements = new Image[] { transform.GetChild(0).GetComponent<Image>() };
                check = transform.GetChild(1).GetComponent<Image>();
                newIcon = transform.GetChild(2).GetComponent<Image>();
                questionMark = transform.GetChild(3).GetComponent<Image>();
                break;

            case SkinType.Wing:
                skinElements = new Image[] { transform.GetChild(0).GetComponent<Image>() };
                check = transform.GetChild(1).GetComponent<Image>();
                newIcon = transform.GetChild(2).GetComponent<Image>();
                questionMark = transform.GetChild(3).GetComponent<Image>();
                break;

            case SkinType.Hoop:
                skinElements = new Image[] { transform.GetChild(0).GetComponent<Image>(), transform.GetChild(1).GetComponent<Image>(), transform.GetChild(2).GetComponent<Image>() };
                check = transform.GetChild(3).GetComponent<Image>();
                newIcon = transform.GetChild(4).GetComponent<Image>();
                questionMark = transform.GetChild(5).GetComponent<Image>();
                break;
        }
            
        button = GetComponent<Button>();
        background = GetComponent<Image>();
        
        button.onClick.AddListener(Select);
        Register();
	}

    public void OnLoadProgression()
    {
        // -1 marks a skin with no saved state; such a skin takes defaultState and saves it, while
        // a saved state is only redrawn, not rewritten.
        int state = PlayerPrefs.GetInt(string.Format("{0} state", Name), -1);
        if(state==-1)
        {
            Singleton<CustomAnalytics>.i.SendSkinNotUnlocked(Name);
            SetState(defaultState);
        }
        else
        {
            // A saved Selected state passes through OnSelected, which restores the static
            // selection and the displayed sprite.
            OnStateChanged((State)state);
        }
    }

    private void SetState(State state)
    {
        PlayerPrefs.SetInt(string.Format("{0} state", Name), (int)state);
        OnStateChanged(state);
    }

    public State GetState()
    {
        return currentState;
    }

    private void OnStateChanged(State newState)
    {
        currentState = newState;

        switch (newState)
        {
            case State.Hidden:
                background.color = Color.grey;
                newIcon.enabled= false;
                check.enabled = false;
                questionMark.enabled = true;

                foreach (Image e in skinElements)
                    e.enabled = false;

                foreach (Image e in otherElements)
                    e.color = Color.black;
                break;

            case State.Locked:
                background.color = Color.grey;
                newIcon.enabled = false;
                check.enabled = false;
                questionMark.enabled = false;

                foreach (Image e in skinElements)
                {
                    e.enabled = true;
                    // Greys the art but keeps each image's own alpha.
                    e.color = new Color(0.5f,0.5f,0.5f,e.color.a);
                }

                foreach (Image e in otherElements)
                    e.color = Color.grey;
                break;

            case State.Unlocked:
                background.color = Color.white;
                newIcon.enabled = false;
                check.enabled = false;
                questionMark.enabled = false;

                foreach (Image e in skinElements)
                {
                    e.enabled = true;
                    e.color = new Color(1,1,1, e.color.a);
                }

                foreach (Image e in otherElements)
                    e.color = Color.white;
                break;

            case State.New:
                background.color = Color.white;
                newIcon.enabled = true;
                check.enabled = false;
                questionMark.enabled = false;

                foreach (Image e in skinElements)
                {
                    e.enabled = true;
                    e.color = new Color(1, 1, 1, e.color.a);
                }

                foreach (Image e in otherElements)
                    e.color = Color.white;
                break;

            case State.Selected:
                background.color = Color.white;
                newIcon.enabled = false;
                check.enabled = true;
                questionMark.enabled = false;

                foreach (Image e in skinElements)
                {
                    e.enabled = true;
                    e.color = new Color(1, 1, 1, e.color.a);
                }

                foreach (Image e in otherElements)
                    e.color = Color.white;

                // Only the Selected case updates the shared selection and the sprite shown in
                // game.
                OnSelected();
                break;

            default:

                break;
        }
    }

    public void Select()
    {
        // Unearned skins open the how-to-unlock page instead of being selected.
        if (currentState < State.New)
            Singleton<SkinHowToUnlockPage>.i.SetSkinHowToUnlock(this);
        else
            SetState(State.Selected);
    }

    private void OnSelected()
    {
        // Selecting the current holder again changes nothing here. A different holder is replaced
        // after being set back to Unlocked, which also saves that state.
        if (selected.ContainsKey(skinType))
        {
            if (selected[skinType] != this)
            {
                // The holder is gone when a scene loaded after this one was selected.
                if (selected[skinType] != null)
                    selected[skinType].SetState(State.Unlocked);
                selected[skinType] = this;
            }
        }
        else
            selected.Add(skinType, this);

        SkinSprite.SetSkin(this);
    }

    public void Unlock(bool alreadyHad)
    {
        // Skins that are already earned are left alone, so repeated unlock calls for the same skin
        // have no effect.
        if (currentState > State.Locked)
            return;

        Singleton<CustomAnalytics>.i.SendSkinUnlocked(Name);

        // alreadyHad restores an earlier unlock silently as Unlocked. A fresh unlock shows the
        // unlocked page and marks the skin New until Seen is called.
        if (alreadyHad)
            SetState(State.Unlocked);
        else
        {
            Singleton<SkinUnlockedPage>.i.SetSkinUnlocked(skinType, skinElements, description);
            SetState(State.New);
        }
    }

    public void Seen()
    {
        if (currentState != State.New)
            return;

        SetState(State.Unlocked);
    }

    public static int GetUnlockedSkinAmount()
    {
        int count = 0;
        foreach (Skin skin in Multiton<Skin>.Enumerate())
        {
            if (skin.currentState > State.Locked)
                count++;
        }
        return count;
    }

    public static int GetUnlockedMysterySkinAmount()
    {
        int count = 0;
        foreach (Skin skin in Multiton<Skin>.Enumerate())
        {
            // Mystery skins are those that start Hidden; a skin that started Locked never counts
            // here.
            if (skin.currentState > State.Locked && skin.defaultState == State.Hidden)
                count++;
        }
        return count;
    }

    public void OnPointerDown(PointerEventData data)
    {
        pressTime = Time.time;
    }

    public void OnPointerUp(PointerEventData data)
    {
        pressTime = -1;
    }

    void Update()
    {
        // A press held for over half a second on an earned skin reopens its unlocked page once.
        // pressTime is reset so the page does not reopen every frame, and a release before then
        // sets it to -1.
        if (currentState > State.Locked&&pressTime>0 && Time.time - pressTime > 0.5f)
        {
            pressTime = -1;
            Singleton<SkinUnlockedPage>.i.SetSkinUnlocked(skinType, skinElements, description);
        }
    }

    public SkinType GetSkinType()
    {
        return skinType;
    }

    public Image[] GetElements()
    {
        return skinElements;
    }

    public int GetFireMode()
    {
        return (int)fireShaderMode;
    }

    public State GetDefaultState()
    {
        return defaultState;
    }

    public int GetCoinsCost()
    {
        return coinsCost;
    }

    public string GetDescription()
    {
        return description;
    }
}
