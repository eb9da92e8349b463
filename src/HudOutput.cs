using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// This class is to update the UI of the HUD
/// </summary>
public class HudOutput : MonoBehaviour
{

    #region Variables

    private IHudModel model;

    CardDatabase cardDb;

    [Header("Clock stuff")]
    public Text clockText;

    [Header("Player Faces")]
    public Image player1Face;
    public Image player2Face;
    public Sprite[] HeroesFaceImages;

    [Header("Images for AI icons")]
    public Sprite[] aiImages;

    [Header("Ammo Text")]
    public Text ammoText;

    [Header("Images and Spell buttons")]

    public Image[] spellButtons;
    public Sprite[] spellImages;
    public Sprite cancelSpellSprite;

    [Header("Bounce Animation Parameters")]
    public float animTime;
    public float minScale;
    public float maxScale;
    public Vector3 initialScale;

    [Header("Images for player - HealthBar and AI's")]
    public Image playerHealthBar;
    public HudAIElements[] playerAIelements;

    [Header("Images for enemy - HealthBar and AI's")]
    public Image enemyHealthBar;
    public HudAIElements[] enemyrAIelements;

    public List<GoapAgent> teamAIs;
    public List<GoapAgent> enemyAIs;

    public PopupManager popUpManager;

    private bool imagesHasBeenSet;

    private bool isLocked;

    #endregion

    #region Unity Functions

    void Awake()
    {
        // The model is built here rather than in Start so other objects can reach it through the
        // service locator before any Start runs.
        model = new HudModelImplementation(this);
        ServiceLocator.hudModel = model;
        ServiceLocator.hudOutput = this;
    }

    public void UpdateCardDataBaseFromServiceLocator()
    {
        cardDb = ServiceLocator.cardDatabase;
    }

    IEnumerator Start()
    {
        // Hud should redraw once at least. There's the InputRedirector that redraws in Update when the game starts though.
        // There's the case where the hud object is disabled at game start, so below I stop redrawing until the player does something. 
        // Since the player will disable all the scene to play the game, that will be a good time to start the hud drawing again.
        model.redraw = true;

        // it is the simulation as the last thing to be initiated, so the HUD waits for it
        while (ServiceLocator.simulation == null)
        {
            yield return new WaitForEndOfFrame();
        }

        // Card db should be initiated everywhere before. The database is jsut an Scriptable Object.
        UpdateCardDataBaseFromServiceLocator();

        UpdateLocalAi();

    }

    private void OnEnable()
    {
        if (model != null)
            model.redraw = true;
    }

    /// <summary>
    /// Update Spell bar icons, ammo text and health bars only when it needs to redraw. 
    /// It is supposed to be updated once a second or when a unit is hurt.
    /// </summary>
    void Update()
    {
        // Units report their alive state into this shared list instead of calling the HUD
        // directly; it is drained once per frame and then cleared, so a report is applied at most
        // once.
        if (model.AgentsToBeUpdated.Count > 0)
        {
            for (int v = 0; v < model.AgentsToBeUpdated.Count; v++)
            {
                UpdateAiHudFace(model.AgentsToBeUpdated[v].team, model.AgentsToBeUpdated[v].isAlive, model.AgentsToBeUpdated[v].index);
            }
            model.AgentsToBeUpdated.Clear();
        }

        // Health, spells and ammo are redrawn only when something sets redraw, not every frame.
        if (model.redraw)
        {
            UpdateHealthBar();
            UpdateSpellsBar();
            UpdateAmmoText();
            // redraw stops until it needs to be updated again
            model.redraw = false;
        }
    }

    /// <summary>
    /// The clock should be updated every fixed time. 
    /// </summary>
    void FixedUpdate()
    {
        UpdateTimer();
    }

    #endregion

    #region Main Functions

    public void AskForUpdate()
    {
        model.redraw = true;
    }

