/*
 * Runs a horizontal carousel of ball skins. Unlocked skins come first, in their saved order,
 * followed by placeholder cubes for locked ones. The player drags through it, selects an unlocked
 * skin, or spends coins to unlock a random locked one. Unlock flags, order, coins and the chosen
 * skin are kept in PlayerPrefs, and Initialize rebuilds both lists from them. Update animates only
 * after ShowList sets listIsVisible. An unlock runs UnlockBall, then a three-second gift
 * animation, then UnlockedBall, which rebuilds and reshows the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SkinsList : MonoBehaviour
{
    public Transform[] skins;
    /// <summary>
    /// Placeholder objects for the slots after the unlocked skins, one per locked skin as far as
    /// this array allows.
    /// </summary>
    public Transform[] cubes;

    /// <summary>
    /// When set, Initialize also calls ChangeBall to activate the saved skin among the skin
    /// objects.
    /// </summary>
    public bool startChangeBall;

    public GameObject selectButton;
    public GameObject selectedButton;
    public GameObject unlockButton;

    public GameObject backButton;

    public ParticleEmitter particles;

    public PlayTweenGroup getCoinsWindow;

    public UILabel skinPriceLabel;
    public UILabel coinsLabel;
    public UILabel numberOfSkinsLabel;

    public SkinsMenuTutorial tutorial;

    /// <summary>
    /// The carousel contents are the unlocked skins sorted by saved order, then cube placeholders
    /// with ID -1. An entry's index is its slot.
    /// </summary>
    private List<DefaultSkinValues> listOfSkinsToShow;

    /// <summary>
    /// Skins whose unlock flag isn't 1. UnlockedBall draws its random reward from this list.
    /// </summary>
    private List<DefaultSkinValues> lockedSkins;

    private bool listIsVisible;
    private int currentSkin;
    /// <summary>
    /// Fractional carousel position, driven by dragging. currentSkin is its integer part.
    /// </summary>
    private float skinRoll;
    private float lastMouseX;

    private int numberOfUnlokedSkins;

    private bool openingGift;

    /// <summary>
    /// Extra spin rate, in degrees per second, for the centered entry during the gift animation.
    /// UpdateList raises it by 200 for each second that passes.
    /// </summary>
    private float openGiftProgress;

    /// <summary>
    /// Snapshot of an entry's transform at build time, so Reset and ShowList can restore it,
    /// together with its skin ID (-1 for a cube) and saved order.
    /// </summary>
    public struct DefaultSkinValues
    {
        public Quaternion defaultRotation;
        public Vector3 defaultScale;
        public Vector3 defaultPosition;
        public int ID;
        public int order;

        public Transform skin;
    }

    public UnityEvent OnChangeBall;

    void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        skinRoll = 0;
		listOfSkinsToShow = new List<DefaultSkinValues> ();
        lockedSkins = new List<DefaultSkinValues>();

        // Skin 0 is marked unlocked with order 0 on every build, so at least that skin appears as
        // unlocked.
        PlayerPrefs.SetInt("SkinUnloked" + 0, 1);
        PlayerPrefs.SetInt("SkinOrder" + 0, 0);
        numberOfUnlokedSkins = 0;

        for (int i = 0; i < skins.Length; i++)
        {
            DefaultSkinValues skin = new DefaultSkinValues();
            skin.defaultRotation = skins[i].localRotation;
            skin.defaultScale = skins[i].localScale;
            skin.defaultPosition = skins[i].localPosition;
            skin.ID = i;
            skin.skin = skins[i];

            // Unlocked skins take their stored order. Locked ones get -1 and are kept aside
            // instead of shown.
            if (PlayerPrefs.GetInt("SkinUnloked" + i, 0) == 1)
            {
                skin.order = PlayerPrefs.GetInt("SkinOrder" + i, 0);
                listOfSkinsToShow.Add(skin);
                numberOfUnlokedSkins++;
            }
            else
            {
                skin.order = -1;
                lockedSkins.Add(skin);
            }
        }

        // Sorting by order puts each skin back into the slot where it was unlocked. For example,
        // skins with orders 0, 2 and 1 show in the order 0, 1, 2.
        listOfSkinsToShow.Sort(delegate(DefaultSkinValues x, DefaultSkinValues y)
        {
            return x.order.CompareTo(y.order);
        });

        // Adds one cube per locked skin, capped by the number of cube objects. For example, 4
        // locked skins and 3 cubes add 3 cubes.
        for (int i = 0, c = Mathf.Clamp(lockedSkins.Count,0, cubes.Length); i < c; i++)
        {
            DefaultSkinValues skin = new DefaultSkinValues();
            skin.defaultRotation = cubes[i].localRotation;
            skin.defaultScale = cubes[i].localScale;
            skin.defaultPosition = cubes[i].localPosition;
            skin.ID = -1;
            skin.skin = cubes[i];

            listOfSkinsToShow.Add(skin);
        }

        if (startChangeBall)
        {
            ChangeBall();
        }
    }

    /// <summary>
    /// Reads the flags directly from PlayerPrefs, so the result reflects unlocks even before the
    /// lists are rebuilt.
    /// </summary>
    public bool CheckIfAllSkinsAreUnlocked()
    {
        for (int i = 0; i < skins.Length; i++)
        {
            if (PlayerPrefs.GetInt("SkinUnloked" + i, 0) != 1)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the horizontal pointer movement in pixels since the last frame while the primary
    /// button is held. On the press frame lastMouseX is reset first, so that frame yields 0 instead
    /// of a jump from a stale position.
    /// </summary>
    private float DeltaMouse()
    {
        float delta = 0;

        if (Input.GetMouseButtonDown(0))
        {
            lastMouseX = Input.mousePosition.x;
        }        

        if (Input.GetMouseButton(0))
        {
            delta = Input.mousePosition.x - lastMouseX;
        }
        lastMouseX = Input.mousePosition.x;

        return delta;
    }

    /// <summary>
    /// Enables only the skin object whose index matches the saved "Skin" value and disables all the
    /// others.
    /// </summary>
    public void ChangeBall() 
	{
		for (int i = 0; i < skins.Length; i++) 
		{
            if (i == PlayerPrefs.GetInt("Skin", 0))
            {
                skins[i].gameObject.SetActive(true);
            }
            else
            {
                skins[i].gameObject.SetActive(false);
            }
		}
	}

    void Update()
    {
        if (listIsVisible)
        {
            if (!openingGift)
            {
                // Dragging across a full screen width moves ten slots. Dragging right lowers the
                // roll, toward earlier entries.
                skinRoll -= DeltaMouse() / Screen.width * 10;
                // The first clamp limits travel to the unlocked skins plus the first cube slot,
                // and the second keeps the roll inside the list. For example, 3 unlocked skins and
                // 5 cubes give 8 entries, and the roll stays within 0..3, where slot 3 is the
                // first cube.
                skinRoll = Mathf.Clamp(skinRoll, 0, numberOfUnlokedSkins);
                skinRoll = Mathf.Clamp(skinRoll, 0, listOfSkinsToShow.Count - 1);
                // Truncation picks the slot, so a roll of 2.9 still selects slot 2.
                currentSkin = (int)skinRoll;
            }

            UpdateList(Time.deltaTime);
        }
    }

    /// <summary>
    /// Uses the ID of the centered entry, which is -1 when that entry is a cube.
    /// </summary>
    public void SelectBall() 
	{
        SelectBallWithID(listOfSkinsToShow[currentSkin].ID);
	}

    private void SelectBallWithID(int id)
    {
        // Analytics receives the previous and the new skin ID before the save overwrites the
        // previous one.
        PluginsManager.instance.AnalyticsEventSkinChange(PlayerPrefs.GetInt("Skin", 0), id);
        PluginsManager.instance.AnalyticsCurrentSkin(id);

        PlayerPrefs.SetInt("Skin", id);
        OnChangeBall.Invoke();
    }

	public void UnlockBall() 
	{
        int modifiedPrice = 0;

        // The price is 5 coins while CLOSE_TUTORIAL is 0, and SKINS_PRICE (default 200) after
        // that. ShowList writes the same rule to the price label.
        if (PlayerPrefs.GetInt("CLOSE_TUTORIAL", 0) == 0)
        {
            modifiedPrice = 5;
        }
        else
        {
            modifiedPrice = PlayerPrefs.GetInt("SKINS_PRICE", 200);
        }

        if (PlayerPrefs.GetInt("Coins", 0) >= modifiedPrice)
        {
			int coins = PlayerPrefs.GetInt("Coins", 0);
            
            coins -= modifiedPrice;
            
			PlayerPrefs.SetInt("Coins", coins);
			coinsLabel.text = "" +  PlayerPrefs.GetInt("Coins", 0);

            // Coins are deducted at once, but the skin is granted three seconds later by
            // UnlockedBall. Meanwhile openingGift freezes dragging, hides the buttons and drives
            // the gift animation in UpdateList.
            openGiftProgress = 0;
            openingGift = true;
            Invoke("UnlockedBall", 3);
            AudioManager.PLAY(null, "Spin", 0.2f).pitch = 0.6f;
        }
        else
        {
            // With too few coins the carousel is hidden and the get-coins window tween plays
            // instead.
            HideList();
            getCoinsWindow.PlayTweenGroup0();
        }
    }

    private void UnlockedBall()
    {
        tutorial.ShowBackBotton();

        AudioManager.PLAY(null, "Gift", 0.2f);

        particles.Emit();
        // Random.Range with int arguments excludes its upper bound, so the index covers exactly
        // the locked list.
        int id = lockedSkins[UnityEngine.Random.Range(0, lockedSkins.Count)].ID;
        PlayerPrefs.SetInt("SkinUnloked" + id, 1);
        // Storing currentSkin, the cube's slot, as the order makes the new skin sort into that
        // slot when the list is rebuilt.
        PlayerPrefs.SetInt("SkinOrder" + id, currentSkin);

        SelectBallWithID(id);

        // Reset restores and hides the old entries, then rebuilds both lists from PlayerPrefs.
        // ShowList(true) then centers the roll on the newly selected skin.
        Reset();
        ShowList(true);

        openingGift = false;
    }

    /// <summary>
    /// Hides all four buttons and leaves them hidden during the gift. Otherwise it shows Back plus
    /// one of: Selected (the centered entry is the saved skin), Select (an unlocked skin) or Unlock
    /// (a cube).
    /// </summary>
    private void SelectButton()
    {
        NGUITools.SetActive(unlockButton, false);
        NGUITools.SetActive(selectButton, false);
        NGUITools.SetActive(selectedButton, false);
        NGUITools.SetActive(backButton, false);

        if (!openingGift)
        {
            NGUITools.SetActive(backButton, true);

            if (listOfSkinsToShow[currentSkin].ID == PlayerPrefs.GetInt("Skin", 0))
            {
                NGUITools.SetActive(selectedButton, true);
            }
            else
            {
                if (listOfSkinsToShow[currentSkin].ID >= 0)
                {
                    NGUITools.SetActive(selectButton, true);
                }
                else
                {
                    NGUITools.SetActive(unlockButton, true);
                }
            }
        }
    }

    private void UpdateList(float p_deltaTime)
    {
        if (currentSkin == 1)
        {
            tutorial.HideArrow();
        }

        SelectButton();

        // Entries before the centered one are pushed left by 1.2. When the loop reaches the
        // centered entry, offset is reassigned, so later entries are pushed right by 1.2, or by 2
        // during the gift, leaving a gap around the centered entry.
        float offset = -1.2f;

        if (openingGift)
        {
            offset = -2;
        }

        numberOfSkinsLabel.text = (currentSkin + 1) + "/" + skins.Length;

        for (int i = 0; i < listOfSkinsToShow.Count; i++)
        {
            // Every entry spins about its own vertical axis at 90 degrees per second.
            listOfSkinsToShow[i].skin.RotateAround(listOfSkinsToShow[i].skin.position, Vector3.up, p_deltaTime * 90);

            Vector3 goal;

            if (i == currentSkin)
            {
                if (openingGift)
                {
                    offset = 2;
                    // During the gift the centered entry grows toward three times its default
                    // scale. It also spins faster and faster as openGiftProgress increases.
                    listOfSkinsToShow[i].skin.localScale = Vector3.Lerp(listOfSkinsToShow[i].skin.localScale, listOfSkinsToShow[i].defaultScale * 3, p_deltaTime * 5);

                    listOfSkinsToShow[i].skin.RotateAround(listOfSkinsToShow[i].skin.position, Vector3.up, p_deltaTime * openGiftProgress);

                    openGiftProgress += (Time.deltaTime * 200);

                    goal = Vector3.right * 2.2f * i - Vector3.right * 2.2f * currentSkin;
                }
                else
                {
                    offset = 1.2f;
                    listOfSkinsToShow[i].skin.localScale = Vector3.Lerp(listOfSkinsToShow[i].skin.localScale, listOfSkinsToShow[i].defaultScale * 2, p_deltaTime * 5);

                    goal = Vector3.right * 2.2f * i - Vector3.right * 2.2f * currentSkin;
                }
            }
            else
            {
                listOfSkinsToShow[i].skin.localScale = Vector3.Lerp(listOfSkinsToShow[i].skin.localScale, listOfSkinsToShow[i].defaultScale, p_deltaTime * 5);

                // Slots are 2.2 apart, with the centered slot at zero. For example, with
                // currentSkin 2, entry 0 aims at -4.4 - 1.2 = -5.6 and entry 3 at 2.2 + 1.2 = 3.4.
                goal = Vector3.right * 2.2f * i - Vector3.right * 2.2f * currentSkin + Vector3.right * offset;
            }

            // A Lerp factor of deltaTime * 5 closes a share of the remaining gap each frame, which
            // eases the slide. The lerped value is added on top of defaultPosition.
            listOfSkinsToShow[i].skin.localPosition = listOfSkinsToShow[i].defaultPosition + Vector3.Lerp(listOfSkinsToShow[i].skin.localPosition, goal, p_deltaTime * 5);
        }
    }

    /// <summary>
    /// Returns each entry to its stored transform and deactivates it before Initialize rebuilds the
    /// lists, because the rebuilt list can hold different objects.
    /// </summary>
    private void Reset()
    {
        for (int i = 0; i < listOfSkinsToShow.Count; i++)
        {
            listOfSkinsToShow[i].skin.gameObject.SetActive(false);

            listOfSkinsToShow[i].skin.localRotation = listOfSkinsToShow[i].defaultRotation;
            listOfSkinsToShow[i].skin.localPosition = listOfSkinsToShow[i].defaultPosition;
            listOfSkinsToShow[i].skin.localScale = listOfSkinsToShow[i].defaultScale;
        }

        Initialize();
    }

    public void ShowListAndResetSelected()
    {
        ShowList(true);
    }

    public void ShowListDontResetSelected()
    {
        ShowList(false);
    }

    private void ShowList(bool _resetRoll)
    {
        if (PlayerPrefs.GetInt("CLOSE_TUTORIAL", 0) == 0)
        {
            skinPriceLabel.text = "" + 5;
        }
        else
        {
            skinPriceLabel.text = "" + PlayerPrefs.GetInt("SKINS_PRICE", 200);
        }

        for (int i = 0; i < listOfSkinsToShow.Count; i++)
        {
            // With _resetRoll set, the roll jumps to the slot of the saved skin. Otherwise the
            // previous position is kept.
            if (listOfSkinsToShow[i].ID == PlayerPrefs.GetInt("Skin", 0) && _resetRoll)
            {
                skinRoll = i;
                numberOfSkinsLabel.text = (i+1) + "/" + skins.Length;
            }

            listOfSkinsToShow[i].skin.gameObject.SetActive(true);

            listOfSkinsToShow[i].skin.localRotation = listOfSkinsToShow[i].defaultRotation;
            listOfSkinsToShow[i].skin.position = listOfSkinsToShow[i].defaultPosition;
            listOfSkinsToShow[i].skin.localScale = listOfSkinsToShow[i].defaultScale;

            // Passing 1 makes every Lerp factor 5, which Vector3.Lerp clamps to 1, so scale and
            // position snap to their targets instead of easing. It uses currentSkin as last set,
            // and Update refreshes that from skinRoll on the next frame.
            UpdateList(1);
        }

        listIsVisible = true;
    }

    /// <summary>
    /// Deactivating the entries and clearing listIsVisible stops Update from reading drags or
    /// animating.
    /// </summary>
    public void HideList()
    {
        for (int i = 0; i < listOfSkinsToShow.Count; i++)
        {
            listOfSkinsToShow[i].skin.gameObject.SetActive(false);
        }

        listIsVisible = false;
    }
}
