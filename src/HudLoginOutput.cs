/*
 * Draws the login model every frame: the update text, the loading bar fill from progressSlider,
 * and the error panel once the status is CantConnect. Nothing here hides the error panel again.
 * Start calls OnLogin, so the model must be injected before Start, which LoginScene does in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudLoginOutput : HudLoginComponent
{
    #region Public

    public Image loadingBar;
    public Text updatesText;
    public GameObject errorPanel;

    #endregion

    IHudLogin model;

    #region MonoBehaviour

    // Use this for initialization
    void Start()
    {
        model.OnLogin();
    }

    // Update is called once per frame
    void Update()
    {
        updatesText.text = model.updatesText;
        loadingBar.fillAmount = model.progressSlider;

        if (model.LoginMessages == LoginMessages.CantConnect)
        {
            errorPanel.SetActive(true);
        }
    }

    public override void SetHudLoginModel(IHudLogin hudLoginModel)
    {
        model = hudLoginModel; 
    }

    #endregion
}