    /// <summary>
    /// Update spell sprites.
    /// We could display the spells that are left in the spell stack and only that, but I did it this was since there's the risk that the player does not see properly the banner display button
    /// </summary>
    private void UpdateSpellsBar()
    {
        for (int i = 0; i < model.playerSpells.Length; i++)
        {
            spellButtons[i].gameObject.SetActive(true);
            if (model.playerSpells[i].inCoolDown)
            {
                // A grey tint marks a spell in cooldown.
                spellButtons[i].color = new Color(0.58f, 0.58f, 0.58f);
            }
            else
            {
                // Color takes values from 0 to 1, so 255 is clamped and the result is plain white.
                spellButtons[i].color = new Color(255, 255, 255);
            }

            // Spell pictures are written once; while locked, the cancel sprite set by
            // UpdateSpellsBarBlocked must not be overwritten.
            if (isLocked || imagesHasBeenSet)
                continue;
            
            if (spellButtons[i].transform.childCount >= 1)
            {
                Image x = spellButtons[i].transform.GetChild(0).GetComponent<Image>();
                if (x != null)
                {
                    x.sprite = model.playerSpells[i].cardPicture;
                }
            }
        }
        // The one-time picture pass only counts as done if it ran while unlocked.
        if (!isLocked)
            imagesHasBeenSet = true;
    }


    public void UpdateSpellsBarBlocked(bool _blocked)
    {
        // Setting the same lock state twice does nothing, so the sprites are not rewritten.
        if (isLocked == _blocked)
            return;

        isLocked = _blocked;

        for (int i = 0; i < model.playerSpells.Length; i++)
        {
            if (spellButtons[i].transform.childCount >= 1)
            {
                Image x = spellButtons[i].transform.GetChild(0).GetComponent<Image>();

                if (x != null)
                {
                    if (_blocked)
                    {
                        x.sprite = cancelSpellSprite;
                    }
                    else
                    {
                        x.sprite = model.playerSpells[i].cardPicture;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Update the ammo text. The local player object is needed to compare stats and get the player max amount of ammo
    /// </summary>
    private void UpdateAmmoText()
    {
        if (ammoText != null)
        {
            // An ammo value above the local player's maximum is shown as an infinity sign.
            if (ServiceLocator.simulation.GetLocalPlayer() != null && model.playerAmmo > ServiceLocator.simulation.GetLocalPlayer().stats.maxAmmo)
            {
                ammoText.text = "∞";
                return;
            }
            ammoText.text = model.playerAmmo.ToString();
        }
    }

    /// <summary>
    /// Start the cooldown for a card
    /// </summary>
    /// <param name="_spellNumber"></param>
    public void CoolDown(int _spellNumber)
    {
        // The index must be in range for both the model's spell list and spellButtons.
        model.playerSpells[_spellNumber].inCoolDown = true;
        spellButtons[_spellNumber].fillAmount = 0;
        StartCoroutine(CoolDownCounter(model.playerSpells[_spellNumber].coolDownTime, _spellNumber, true));
    }

    public void CoolDownWithSpecificSeconds(int _Steps, int _spellNumber)
    {
        model.playerSpells[_spellNumber].inCoolDown = true;
        spellButtons[_spellNumber].fillAmount = 0;
        StartCoroutine(CoolDownCounter(_Steps, _spellNumber, false));
    }

    /// <summary>
    /// For some card abilities, when you cast one, you can't cast others. 
    /// </summary>
    /// <param name="_spellNumber"></param>
    public void SetAllSpellsInCoolDown(int _spellNumber)
    {
        for (int i = 0; i < model.playerSpells.Length; i++)
        {
            // if it's the same spell or it is already in cooldown, don't do anything. 
            if ((i != _spellNumber) && !model.playerSpells[i].inCoolDown)
            {
                // Every other spell that is not already cooling down is locked for 20 fixed steps;
                // the fill is based on that count, not on each spell's own cooldown time.
                CoolDownWithSpecificSeconds(20, i);
            }
        }
    }

    /// <summary>
    /// count the timer cool down for cards/spells.
    /// </summary>
    /// <param name="_steps"></param>
    /// <param name="_spell"></param>
    /// <param name="_playBounceAnimation"></param>
    /// <returns></returns>
    private IEnumerator CoolDownCounter(int _steps, int _spell, bool _playBounceAnimation)
    {
        UpdateSpellsBar();

        // The starting step count is kept so the fill can be worked out once _steps begins
        // counting down.
        float customCooldown = _steps;

        // The button ignores clicks until the cooldown ends.
        spellButtons[_spell].raycastTarget = false;

        // The count is in fixed-update steps, not seconds, and includes zero, so a count of 20
        // waits 21 steps. The fill goes 0, 0.05 ... 1.
        while (_steps >= 0)
        {
            if (_playBounceAnimation)
            {
                // This divides by the spell's own cooldown time, so it assumes _steps started from
                // that value, as it does when called from CoolDown.
                spellButtons[_spell].fillAmount = 1 - ((float)_steps / model.playerSpells[_spell].coolDownTime);
            }
            else
            {
                spellButtons[_spell].fillAmount = 1 - (_steps / customCooldown);
            }
            _steps--;
            yield return new WaitForFixedUpdate();
        }

        model.playerSpells[_spell].inCoolDown = false;
        spellButtons[_spell].raycastTarget = true;
        UpdateSpellsBar();

        if (_playBounceAnimation)
        {
            // The bounce starts by method name, which must match BotonPushAnimation exactly.
            StartCoroutine("BotonPushAnimation", _spell);
        }
    }

    #endregion

    #region HUDUtilities

    /// <summary>
    /// Update the player HP bar and the enemy. Enemy's HP may only be shown in AI matches
    /// </summary>
    void UpdateHealthBar()
    {
        // The health ratio 0..1 is mapped onto a fill of 0.1..0.72; for example, half health gives
        // 0.1 + 0.5 × 0.62 = 0.41. A zero maximum health would divide by zero.
        playerHealthBar.fillAmount = RemapForHpBar(0, 1, 0.1f, 0.72f, (model.playerHp / model.playerMaxHealth));
        enemyHealthBar.fillAmount = RemapForHpBar(0, 1, 0.1f, 0.72f, (model.enemyHp / model.enemyMaxHealth));
    }

    float RemapForHpBar(float OldMin, float OldMax, float NewMin, float NewMax, float OldValue)
    {
        float oldRange = (OldMax - OldMin);
        float newRange = (NewMax - NewMin);
        // This is a linear remap; oldRange must not be zero.
        float newValue = (((OldValue - OldMin) * newRange) / oldRange) + NewMin;

        return newValue;
    }

    void UpdateTimer()
    {
        int minutes = 0;
        int seconds = 0;
        int remainingTime = 0;

        if (ServiceLocator.simulation != null)
        {
            remainingTime = ServiceLocator.simulation.GetMatchTimeLeftInSeconds();
            minutes = remainingTime / 60;
            // For example, 125 seconds shows as 2:05. If there is no simulation yet, the clock
            // shows 0:00.
            seconds = remainingTime % 60;
        }

        if ((clockText!=null) && (clockText.text != null))
        {
            clockText.text = string.Format("{0:D1}:{1:D2}", minutes, seconds);
        }
    }

    IEnumerator BotonPushAnimation(int index)
    {
        float timer = 0;
        RectTransform buttonRect = spellButtons[index].GetComponent<RectTransform>();

        // The button grows from minScale to maxScale over animTime, then shrinks back over the
        // same time.
        while (timer < animTime)
        {
            timer += Time.deltaTime;
            buttonRect.localScale = Vector3.Lerp(minScale * initialScale, maxScale * initialScale, timer / animTime);
            yield return null;
        }

        timer = 0;
        while (timer < animTime)
        {
            timer += Time.deltaTime;
            buttonRect.localScale = Vector3.Lerp(maxScale * initialScale, minScale * initialScale, timer / animTime);
            yield return null;
        }
    }

    public void UpdateRemoteCharacterInformation(PlayerDataToSend _playerInfo)
    {
        // First to set local character
        int character = cardDb.GetCurrentCharacter - 1;
        player1Face.sprite = HeroesFaceImages[character];

        // the local player info should be the local one. 
        int selectedCharacter = _playerInfo.selectedHero - 1;
        // A remote hero number of 0 or less falls back to the first face.
        if (selectedCharacter < 0)
            selectedCharacter = 0;
        player2Face.sprite = HeroesFaceImages[selectedCharacter];
    }

    void UpdateLocalAi()
    {
        for (int i = 0; i < model.playerAIs.Length; i++)
        {
            if (model.playerAIs[i].type == CardType.AI)
            {
                // There are no more HUD slots, so any remaining AI cards are skipped.
                if (i >= playerAIelements.Length)
                {
                    return;
                }
                playerAIelements[i].gameObject.SetActive(true);
                if(playerAIelements[i].characterSprite!=null)
                    playerAIelements[i].characterSprite.sprite = model.playerAIs[i].cardPicture;
            }
        }
    }

    void UpdateRemoteAI()
    {
        for (int i = 0; i < model.enemyAIs.Length; i++)
        {
            if (i >= enemyrAIelements.Length)
            {
                return;
            }
            if (model.enemyAIs[i].activeInGame)
            {
                enemyrAIelements[i].gameObject.SetActive(true);
            }
            else
            {
                enemyrAIelements[i].gameObject.SetActive(false);
            }

            if (enemyrAIelements[i].transform.childCount >= 1 && enemyrAIelements[i].characterSprite != null)
                enemyrAIelements[i].characterSprite.sprite=cardDb[model.enemyAIs[i].pictureID].cardPicture;
        }
    }

    public void SetupEnemyAiIndexes(List<int> _indexs)
    {
        // Five enemy slots are always made; slots with no index are inactive and use picture 0.
        model.enemyAIs = new EnemyAIElements[5];

        for (int i = 0; i < model.enemyAIs.Length; i++)
        {
            if (i < _indexs.Count)
            {
                model.enemyAIs[i] = new EnemyAIElements( true, true, _indexs[i]);
            }
            else
            {
                model.enemyAIs[i] = new EnemyAIElements(false, false, 0);
            }
        }

        UpdateRemoteAI();
    }

    /// <summary>
    /// This functions updates the AI faces mainly by knowing if the AI has died
    /// </summary>
    /// <param name="_team"></param>
    /// <param name="_isAlive"></param>
    /// <param name="_index"></param>
    public void UpdateAiHudFace(Team _team, bool _isAlive, int _index)
    {
        if (_team == Team.Local)
        {
            for (int i = 0; i < model.playerAIs.Length; i++)
            {
                // Local units are matched by card id; remote ones are matched by pictureID below.
                if (model.playerAIs[i].id == _index)
                {
                    if (_isAlive)
                    {
                        // Color values are clamped to the 0 to 1 range, so this is white and the
                        // one below is red.
                        playerAIelements[i].uiCardBackground.color = new Color(255f, 255f, 255f);
                    }
                    else
                    {
                        playerAIelements[i].uiCardBackground.color = new Color(255f, 0f, 0f);
                    }
                    break;
                }
            }
        }
        else
        {
            // If this hud hasn't been updated with the remote player ais indexes, USE RETURN
            if (model.enemyAIs == null)
                return;

            for (int i = 0; i < model.enemyAIs.Length; i++)
            {
                if (model.enemyAIs[i].pictureID == _index)
                {
                    model.enemyAIs[i].alive = _isAlive;
                    if (_isAlive)
                    {
                        enemyrAIelements[i].uiCardBackground.color = new Color(255f, 255f, 255f);
                    }
                    else
                    {
                        enemyrAIelements[i].uiCardBackground.color = new Color(255f, 0f, 0f);
                    }
                    break;
                }
            }
        }
    }

    #endregion

}

/// <summary>
/// This class was created for accesing AI´s data from the agent itself since too many agentes were acesing the HUD functions and its efficient to grab all 
/// that info and put it in a list. (Units and Buildings)
/// </summary>
public class AiHudData
{
    public Team team;
    public bool isAlive;
    public int index;

    public AiHudData(Team _team, bool _isAlive, int _index)
    {
        team = _team;
        isAlive = _isAlive;
        index = _index;
    }
}
